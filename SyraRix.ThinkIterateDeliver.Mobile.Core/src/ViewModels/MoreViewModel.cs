/*
 * MoreViewModel backs a profile-and-settings screen. Each time the view appears it reads the
 * organisation logo from settings and reloads the current user's profile into bindable name, job
 * title and avatar properties. Most commands either raise a callback the view assigns, navigate to
 * another view model, or show a dialog, with some gated on connectivity or platform. Logging out
 * and purging the cache share DoLogout, which ends the session according to the login flow and
 * then clears push registration and stored authorization. The _isBusy and _isClearCacheExecuting
 * flags are shared between the purge command and the wake-up handler so that a purge in progress
 * is not disturbed by a profile reload.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using IdentityModel.Client;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config.Environment;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.More;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Deliver;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using NativeServices = SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels
{
    public class MoreViewModel : BaseViewModel
    {
        private string _dataRefreshKey;
        private readonly NativeServices.IAttachmentFileService _attachmentFileService;
        private readonly IAppService _appService;
        private readonly IUserProfileService _userProfileService;
        private readonly IUserContext _userContext;
        private readonly IDialogService _dialogService;
        private readonly IMvxNavigationService _navigationService;
        private readonly IResourceOwnerPasswordFlowClient _roClient;
        private readonly IMvxMessenger _messenger;
        private readonly IConnectivityService _connectivity;
        private readonly NativeServices.IFileCacheService _fileCacheService;
        private readonly IRefreshDataService _refreshDataService;
        private readonly IConfigurationManager _configurationManager;
        private readonly IAppVersionService _appVersionService;
        private readonly IDevice _device;
        private readonly ISettings _settings;
        private IFilterAndSortContext _filterAndSortContext;
        /// <summary>
        /// Backing list for SettingsList; it must exist before the constructor adds the first
        /// entry, since SettingsList simply returns this field.
        /// </summary>
        private ObservableCollection<InAppSetting> _settingsCollection;
        private readonly IPushNotificationClient _pushNotificationClient;
        /// <summary>
        /// Set while a purge is underway so that repeated taps on the purge command return early
        /// instead of opening a second confirmation.
        /// </summary>
        private bool _isBusy;
        /// <summary>
        /// Read by SystemWakesUpHandler to skip reloading the user while a purge is clearing data.
        /// </summary>
        private bool _isClearCacheExecuting;

        public event Action OnPurgedLocalCache;

        public Action<string> OnOpenHelp;

        public Action OnGiveAFeedback;

        public Action OnViewPrivacyPolicy;

        public Action OnViewTermsAndConditions;

        public Action OnViewTutorialVideo;

        public Action OnLogOut;

        public Action OnAvatarInvalidate;

        private Models.Users.UserHoverInfoModel _currentUser;

        public Models.Users.UserHoverInfoModel CurrentUser
        {
            get { return _currentUser; }
            set { SetProperty(ref _currentUser, value); }
        }

        public MoreViewModel(IMvxNavigationService navigationService,
            IUserProfileService userProfileService,
            IUserContext userContext,
            IDialogService dialogService,
            IResourceOwnerPasswordFlowClient roClient,
            IMvxMessenger messenger,
            NativeServices.IAttachmentFileService attachmentFileService,
            IAppService appService,
            IConnectivityService connectivity,
            NativeServices.IFileCacheService fileCacheService,
            IRefreshDataService refreshDataService,
            IConfigurationManager configurationManager,
            IAppVersionService appVersionService,
            IDevice device,
            IPushNotificationClient pushNotificationClient,
            ISettings settings,
            IFilterAndSortContext filterAndSortContext) : base(navigationService)
        {
            _messenger = messenger;
            _roClient = roClient;
            _navigationService = navigationService;
            _userContext = userContext;
            _userProfileService = userProfileService;
            _dialogService = dialogService;
            _attachmentFileService = attachmentFileService;
            _appService = appService;
            _connectivity = connectivity;
            _fileCacheService = fileCacheService;
            _refreshDataService = refreshDataService;
            _configurationManager = configurationManager;
            _appVersionService = appVersionService;
            _filterAndSortContext = filterAndSortContext;
            _device = device;
            _settings = settings;

            _settingsCollection = new ObservableCollection<InAppSetting>();
            _dataRefreshKey = $"#user#_{_userContext.UID}";

            // The list starts with exactly one entry.
            SettingsList.Add(new InAppSetting("settingsCellIcon", "App Settings", "settingCellArrow"));

            _pushNotificationClient = pushNotificationClient;
        }

        public ObservableCollection<InAppSetting> SettingsList
        {
            get
            {
                return _settingsCollection;
            }
        }


        public override void ViewAppeared()
        {
            base.ViewAppeared();
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
        }

        public ICommand LogOut
        {
            get
            {
                // After confirmation it awaits DoLogout without clearing saved login info, and
                // only then raises OnLogOut, so the view reacts after the session has been torn
                // down.
                return new MvxCommand(async () =>
                {
                    var isConfirmed = await _dialogService.ConfirmAsync(null, "Are you sure you want to log out?", "Yes", "Cancel");

                    if (isConfirmed)
                    {
                        await DoLogout();
                        OnLogOut?.Invoke();
                    }
                });
            }
        }

        public ICommand ShowAppVersionAlert
        {
            get
            {
                return new MvxCommand(() =>
                {
                    var appversion = _appVersionService.GetAppVersion();
                    _dialogService.ShowAlert("Innovation Platform", "Version " + appversion);
                });

            }
        }

        public ICommand ShowAchievementsCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // Passes CurrentUser as it stands; it is null if the command runs before the
                    // first profile load finishes.
                    await _navigationService.Navigate<AchievementsViewModel, Models.Users.UserHoverInfoModel>(CurrentUser);
                });

            }
        }

        public ICommand ShowDraftIdeasCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // The drafts screen receives a freshly constructed, empty
                    // ChallengeListItemModel rather than a selected challenge.
                    await _navigationService.Navigate<DraftIdeasViewModel, ChallengeListItemModel>(new ChallengeListItemModel());
                });

            }
        }

        public ICommand OpenHelp
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // The view receives the signed-in user's email, not a URL.
                    OnOpenHelp?.Invoke(_userContext.Email);
                });
            }
        }

        public ICommand GiveAFeedback
        {
            get
            {
                return new MvxCommand(() =>
                {
                    OnGiveAFeedback?.Invoke();
                });
            }
        }

        public ICommand ViewPrivacyPolicy
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Only Android needs internet here; every other OS raises the callback without
                    // checking connectivity.
                    if (_device.OS == OS.Android)
                    {
                        if (_connectivity.IsConnectedToInternet)
                        {
                            OnViewPrivacyPolicy?.Invoke();
                        }
                        else
                        {
                            _dialogService.ShowNoConnection();
                        }
                    }
                    else
                    {
                        OnViewPrivacyPolicy?.Invoke();
                    }
                });
            }
        }

        public ICommand ViewTermsAndConditions
        {
            get
            {
                return new MvxCommand(() =>
                {
                    if (_device.OS == OS.Android)
                    {
                        if (_connectivity.IsConnectedToInternet)
                        {
                            OnViewTermsAndConditions?.Invoke();
                        }
                        else
                        {
                            _dialogService.ShowNoConnection();
                        }
                    }
                    else
                    {
                        OnViewTermsAndConditions?.Invoke();
                    }
                });
            }
        }

        public ICommand ViewTutorialVideo
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Unlike the privacy and terms commands, connectivity is required on every
                    // platform before either branch runs.
                    if (!_connectivity.IsConnectedToInternet)
                    {
                        _dialogService.ShowNoConnection();
                        return;
                    }

                    if (_device.OS == OS.Android)
                    {
                        // Android navigates to an in-app video view model; the navigation task is
                        // not awaited.
                        _navigationService.Navigate<EducationalVideoViewModel>();
                    }
                    else
                    {
                        OnViewTutorialVideo?.Invoke();
                    }
                });
            }
        }

        public ICommand PurgeLocalCache
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // Reachability is checked before confirming and again after it, because the
                    // confirmation dialog can stay open long enough for the connection to change.
                    if (await _connectivity.IsAppServiceReachable() == false)
                    {
                        _dialogService.ShowNoConnection();
                        return;
                    }

                    // Set before the busy check. A second tap while a purge runs leaves it true,
                    // and it is reset when the first run finishes.
                    _isClearCacheExecuting = true;

                    if (_isBusy)
                        return;

                    _isBusy = true;
                    var isConfirmed = await _dialogService.ConfirmAsync(
                        "This will permanently clear all your local data and log you out of your account.",
                        "Are you sure you want to clear cache?",
                        "Clear",
                        "Cancel");

                    if (isConfirmed)
                    {
                        if (await _connectivity.IsAppServiceReachable() == true)
                        {
                            _dialogService.ShowLoading();
                            try
                            {
                                // The three caches are cleared in sequence. If one throws, the
                                // later ones are skipped, the flags are reset and the exception is
                                // rethrown, while the finally block still hides the loading
                                // indicator.
                                _attachmentFileService.PurgeFileCache();
                                await _fileCacheService.CreanUpAllCache();
                                await _appService.PurgeOfflineCacheAsync();
                            }
                            catch
                            {
                                _isBusy = false;
                                _isClearCacheExecuting = false;
                                throw;
                            }
                            finally
                            {
                                _dialogService.HideLoading();
                            }

                            // Logout with clearLoginInfo true runs only after all three purges
                            // succeed.
                            await DoLogout(true);
                        }
                        else
                        {
                            // When the service becomes unreachable after confirmation, nothing is
                            // purged and the flags are simply reset below.
                            _dialogService.ShowNoConnection();
                        }
                    }

                    _isBusy = false;
                    _isClearCacheExecuting = false;
                 });
            }
        }

        /// <summary>
        /// async void, so the view does not wait for the profile reload. The logo is hidden
        /// whenever the setting is null or empty.
        /// </summary>
        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            OrganizationLogoUrl = _settings.OrganzationLogoUrl;
            IsHiddenLogo = string.IsNullOrEmpty(OrganizationLogoUrl);

            await RefreshCurrentUser();
        }
        
        /// <summary>
        /// IsLoading brackets the fetch so the view can show progress. If the service returns null,
        /// CurrentUser becomes null while the displayed fields keep their earlier values.
        /// </summary>
        public async Task RefreshCurrentUser()
        {
            IsLoading = true;
            CurrentUser = await _userProfileService.GetUserInfoAsync(_userContext.UID);

            UpdateCurrentUserInfo();
            IsLoading = false;
        }

        private void UpdateCurrentUserInfo()
        {
            if (CurrentUser != null)
            {
                Avatar = CurrentUser.ProfileImageUrl;
                // String concatenation treats null as empty, so FirstName "A" with a null LastName
                // gives "A " with a trailing space.
                Fullname = CurrentUser.FirstName + " " + CurrentUser.LastName;
                JobTitle = CurrentUser.JobTitle;
                // Raised only when a user was loaded, after Avatar is updated, so the view can
                // redraw the image.
                OnAvatarInvalidate?.Invoke();
            }
        }

        /// <summary>
        /// For any flow other than ResourceOwner, it only publishes OpenSafariMessage and records
        /// the hide-last-user preference when clearing. In the ResourceOwner flow, it revokes
        /// through the client, logs any error without stopping, and navigates to the email
        /// enrollment screen. That navigation passes an empty string when clearing login info,
        /// otherwise no parameter.
        /// </summary>
        private async Task DoLogout(bool clearLoginInfo = false)
        {
            Logger.Log("Performing logout...navigating to login view model");

            _dialogService.ShowLoading("Logging Out");

            // The loading indicator shown above is hidden only in the ResourceOwner branch.
            if (_userContext.Flow != Flow.ResourceOwner)
            {
                _messenger.Publish(new OpenSafariMessage(this));

                if (clearLoginInfo == true)
                {
                    _settings.HideLastLogginedUserInEnrollmentScreen = true;
                }
            }
            else
            {
                var revokeResult = await _roClient.Logout();

                // A null result or an error result does not interrupt logout; errors are only
                // logged.
                if (revokeResult != null && revokeResult.IsError)
                {
                    Logger.LogError(revokeResult.Error, revokeResult.Exception);
                }

                if (clearLoginInfo == true)
                {
                    _settings.HideLastLogginedUserInEnrollmentScreen = true;
                    await _navigationService.Navigate<EnrollmentEmailViewModel, string>(string.Empty);
                }
                else
                {
                    await _navigationService.Navigate<EnrollmentEmailViewModel>();
                }

                _dialogService.HideLoading();
            }

            // These steps run in both flows, after the flow-specific part, so push unregistration
            // and clearing stored authorization happen even when revocation failed.
            await _pushNotificationClient.UnRegister();
            Mvx.IoCProvider.Resolve<ISecureStorageService>().ClearAuthorizationInfo();
            _settings.NeedToShowNotification = false;
        }

        public string CurrentEnviroment
        {
            get
            {
                return GetCurrentEnviroment();
            }
        }

        private string _avatar;

        private string _fullname;

        private string _jobTitle;

        public string Avatar
        {
            get { return _avatar; }
            set { SetProperty(ref _avatar, value); }
        }

        public string Fullname
        {
            get { return _fullname; }
            set { SetProperty(ref _fullname, value); }
        }

        public string JobTitle
        {
            get { return _jobTitle; }
            set { SetProperty(ref _jobTitle, value); }
        }

        /// <summary>
        /// Recomputed from the user context and configuration on every read.
        /// </summary>
        public string TenantUrl => _userContext.GetTenantUrl(_configurationManager);

        private string _organizationLogoUrl;

        public string OrganizationLogoUrl
        {
            get { return _organizationLogoUrl; }
            set { SetProperty(ref _organizationLogoUrl, value); }
        }

        private bool _isLoading;

        public bool IsLoading
        {
            get { return _isLoading; }
            set { SetProperty(ref _isLoading, value); }
        }

        private bool _isHiddenLogo;

        public bool IsHiddenLogo
        {
            get { return _isHiddenLogo; }
            set { SetProperty(ref _isHiddenLogo, value); }
        }

        /// <summary>
        /// Reloads the profile unless a cache purge is in progress, so user data is not fetched
        /// back while it is being cleared.
        /// </summary>
        private async void SystemWakesUpHandler()
        {
            if (_isClearCacheExecuting == false)
            {
                await RefreshCurrentUser();
            }
        }

        /// <summary>
        /// Returns an empty string for the production discovery environment. Otherwise it returns
        /// the current EnvironmentKey as text, so bindings show nothing in production.
        /// </summary>
        private string GetCurrentEnviroment()
        {
            if (_configurationManager.ServerContext.Current.DiscoveryEnvironment == EnvironmentType.Production)
            {
                return string.Empty;
            }

            return _configurationManager.ServerContext.Current.EnvironmentKey.ToString();
        }
    }
}
