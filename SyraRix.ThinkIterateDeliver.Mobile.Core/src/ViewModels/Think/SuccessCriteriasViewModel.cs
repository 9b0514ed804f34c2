/*
 * Tracks loading and connectivity state for a challenge's success-criteria screen. Initialize and
 * ReloadDataCommand both wrap LoadData between setting IsInitialLoading to true and back to false.
 * LoadData sets the no-connection view from whether the app service is reachable. While the view
 * is on screen, connection-type changes from the connectivity service reach OnConnectivityChanged,
 * which refreshes IsConnectedToInternet and, only during a load, can end that load early.
 * IsInitialLoading also keeps a reload from starting while another load is running.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System.Linq;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think
{
    public class SuccessCriteriasViewModel : BaseViewModel<Challenge>
    {
        private readonly IVotingService _votingService;
        private readonly IConnectivityService _connectivityService;
        private readonly IMvxNavigationService _navigationService;

        private bool _isInitialLoading;
        private bool _isBarrierHidden = true;
        private bool _isNoConnectionViewHidden = true;
        private bool _isConnectedToInternet;
        public event Action OnLoadCriterias;
        public Challenge Challenge { get; set; }
        public ExtendedObservableCollection<ChallengeVotingCriteria> VotingCriterias { get; set; }

        public SuccessCriteriasViewModel(
            IVotingService votingService,
            IConnectivityService connectivityService,
            IMvxNavigationService navigationService)
            : base(navigationService)
        {
            _votingService = votingService;
            _connectivityService = connectivityService;
            _navigationService = navigationService;
            VotingCriterias = new ExtendedObservableCollection<ChallengeVotingCriteria>();
        }
        
        public override void Prepare(Challenge parameter)
        {
            base.Prepare(parameter);
            Challenge = parameter;
        }
        
        public override async Task Initialize()
        {
            IsInitialLoading = true;
            await LoadData();
            IsInitialLoading = false;
        }
        
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Subscribing here and unsubscribing in ViewDisappeared stops the connectivity service
            // from calling into this view model while its view is off screen.
            _connectivityService.ConnectionTypeChangedEventHandler += OnConnectionTypeChanged;
        }
        
        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            _connectivityService.ConnectionTypeChangedEventHandler -= OnConnectionTypeChanged;
        }
        
        public ICommand ReloadDataCommand =>
            new MvxCommand(async () =>
            {
                // Ignored while a load is running or when the service reports no internet.
                // Otherwise the collection is cleared before reloading.
                if (!IsInitialLoading && _connectivityService.IsConnectedToInternet)
                {
                    IsInitialLoading = true;
                    VotingCriterias.Clear();
                    await LoadData();
                    IsInitialLoading = false;
                }
            });

        public bool IsInitialLoading
        {
            get => _isInitialLoading;
            set => SetProperty(ref _isInitialLoading, value);
        }
        
        public bool IsBarrierHidden
        {
            get => _isBarrierHidden;
            set => SetProperty(ref _isBarrierHidden, value);
        }

        public bool IsNoConnectionViewHidden
        {
            get => _isNoConnectionViewHidden;
            set => SetProperty(ref _isNoConnectionViewHidden, value);
        }

        public bool IsConnectedToInternet
        {
            get => _isConnectedToInternet;
            set => SetProperty(ref _isConnectedToInternet, value);
        }

        #region Commands

        public ICommand BackCommand => new MvxCommand(async () => { await _navigationService.Close(this); });

        #endregion

        #region Methods

        private async Task LoadData()
        {
            IsBarrierHidden = true;
            // The no-connection view is hidden only when the app service answers, so a false
            // result shows it.
            IsNoConnectionViewHidden = await _connectivityService.IsAppServiceReachable();
        }

        /// <summary>
        /// Event handlers must return void, so this async void wrapper forwards to the awaitable
        /// handler.
        /// </summary>
        private async void OnConnectionTypeChanged(object sender, ConnectionTypeChangedEventArgs e)
        {
            await OnConnectivityChanged(sender, e);
        }

        private async Task OnConnectivityChanged(object sender, ConnectionTypeChangedEventArgs args)
        {
            // When a Wi-Fi or cellular link exists but reports no internet, the method first waits
            // on the connectivity service before checking the app service.
            if (args.ConnectionType.Any(x => x == ConnectivityType.WiFi || x == ConnectivityType.Cellular)
                && !args.IsConnectedToInternet)
            {
                await _connectivityService.WaitWhileWifiInternetConnectionWillBeAvailable();
            }

            IsConnectedToInternet = await _connectivityService.IsAppServiceReachable();
            // Only during a load does the result change the screen state. An unreachable service
            // shows the no-connection view and clears IsInitialLoading, which lets
            // ReloadDataCommand run again once the device is connected.
            if (IsInitialLoading)
            {
                IsNoConnectionViewHidden = IsConnectedToInternet;
                IsInitialLoading = IsConnectedToInternet;
            }
        }
        

        async Task MergeVotingCriterias(IList<ChallengeVotingCriteria> criterias)
        {
        }

        #endregion
    }
}
