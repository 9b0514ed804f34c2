/*
 * Shows a data agreement screen and records the user's acceptance. Prepare unpacks the navigation
 * tuple into fields, and AgreeCommand reads those fields, so Prepare must run first. The command
 * checks that the service is reachable and submits the model through the identity service. On
 * success it marks acceptance in the user context, saves settings, and then either opens the main
 * screen or closes itself with a true result.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Gdpr;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using System;
using System.Windows.Input;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think
{
    /// <summary>
    /// Takes a four-item tuple as its navigation parameter and returns a bool result to whoever
    /// opened it.
    /// </summary>
    public class DataAgreementViewModel : BaseViewModel<Tuple<GdprInputModel, bool, string, DateTimeOffset>, bool>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IIdentityService _identityService;
        private GdprInputModel _model;
        private readonly IConfigurationManager _configurationManager;
        private readonly IDialogService _dialogService;
        private readonly IConnectivityService _connectivity;
        private readonly IUserContext _userContext;
        private readonly ISettings _settings;
        private bool _appearedFromLogin;

        private bool _isBusy;
        private string _organizationLogoUrl;
        private DateTimeOffset _tenantCreationDate;

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }

        public DataAgreementViewModel(IMvxNavigationService navigationService,
            IIdentityService identityService,
            IConfigurationManager configurationManager,
            IDialogService dialogService,
            IConnectivityService connectivity,
            IUserContext userContext,
            ISettings settings) : base(navigationService)
        {
            _navigationService = navigationService;
            _identityService = identityService;
            _configurationManager = configurationManager;
            _dialogService = dialogService;
            _connectivity = connectivity;
            _userContext = userContext;
            _settings = settings;
        }


        public override void Prepare(Tuple<GdprInputModel, bool, string, DateTimeOffset> parameter)
        {
            base.Prepare(parameter);

            // Tuple positions map in order to the model, the opened-from-login flag, the logo URL
            // and the tenant creation date, so callers must build the tuple in that same order.
            _model = parameter.Item1;
            _appearedFromLogin = parameter.Item2;
            _organizationLogoUrl = parameter.Item3;
            _tenantCreationDate = parameter.Item4;
        }

        public ICommand AgreeCommand
        {
            get
            {
                // Each read of the property builds a new command instance.
                return new MvxCommand(async () =>
                {
                    IsBusy = true;

                    // Reachability is checked before the loading indicator appears, so this early
                    // return only has to clear IsBusy.
                    if (!await _connectivity.IsAppServiceReachable())
                    {
                        await _dialogService.ShowNoConnectionAsync();
                        IsBusy = false;
                        return;
                    }

                    _dialogService.ShowLoading(null);
                    var result = await _identityService.AcceptGdpr(_model);

                    // When acceptance returns false, nothing is saved and the screen stays open,
                    // but loading and busy state are still cleared below.
                    if (result)
                    {
                        _userContext.SetGDPRAcepted();
                        // Only the DateTime part is stored and the offset is dropped, so 10:00
                        // +02:00 is saved as 10:00.
                        _settings.TenantCreationDate = _tenantCreationDate.DateTime;

                        if (_appearedFromLogin)
                        {
                            // A null or empty logo URL leaves any previously saved value
                            // unchanged.
                            if (!string.IsNullOrEmpty(_organizationLogoUrl))
                            {
                                _settings.OrganzationLogoUrl = _organizationLogoUrl;
                            }
                            await _navigationService.Navigate<MainViewModel>();
                        }
                        else
                        {
                            // The true result tells the opening screen that the agreement was
                            // accepted.
                            await _navigationService.Close(this, true);
                        }
                    }

                    _dialogService.HideLoading();
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Reads the current server context on every access instead of caching it.
        /// </summary>
        public string RootAppUrl => _configurationManager.ServerContext.Current.RootService;
    }
}
