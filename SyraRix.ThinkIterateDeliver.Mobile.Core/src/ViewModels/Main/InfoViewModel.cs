/*
 * Drives a connection status banner from two sources: the connectivity service's connection-change
 * event and local messaging responses. Each source sets Type, which picks the banner text, and
 * HideInfoView, which decides whether the banner is shown; whichever source fires last wins.
 */
using System;
using System.Linq;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config.Environment;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.PubSub;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Main
{
    public class InfoViewModel : MvxViewModel
    {
        private readonly IConnectivityService _connectivityService;
        private readonly ILocalMessagingService _responseService;
        /// <summary>
        /// Held in a field so the message handlers object stays referenced for as long as this view
        /// model lives.
        /// </summary>
        private readonly LocalMessagingService.Events _events;

        private InfoViewType _type;
        private bool _hideInfoView;

        public InfoViewType Type
        {
            get => _type;
            set
            {
                SetProperty(ref _type, value);

                // Switching to None also hides the banner, but no other type shows it; callers set
                // HideInfoView to false themselves.
                if (_type == InfoViewType.None)
                {
                    HideInfoView = true;
                }

                RaisePropertyChanged(() => Type);
            }
        }

        public bool HideInfoView
        {
            get => _hideInfoView;
            set
            {
                SetProperty(ref _hideInfoView, value);

                RaisePropertyChanged(() => HideInfoView);
            }
        }

        public InfoViewModel(ILocalMessagingService responseService, IConnectivityService connectivityService, IMvxMessenger messenger)
        {
            _responseService = responseService;
            _connectivityService = connectivityService;

            // Order matters here. Setting None first forces HideInfoView to true, the next line
            // sets the real visibility, and the last line sets the type without touching
            // visibility, so a device that starts offline ends with NoConnection shown.
            Type = InfoViewType.None;
            HideInfoView = connectivityService.IsConnectedToInternet;
            Type = connectivityService.IsConnectedToInternet ? InfoViewType.None : InfoViewType.NoConnection;
            _connectivityService.ConnectionTypeChangedEventHandler += async (sender, e) =>
            {
                // When Wi-Fi or cellular is present but no internet is reported, the handler waits
                // for the connection before reading the state again.
                if (e.ConnectionType.Any(x => x == ConnectivityType.WiFi || x == ConnectivityType.Cellular) && !e.IsConnectedToInternet)
                {
                    await _connectivityService.WaitWhileWifiInternetConnectionWillBeAvailable();
                }

                Type = _connectivityService.IsConnectedToInternet ? InfoViewType.None : InfoViewType.NoConnection;
                HideInfoView = _connectivityService.IsConnectedToInternet;
            };

            _events = new LocalMessagingService.Events(messenger)
            {
                OnResponseLostConnection = message =>
                {
                    Type = message.Type;
                    HideInfoView = false;
                },
                OnResponseConnecting = message =>
                {
                    Type = message.Type;
                    HideInfoView = false;
                },
                OnResponseError = message =>
                {
                    Type = message.Type;
                    HideInfoView = false;
                },
                OnResponseOk = message =>
                {
                    Type = message.Type;
                    HideInfoView = true;
                }
            };
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // Re-raises both properties so a view bound after the last change picks up the current
            // values.
            RaisePropertyChanged(() => HideInfoView);
            RaisePropertyChanged(() => Type);
        }
    }
}
