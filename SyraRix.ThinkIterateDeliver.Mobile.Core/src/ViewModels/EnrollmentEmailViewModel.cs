/*
 * Takes a user's email on the enrollment screen, finds the organizations linked to it and sends
 * the user to SSO, password login or an organization picker. Start loads the current server
 * environment and the other environments, and pre-fills the email from the last signed-in user;
 * Prepare can also supply an email. NextCommand checks and trims the email, fetches organizations,
 * saves the environment to secure storage and hands off to ProcessNavigation, which chooses the
 * route by how many organizations came back. IsBusy controls IsNextEnabled throughout. A hidden
 * tap counter reveals the server options.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Organization;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config.Environment;
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Login;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels
{
    public class EnrollmentEmailViewModel : BaseViewModel<string>
    {

        /// <summary>
        /// Static, so every instance shares one flag. When it is true, ViewAppeared clears IsBusy
        /// and resets the flag.
        /// </summary>
        public static bool SsoAuthorizationCancelled;
        /// <summary>
        /// Holds the organization last passed to StartLoginProcess, whichever login route follows.
        /// </summary>
        public OrganizationModel SelctedOrganization;
        /// <summary>
        /// Callback run by MoreInfoCommand; while it is null, the command has no visible effect.
        /// </summary>
        public Action OnViewMoreInfo;
        private readonly IResourceOwnerPasswordFlowClient _securityClient;
        private readonly IConfigurationManager _config;
        private readonly IMvxNavigationService _navigationService;
        private readonly IConnectivityService _connectivity;
        /// <summary>
        /// _alertService and _dialogService are separate injected IDialogService instances.
        /// NextCommand and ProcessNavigation use the first for the async no-connection alert, and
        /// MoreInfoCommand uses the second for the synchronous one.
        /// </summary>
        private readonly IDialogService _alertService;
        private readonly IOrganizationService _organizationService;
        private readonly IOrganizationConfigurationService _organizationConfigurationService;
        private readonly ISettings _settings;
        private readonly ISecureStorageService _secureStorageService;
        /// <summary>
        /// Backing field for NoOrganization. It is set together with ErrorMessage whenever a lookup
        /// yields no usable organization.
        /// </summary>
        private bool _no_organizations;
        private readonly IDevice _device;
        private readonly IDialogService _dialogService;
        private string _errorMessage;
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                SetProperty(ref _errorMessage, value);
            }
        }

        public EnrollmentEmailViewModel(IResourceOwnerPasswordFlowClient securityClient,
                                        IConfigurationManager config,
                                        IMvxNavigationService navigationService,
                                        IConnectivityService connectivity,
                                        IDialogService alertService,
                                        IOrganizationService organizationService,
                                        IOrganizationConfigurationService organizationConfigurationService,
                                        ISettings settings,
                                        ISecureStorageService secureStorageService,
                                        IDevice device,
                                        IDialogService dialogService) : base(navigationService)
        {
            _connectivity = connectivity;
            _securityClient = securityClient;
            _config = config;
            _navigationService = navigationService;
            _alertService = alertService;
            _organizationService = organizationService;
            _organizationConfigurationService = organizationConfigurationService;
            _settings = settings;
            _secureStorageService = secureStorageService;
            _device = device;
            _dialogService = dialogService;
        }

        public override void Start()
        {
            _environment = _config.ServerContext.Current;

            _environmentsList = _config.ServerContext.AllAwailableEnvironments();

            // The display list leaves out entries whose DiscoveryEnvironment matches the current
            // one. For example, with environments A, B and C and A current, it holds B and C.
            _environmentsListForDisplay = _environmentsList.Where(x => x.DiscoveryEnvironment != _environment.DiscoveryEnvironment).ToList();

            // Only the part after the first backslash of the stored user is kept, so "X\Y" becomes
            // "Y". It is written to the field, so no change notifications fire here.
            var email = _settings.LastLogginedUser;
            if (!string.IsNullOrEmpty(email))
            {
                var emailIndex = email.IndexOf('\\');
                if (emailIndex >= 0)
                {
                    _email = email.Substring(emailIndex + 1);
                }
                else
                {
                    _email = email;
                }
            }
            // This goes through the Email setter, unlike the field writes above, so it raises
            // IsNextEnabled and clears any error and the NoOrganization flag.
            if(_settings.HideLastLogginedUserInEnrollmentScreen)
            {
                Email = string.Empty;
            }
            base.Start();
        }

        public override void Prepare(string parameter)
        {
            base.Prepare(parameter);
            // Writes the field directly, which skips the Email setter's notifications and error
            // reset.
            _email = parameter;
        }

        /// <summary>
        /// Tap counter for ShowServerOptionsCommand. On Android the Environment setter resets it to
        /// 0.
        /// </summary>
        private int _count;

        private List<ServiceUrl> _environmentsList;
        public List<ServiceUrl> EnvironmentsList
        {
            get { return _environmentsList; }
            set
            {
                SetProperty(ref _environmentsList, value);
            }
        }

        private List<ServiceUrl> _environmentsListForDisplay;

        public List<ServiceUrl> EnvironmentsListForDisplay
        {
            get { return _environmentsListForDisplay; }
            set
            {
                SetProperty(ref _environmentsListForDisplay, value);
            }
        }

        private ServiceUrl _environment;

        public ServiceUrl Environment
        {
            get => _environment;
            set
            {
                SetProperty(ref _environment, value);
                // Every assignment also switches the app-wide server context, even when the value
                // is unchanged.
                _config.ServerContext.SetCurrent(value);

                // Only on Android does choosing an environment rebuild the display list without
                // the new choice, hide the server options and restart the tap count.
                if (_device.OS == OS.Android)
                {
                    EnvironmentsListForDisplay = _environmentsList.Where(x => x.DiscoveryEnvironment != _environment.DiscoveryEnvironment).ToList();
                    HasServerOptions = false;
                    _count = 0;
                }
                
            }
        }

        /// <summary>
        /// Set from the chosen organization's Key when the SSO route is taken.
        /// </summary>
        public string TenantKey { get; set; }

        private string _email;
        public string Email
        {
            get => _email;
            set
            {
                SetProperty(ref _email, value);
                // IsNextEnabled depends on Email, so it is raised again. Clearing ErrorMessage and
                // NoOrganization removes an earlier lookup's error as soon as the user edits the
                // address.
                RaisePropertyChanged(() => IsNextEnabled);
                ErrorMessage = null;
                NoOrganization = false;
            }
        }

        private bool _showSSO;

        public bool ShowSSO
        {
            get
            {
                return _showSSO;
            }
            set
            {
                // There is no equality check, so the change event fires even when the value is the
                // same.
                _showSSO = value;
                RaisePropertyChanged(() => ShowSSO);
            }
        }

        /// <summary>
        /// Next stays disabled while a request is running, or while the address is empty or its
        /// trimmed form fails EmailValidator.
        /// </summary>
        public bool IsNextEnabled => IsEmailValid() && !IsBusy;

        private bool _isBusy;

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;

                RaisePropertyChanged(() => IsBusy);
                // Raised again because IsNextEnabled reads IsBusy.
                RaisePropertyChanged(() => IsNextEnabled);
            }
        }

        public bool NoOrganization
        {
            get => _no_organizations;
            set
            {
                _no_organizations = value;

                RaisePropertyChanged(() => NoOrganization);
            }
        }

        private bool _hasServerOptions;

        public  bool HasServerOptions
        {
            get => _hasServerOptions;
            set
            {
                _hasServerOptions = value;

                RaisePropertyChanged(() => HasServerOptions);
            }
        }


        /// <summary>
        /// Each tap logs the old count, then increments it. Taps 1 to 9 keep the options hidden;
        /// the 10th makes _count 10, which is greater than 9, and shows them. Later taps keep them
        /// shown until the count is reset.
        /// </summary>
        public ICommand ShowServerOptionsCommand =>
            new MvxCommand(() =>
            {
                Logger.Log("Count is: "+ _count.ToString());
                _count++;

                if (_count > 9)
                {
                    HasServerOptions = true;
                    return;
                }
                HasServerOptions = false;

            });

        public ICommand NextCommand =>
            new MvxCommand(async () =>
            {
                // The MvxCommand is built without a CanExecute, so this check blocks runs while
                // busy or with an invalid address.
                if (!IsNextEnabled)
                {
                    IsBusy = false;
                    return;
                }
                // Busy is set before the connectivity check, so Next is disabled while the lookup
                // runs.
                IsBusy = true;

                if (!_connectivity.IsConnectedToInternet)
                {
                    await _alertService.ShowNoConnectionAsync();
                    IsBusy = false;
                    return;
                }

                if (IsEmailValid())
                {
                    var trimmedEmail = Email.Trim();

                    // The trimmed address is used for the lookup and is also the value passed on
                    // to login.
                    var organizations = await _organizationService.GetOrganizationsByEmail(trimmedEmail);

                    // Saves the environment in use at lookup time before navigation starts.
                    _secureStorageService.LastEnvironment = Environment;

                    await ProcessNavigation(trimmedEmail, organizations);
                }
                else
                {
                    IsBusy = false;
                    return;
                }
            });

        public ICommand CancelCommand =>
            new MvxCommand(async () =>
            {
                IsBusy = true;
                await _navigationService.Navigate<OnBoardingViewModel>();
                IsBusy = false;
            });

        public ICommand RequestDemoCommand =>
            new MvxCommand(async () =>
            {
                // Passes the raw field, untrimmed, as the demo screen's parameter.
                await _navigationService.Navigate<RequestDemoViewModel, string>(_email);
            });

        public ICommand MoreInfoCommand =>
            new MvxCommand(async () =>
            {
                // Only Android checks connectivity before running the callback; other platforms
                // call it directly.
                if (_device.OS == OS.Android)
                {
                    if (_connectivity.IsConnectedToInternet)
                    {
                        OnViewMoreInfo?.Invoke();
                    }
                    else
                    {
                        _dialogService.ShowNoConnection();
                    }
                }
                else
                {
                    OnViewMoreInfo?.Invoke();
                }
            });

        public ICommand NavigateToOnBoardingCommand =>
            new MvxCommand(async () =>
            {
                await _navigationService.Navigate<OnBoardingViewModel>();
            });

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Uses up the static flag, so a cancelled SSO attempt re-enables Next when the screen
            // appears again.
            if (SsoAuthorizationCancelled)
            {
                IsBusy = false;
                SsoAuthorizationCancelled = false;
            }
        }

        private bool IsEmailValid()
        {
            if (string.IsNullOrEmpty(Email))
            {
                return false;
            }
            else
            {
                var validator = new EmailValidator(Email.Trim());
                return validator.IsValid();
            }
        }

        private async Task ProcessNavigation(string email, IEnumerable<OrganizationModel> organizations)
        {
            // Connectivity is checked again after the lookup. A null or empty result while online
            // becomes the "no match" error, sets NoOrganization and clears busy.
            if (_connectivity.IsConnectedToInternet)
            {
                if (organizations == null || !organizations.Any())
                {
                    ErrorMessage = "This email address does not match our records or your company does not use SyraRix Innovation Platform.";
                    NoOrganization = true;
                    IsBusy = false;
                    return;
                }
            }
            else if(!_connectivity.IsConnectedToInternet)
            {
                await _alertService.ShowNoConnectionAsync();
                IsBusy = false;
                return;
            }

            // Routing by count: exactly one organization goes straight to login, and more than one
            // opens the picker with the email and the full list. One organization with an empty
            // Key gets a permissions error instead.
            var orgCount = organizations.Count();
            if (orgCount == 1)
            {
                var organization = organizations.Single();
                if (string.IsNullOrEmpty(organization.Key))
                {
                    ErrorMessage = "Sorry, you do not have permissions.";
                    NoOrganization = true;
                    IsBusy = false;
                    return;  
                }
                // The server context switches to the organization's environment before login
                // starts.
                _config.ServerContext.SetCurrentServices(organization.Environment);
                await StartLoginProcess(email, organization);
                // Cleared right after StartLoginProcess, including on the SSO route, where
                // StartLoginProcess has just set it to true.
                IsBusy = false;
            }
            if (orgCount > 1)
            {
                await _navigationService.Navigate<OrganizationsViewModel, OrganizationsNavigationModel>(new OrganizationsNavigationModel(email, organizations));
                IsBusy = false;
            }
        }

        private async Task StartLoginProcess(string email, OrganizationModel organization)
        {
            // HasToStartSSOFlow picks the route. The SSO route stores the logo URL and tenant key
            // and raises ShowSSO. The other route opens LoginViewModel with the email marked
            // read-only, through the tuple's third item.
            var startSSO = _organizationConfigurationService.HasToStartSSOFlow(email, organization);
            SelctedOrganization = organization;
            if (startSSO)
            {
                _settings.OrganzationLogoUrl = organization.LogoUrl;
                TenantKey = organization.Key;
                IsBusy = true;
                ShowSSO = true;
            }

            else
            {
                await _navigationService.Navigate<LoginViewModel, Tuple<OrganizationModel, string, bool>>(new Tuple<OrganizationModel, string, bool>(organization, email, true));
            }
        }
    }
}
