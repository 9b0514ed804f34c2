/*
 * Lists the organizations an email belongs to and routes sign-in for the chosen one. Prepare wraps
 * each organization from the navigation parameter in a row model with the current discovery
 * environment and its own sign-in command. Signing in switches the server context to that
 * organization's environment. It then either sets SSOTenantLoginRequest to the organization key
 * for the view to act on, or navigates to login with the organization and email. The other two
 * commands return to email enrollment, one with an empty string and one with the entered email.
 */
using System.Collections.ObjectModel;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Organization;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Login;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels
{
    public class OrganizationsViewModel : BaseViewModel<OrganizationsNavigationModel>
    {
        private readonly IOrganizationConfigurationService _organizationConfigurationService;
        private readonly IMvxNavigationService _navigationService;
        private readonly IConnectivityService _connectivity;
        private readonly IConfigurationManager _configurationManager;
        private readonly IUserContext _userContext;
        public string UserEmail { get; set; }
        public OrganizationModel SelectedOrganization { get; set; }
        /// <summary>
        /// Created empty in the constructor and filled by Prepare; the private setter keeps the
        /// same collection instance bound to the view.
        /// </summary>
        public ObservableCollection<OrganizationSignInViewModel> UserOrganizations { get; private set; }
        private string _tenant;
        public string SSOTenantLoginRequest
        {
            get => _tenant;
            // The setter raises a change notification every time, even for an equal key, so each
            // sign-in request reaches the view.
            set
            {
                _tenant = value;
                RaisePropertyChanged(() => SSOTenantLoginRequest);
            }
        }

        public OrganizationsViewModel(IOrganizationConfigurationService organizationConfigurationService,
            IMvxNavigationService navigationService, IConnectivityService connectivity, IConfigurationManager configurationManager, IUserContext userContext) : base(navigationService)
        {
            _connectivity = connectivity;
            _configurationManager = configurationManager;
            _organizationConfigurationService = organizationConfigurationService;
            _navigationService = navigationService;
            _userContext = userContext;
            UserOrganizations = new ObservableCollection<OrganizationSignInViewModel>();
        }

        public override void Start()
        {
            base.Start();
        }

        public override void Prepare(OrganizationsNavigationModel parameter)
        {
            base.Prepare(parameter);

            UserEmail = parameter.Email;

            // A null Organizations list throws here.
            foreach (var organization in parameter.Organizations)
            {
                var orgVmodel = new OrganizationSignInViewModel(organization);
                // The environment is read once from the current server context at prepare time,
                // before any sign-in switches it.
                orgVmodel.EnvType = _configurationManager.ServerContext.Current.DiscoveryEnvironment;
                orgVmodel.SignInCommand = SignInCommand(organization);
                UserOrganizations.Add(orgVmodel);
            }
        }

        /// <summary>
        /// These command properties build a new MvxCommand on every read.
        /// </summary>
        public IMvxCommand AnotherEmailCommand => new MvxCommand(async () =>
        {
            await _navigationService.Navigate<EnrollmentEmailViewModel, string>(string.Empty);
            // open EnrollmentEmailViewModel
        });


        public IMvxCommand CancelCommand => new MvxCommand(async () =>
        {
            // Passes the entered email back, whereas AnotherEmailCommand passes an empty string.
            await _navigationService.Navigate<EnrollmentEmailViewModel, string>(UserEmail);
            // open EnrollmentEmailViewModel
        });
        
        public IMvxCommand SignInCommand(OrganizationModel organization) => new MvxCommand(() =>
        {
            SelectedOrganization = organization;
            // The SSO check and any login navigation below run after the server context has been
            // switched to this organization's environment.
            _configurationManager.ServerContext.SetCurrentServices(SelectedOrganization.Environment);
            if (_organizationConfigurationService.HasToStartSSOFlow(UserEmail, organization))
            {
                SSOTenantLoginRequest = organization.Key;
                // The organization's logo URL is saved in settings only on the SSO path.
                MvvmCross.Mvx.IoCProvider.Resolve<DomainServices.ISettings>().OrganzationLogoUrl = organization.LogoUrl;
            }
            else
            {
                // The navigation is started without being awaited, so the command returns
                // immediately.
                _navigationService.Navigate<LoginViewModel, System.Tuple<OrganizationModel, string, bool>>
                    (new System.Tuple<OrganizationModel, string, bool>(organization, UserEmail, true));
            }
        });
    }
}
