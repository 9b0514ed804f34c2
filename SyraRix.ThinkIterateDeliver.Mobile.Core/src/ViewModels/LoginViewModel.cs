/*
 * Runs password sign-in for an organization chosen earlier. Prepare receives a tuple of the
 * organization, the email and whether the email is read-only. LoginCommand checks the input,
 * confirms the app service is reachable and calls the resource-owner password client with the
 * organization key. On success it goes to the main screen, or to the data agreement screen when
 * GDPR approval is still missing; on failure it shows the client's message through
 * AuthIssueMessage. ForgotPasswordCommand sends a reset request for the same email and
 * organization.
 */
using System;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.ForgotPassword;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Gdpr;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Organization;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels
{
    public class LoginViewModel : BaseViewModel<Tuple<OrganizationModel, string, bool>>
    {
        private readonly IIdentityService _identityService;
        private readonly IResourceOwnerPasswordFlowClient _securityClient;
        private readonly IConfigurationManager _config;
        private readonly IMvxNavigationService _navigationService;
        private readonly IConnectivityService _connectivity;
        private readonly IDialogService _dialogService;
        private readonly IDevice _device;
        private readonly ISettings _settings;
        private string _errorMessage;
        /// <summary>
        /// Backing field for AuthIssueMessage. Start empties it, so HasAuthIssue starts false.
        /// </summary>
        private string _result;


        public LoginViewModel(IResourceOwnerPasswordFlowClient securityClient,
                              IConfigurationManager config,
                              IMvxNavigationService navigationService,
                              IConnectivityService connectivity,
                              IDialogService dialogService,
                              IIdentityService identityService,
                              IDevice device,
                              ISettings settings) : base(navigationService)
        {
            _connectivity = connectivity;
            _securityClient = securityClient;
            _config = config;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _identityService = identityService;
            _device = device;            
            _settings = settings;
            // Default text set once at construction; LoginCommand reports failures through
            // AuthIssueMessage.
            ErrorMessage = "The email address or password is incorrect.";
        }

        public override void Prepare(Tuple<OrganizationModel, string, bool> parameter)
        {
            base.Prepare(parameter);
            // Item1 is the organization, Item2 the email and Item3 the read-only flag;
            // EnrollmentEmailViewModel passes true for Item3. The fields are set directly, so no
            // notifications fire.
            _organization = parameter.Item1;
            _email = parameter.Item2;
            IsEmailReadonly = parameter.Item3;
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                SetProperty(ref _errorMessage, value);
            }
        }

        public override void Start()
        {
            _result = string.Empty;
            base.Start();
        }

        private string _email;

        public string Email
        {
            // Reads are trimmed while _email keeps any surrounding spaces, so IsEmailValid and the
            // Login call see different forms of the address.
            get => _email.Trim();
            set
            {
                SetProperty(ref _email, value);
            }
        }

        private bool _isEmailReadonly;

        public bool IsEmailReadonly
        {
            get => _isEmailReadonly;
            set
            {
                SetProperty(ref _isEmailReadonly, value);
            }

        }

        private OrganizationModel _organization;
        public OrganizationModel Organization
        {
            get => _organization;
            set
            {
                SetProperty(ref _organization, value);
            }
        }

        private string _password;

        public string Password
        {
            get => _password;
            set
            {
                SetProperty(ref _password, value);
            }
        }

        private bool _isBusy;

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                // There is no equality check, so bindings are notified on every assignment.
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        public string AuthIssueMessage
        {
            get => _result;
            set
            {
                SetProperty(ref _result, value);
                // HasAuthIssue is computed from this message, so it has to be raised here too.
                RaisePropertyChanged(() => HasAuthIssue);
            }
        }

        public bool HasAuthIssue => !string.IsNullOrEmpty(AuthIssueMessage);

        public bool IsEmailValid
        {
            get
            {
                // Checks the untrimmed field.
                var validator = new EmailValidator(_email);
                return validator.IsValid();
            }
        }
        public ICommand LoginCommand =>
             new MvxCommand(
                async () =>
                {
                    IsBusy = true;
          
                    AuthenticationResult result;

                    // Needs both an address that passes EmailValidator and a non-empty password.
                    // Otherwise the invalid-credentials message is shown without any network call.
                    if (IsEmailValid && !string.IsNullOrEmpty(_password))
                    {
                        // Checks that the app service is reachable, not just that the device is
                        // connected, before sending credentials.
                        if (!(await _connectivity.IsAppServiceReachable()))
                        {
                            await _dialogService.ShowNoConnectionAsync();
                            IsBusy = false;
                            return;
                        }

                        result = await _securityClient.Login(_organization.Key, Email.Trim(), Password);
                        // Cleared on success so an earlier error disappears; on failure it shows
                        // the client's UserMessage.
                        AuthIssueMessage = result.Success ? string.Empty : result.UserMessage;

                        if (result.Success)
                        {
                            // Only with GDPR approval are the logo URL and tenant creation date
                            // saved and the main screen opened. The date is stored through
                            // DateTimeOffset.DateTime, which drops the offset.
                            if (result.GdprApproved)
                            {
                                _settings.OrganzationLogoUrl = Organization.LogoUrl;
                                _settings.TenantCreationDate = Organization.CreatedDate.DateTime;                    
                                await _navigationService.Navigate<MainViewModel>();                               
                            }
                            else
                            {
                                // The data agreement screen receives the organization id, the
                                // trimmed email and an empty return URL, along with true, the logo
                                // URL and the creation date.
                                Tuple<GdprInputModel,bool,string,DateTimeOffset> parameter = new Tuple<GdprInputModel,bool,string, DateTimeOffset>(new GdprInputModel { OrgId = _organization.Id, Username = Email, ReturnUrl = string.Empty }, true, Organization.LogoUrl, _organization.CreatedDate);
                                await _navigationService.Navigate<DataAgreementViewModel, Tuple<GdprInputModel,bool,string,DateTimeOffset>>(parameter);
                            }

                            // Logged after either success route.
                            _analyticProvider.Log("User logged in");
                        }
                        else
                        {
                            // Only failed logins clear IsBusy here; successful ones leave it set
                            // while navigating.
                            IsBusy = false;                            
                        }
                    }
                    else
                    {
                        // A locally built InvalidCredentials result supplies the message text, so
                        // the wording comes from AuthenticationResult.
                        var invalidCredentials = new AuthenticationResult(AuthenticationErrorType.InvalidCredentials);
                        AuthIssueMessage = invalidCredentials.UserMessage;
                        IsBusy = false;
                    }
                });
        public ICommand CancelCommand =>
             new MvxCommand(async () =>
             {            
                 IsBusy = true;
                 await _navigationService.Navigate<EnrollmentEmailViewModel>();
                 IsBusy = false;
             });
        public ICommand ForgotPasswordCommand =>
            new MvxCommand(async () =>
            {
                IsBusy = true;

                // Without a valid address nothing is sent, and the command only sets and clears
                // IsBusy.
                if (IsEmailValid)
                {
                    if (!(await _connectivity.IsAppServiceReachable()))
                    {
                        _dialogService.ShowNoConnection();
                        IsBusy = false;
                        return;
                    }
                    // The organization Id is cast to int for the reset request.
                    var resetModel = new RequestResetPasswordViewModel { Email = Email, TenantKey = _organization.Key, OrgId = (int)_organization.Id };
                    var response = await _identityService.ForgotPasswordRequest(resetModel);
                    if (response.Success)
                    {
                        // Android and other platforms show a different title and text for the same
                        // success.
                        if (_device.OS == OS.Android)
                        {
                            _dialogService.ShowAlert("Reset Password", "The link was successfully sent to your email");
                        }
                        else
                        {
                            _dialogService.ShowAlert("Forgot Password", "Reset password link was successfully sent to your email");
                        }
                        
                        _analyticProvider.Log("Forgot password requested");
                    }
                    else
                    {
                        // A failed reset request shows the Unknown error's message in the auth
                        // issue area.
                        AuthIssueMessage = new AuthenticationResult(AuthenticationErrorType.Unknown).UserMessage;
                    }
                }
                // Reached by every path except the unreachable-service return, which clears busy
                // itself.
                IsBusy = false;
            });
    }
}
