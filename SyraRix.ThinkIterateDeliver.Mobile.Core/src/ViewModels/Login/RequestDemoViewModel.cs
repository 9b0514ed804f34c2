/*
 * Backs the request-a-demo form: each text property re-raises its validity and IsSendEnabled on
 * change, so the send button follows the form state, while Prepare seeds the email passed in by
 * navigation. SendCommand guards against re-entry with IsBusy, checks that the app service is
 * reachable, builds a DemoRequest from the form, the device OS and a local IPv4 address, and posts
 * it to the mobile service. Success closes the screen and shows a thank-you alert; a rejected
 * result or an exception shows a no-connection alert.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config.Environment;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.HttpClient.Interface;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Login;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Login
{
    public class RequestDemoViewModel : BaseViewModel<string>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IDialogService _alertService;
        private readonly IHttpClientManager _httpClient;
        private readonly IConfigurationManager _configurationManager;
        private readonly IConnectivityService _connectivity;
        private readonly IDevice _device;

        private string _fName;
        private string _lName;
        private string _companyName;
        private string _email;
        private string _emailError;
        private string _phoneNumber;
        private string _tellUsMore;
        /// <summary>
        /// Starts on the first entry of UsagePurposes, so a purpose is selected before the user
        /// picks one.
        /// </summary>
        private string _usagePurpose = "Business (B2B)";
        private bool _isBusy;
        private bool _isPoliciesAccpeted;

        public List<string> UsagePurposes = new List<string>
        {
            "Business (B2B)",
            "Personal"
        };
        
        /// <summary>
        /// The three name fields must be non-blank and at most 255 characters, the email must be
        /// present and valid, and the policies box must be ticked.
        /// </summary>
        public bool IsSendEnabled
        {
            get => IsFirstNameValid
                   && IsLastNameValid
                   && IsCompanyValid
                   && IsEmailValid
                   && !string.IsNullOrEmpty(Email)
                   && IsPoliciesAccpeted;
        }

        public bool IsFirstNameValid => IsFieldFilled(_fName, 255);

        public bool IsLastNameValid => IsFieldFilled(_lName, 255);

        public bool IsCompanyValid => IsFieldFilled(_companyName, 255);

        /// <summary>
        /// Reading this runs EmailValidation, which also sets EmailError, so each binding refresh
        /// of this property updates the error text too.
        /// </summary>
        public bool IsEmailValid => EmailValidation();

        /// <summary>
        /// Whitespace-only text counts as empty; the length check is on the raw string, so
        /// surrounding spaces count toward the limit.
        /// </summary>
        public bool IsFieldFilled(string value, int maxLenght) => !string.IsNullOrWhiteSpace(value) && value.Length <= maxLenght;

        public bool IsPoliciesAccpeted
        {
            get => _isPoliciesAccpeted;
            set
            {
                _isPoliciesAccpeted = value;
                RaisePropertyChanged(() => IsPoliciesAccpeted);
                RaisePropertyChanged(() => IsSendEnabled);
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
                RaisePropertyChanged(() => IsSendEnabled);
            }
        }

        public string Email
        {
            get => _email;
            set
            {
                SetProperty(ref _email, value);
                RaisePropertyChanged(() => IsEmailValid);
                RaisePropertyChanged(() => IsSendEnabled);
            }
        }

        /// <summary>
        /// SendCommand compares the optional fields against this fixed text, and a field holding
        /// exactly this text is left off the request. The empty setter ignores writes, so a two-way
        /// binding cannot change it.
        /// </summary>
        public string OptionalPlaceholder
        {
            get { return "Optional"; }
            set { }
        }

        public string EmailError
        {
            get => _emailError;
            set => SetProperty(ref _emailError, value);
        }

        public string FirstName
        {
            get => _fName;
            set
            {
                SetProperty(ref _fName, value);
                RaisePropertyChanged(() => IsFirstNameValid);
                RaisePropertyChanged(() => IsSendEnabled);
            }
        }

        public string LastName
        {
            get => _lName;
            set
            {
                SetProperty(ref _lName, value);
                RaisePropertyChanged(() => IsLastNameValid);
                RaisePropertyChanged(() => IsSendEnabled);
            }
        }

        public string CompanyName
        {
            get => _companyName;
            set
            {
                SetProperty(ref _companyName, value);
                RaisePropertyChanged(() => IsCompanyValid);
                RaisePropertyChanged(() => IsSendEnabled);
            }
        }
        public string UsagePurpose
        {
            get => _usagePurpose;
            set => SetProperty(ref _usagePurpose, value);

        }

        public string PhoneNumber
        {
            get => _phoneNumber;
            set => SetProperty(ref _phoneNumber, value);
        }

        public string TellUsMore
        {
            get => _tellUsMore;
            set => SetProperty(ref _tellUsMore, value);
        }

        public RequestDemoViewModel(
            IMvxNavigationService navigationService,
            IDialogService alertService,
            IHttpClientManager httpClient,
            IConfigurationManager configurationManager,
            IDevice device,
            IConnectivityService connectivity,
            IConfigurationManager configManager) : base(navigationService)
        {
            _navigationService = navigationService;
            _alertService = alertService;
            _httpClient = httpClient;
            _configurationManager = configurationManager;
            _device = device;
            _connectivity = connectivity;
        }

        /// <summary>
        /// Joins the current server context's root service with the data-processing path, so a root
        /// R gives R/data-processing.
        /// </summary>
        public string GetDataProcessingUrl()
        {
            return _configurationManager.ServerContext.Current.RootService + "/" + "data-processing";
        }

        public ICommand CancelCommand =>
            new MvxCommand(async () =>
            {
                // On iOS, cancelling navigates to the enrollment email screen; on other platforms
                // it closes this view model.
                if (_device.OS == OS.iOS)
                {
                    await _navigationService.Navigate<EnrollmentEmailViewModel>();
                }
                else
                {
                    await _navigationService.Close(this);
                }
            });

        public ICommand SendCommand =>
            new MvxCommand(async () =>
            {
                // A second tap while a request is in flight is dropped.
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;

                // IsBusy is reset here because this exit lies outside the try/finally.
                if (!await _connectivity.IsAppServiceReachable())
                {
                    await _alertService.ShowNoConnectionAsync();
                    IsBusy = false;

                    return;
                }

                // Email is trimmed before sending, so it must be non-null by now; the other fields
                // are sent as typed.
                var demoRequest = new DemoRequest
                {
                    CompanyName = CompanyName,
                    Email = this.Email.Trim(),
                    FirstName = FirstName,
                    LastName = LastName,
                    UsagePurpose = UsagePurpose
                };

                // A value equal to the placeholder is treated as not entered; any other value,
                // null included, is copied across.
                if (this.PhoneNumber != OptionalPlaceholder)
                {
                    demoRequest.PhoneNumber = this.PhoneNumber;
                }

                if (this.TellUsMore != OptionalPlaceholder)
                {
                    demoRequest.TellUsMore = this.TellUsMore;
                }
                
                // Operating systems other than iOS and Android leave Platform unset.
                switch (this._device.OS)
                {
                    case Misc.OS.iOS:
                        demoRequest.Platform = Platform.iOS;
                        break;
                    case Misc.OS.Android:
                        demoRequest.Platform = Platform.Android;
                        break;
                    default:
                        break;
                }

                demoRequest.PublishedToHubSpot = true;
                try
                {
                    // This call sits inside the try, so the exception thrown when no IPv4 address
                    // exists is logged and shown as a no-connection alert.
                    demoRequest.IpAddress = GetLocalIPAddress();

                    // The server's answer is read as a boolean.
                    var accepted = await _httpClient.PostToAuthorizeApiAsync<DemoRequest, bool>(
                        _configurationManager.ServerContext.Current.MobileService + "/api/RequestDemo/requestdemo",
                        string.Empty,
                        demoRequest);

                    // Success needs both a successful call and a true result; a false answer is
                    // reported with the same alert as a transport failure.
                    if (!(accepted.IsSuccess && accepted.Result))
                    {
                        await _alertService.ShowNoConnectionAsync();
                        return;
                    }

                    // The view is closed first, so the thank-you alert is shown after this screen
                    // has gone.
                    await _navigationService.Close(this);
                    await _alertService.ShowAlertAsync("Thank you for your request!", "Our support team will contact you at " + Email);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                    await _alertService.ShowNoConnectionAsync();
                }
                finally
                {
                    // Runs after success, rejection or exception, which re-enables the command.
                    IsBusy = false;
                }
            });

        /// <summary>
        /// Looks up the device's own host name through DNS and returns the first IPv4 address in
        /// the list. IPv6 addresses are skipped, and a host with no IPv4 address throws.
        /// </summary>
        public string GetLocalIPAddress()
        {
            var host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            throw new Exception("Local IP Address Not Found!");
        }

        /// <summary>
        /// A null or empty email counts as valid, so the error text stays clear while the field is
        /// blank, and IsSendEnabled rejects that case separately. A non-empty email is checked by
        /// EmailValidator with a 255 limit.
        /// </summary>
        private bool EmailValidation()
        {
            var emailValidator = new EmailValidator(Email, 255);
            var condition = string.IsNullOrEmpty(Email);

            if (!string.IsNullOrEmpty(Email))
            {
                condition = emailValidator.IsValid();
            }
            EmailError = condition ? null : "The email format is incorrect.";
            return condition;
        }

        /// <summary>
        /// Writes the backing field directly, so no change notification or validation runs when the
        /// parameter arrives.
        /// </summary>
        public override void Prepare(string parameter)
        {
            _email = parameter;
        }
    }
}
