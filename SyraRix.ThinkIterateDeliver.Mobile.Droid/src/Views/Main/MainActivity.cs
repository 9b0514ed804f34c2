/*
 * Hosts the app's main tabbed screen. It applies the stored theme, builds the dashboard, chat,
 * challenges, activity and more tabs with their view models, and recolours tab icons and titles
 * when the selection changes. Messenger subscriptions made in OnCreate drive the news and chat
 * badges, a queue of new-achievement popups, and an image-crop round trip whose result returns
 * through OnActivityResult. OnResume re-reads the launching intent to route push and email links,
 * while OnRestart and OnPostResume together start a data refresh after a return from background.
 * Back presses are routed by whichever fragment sits on top of the content frame, and trial-plan
 * events from the main view model show the trial counter and the billing popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.Theartofdev.Edmodo.Cropper;
using FFImageLoading.Cross;
using IdentityModel.OidcClient;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Achievements;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Categories;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.AllChats;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Deliver;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Comments;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls.Billing;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.More;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.News;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think;
using Xamarin.Essentials;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main
{
    /// <summary>
    /// SingleTop makes a relaunch, while this activity is on top, arrive in OnNewIntent instead of
    /// creating a second instance. AdjustPan pans the window for the keyboard instead of resizing
    /// it.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustPan,
        ResizeableActivity = false,
        LaunchMode = LaunchMode.SingleTop
        )]
    public class MainActivity : MvxTabsFragmentActivity, TabHost.IOnTabChangeListener
    {
        /// <summary>
        /// Request code used in OnCreate to look up the daily reminder pending intent; a
        /// PendingIntent only matches when it was built with the same code and an equivalent
        /// intent.
        /// </summary>
        public static int DAILY_REMINDER_REQUEST_CODE = 100;

#region Variables
        /// <summary>
        /// Every one of these codes is accepted by OnRequestPermissionsResult and handled the same
        /// way. _permissionRequestId is also compared against the device API level in
        /// GetTabIndicator.
        /// </summary>
        private const int IMAGE_RESULT_CODE = 1;
        private const int VIDEO_RESULT_CODE = 2;
        private const int FILES_RESULT_CODE = 4;
        private const int GALLERY_RESULT_CODE = 5;
        private const int PERMISSION_REQUEST_CODE = 6;
        private const int _pickImageGalleryId = 10;
        private const int _pickImageCameraId = 11;
        const int _permissionRequestId = 21;

        /// <summary>
        /// Filled lazily by the InitialSyncState property on first read.
        /// </summary>
        private SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.InitialSyncState _initialSyncState;
        /// <summary>
        /// Resolved in OnCreate; OnResume compares its HasAccesToDeliver with the Deliver tab's
        /// visibility.
        /// </summary>
        private IUserContext _userContext
        {
            get;
            set;
        }

        /// <summary>
        /// Read through reflection in AddTabs. Every tab lookup, recolour and switch below goes
        /// through it, so those methods rely on AddTabs having run first.
        /// </summary>
        private Android.Widget.TabHost _tabHost;
        public bool IsTutorialVideoOpen { get; set; }
        private ThinkViewModel _thinkViewModel;
        private RelativeLayout rvNoConnection;
        private LinearLayout tabBarContainer;

        private IConnectivityService connectivityService;
        private TabWidget _tabBar;
        /// <summary>
        /// Set by OnRestart and consumed once by OnPostResume.
        /// </summary>
        private bool _appWasInBackground = false;
        private DashboardViewModel _dashboardViewModel;
        private VPDashboardViewModel _vpDashboardViewModel;
        private DeliverViewModel _deliverViewModel;
        private MoreViewModel _moreViewModel;
        private NewsViewModel _newsViewModel;
        private AllChatsViewModel _allChatsViewModel;
        private DraftIdeasViewModel _draftIdeasViewModel;
        /// <summary>
        /// Captured while tab indicators are built. The messenger handlers null-check them because
        /// a message can arrive before the tabs exist.
        /// </summary>
        private View _badgeIcon;
        private View _unreadMessageBadgeIcon;
        /// <summary>
        /// Tokens are held in fields because an MvvmCross messenger subscription stays alive only
        /// while its token is referenced.
        /// </summary>
        private MvxSubscriptionToken _token;
        private TrialReminder _trialCounter;
        private RequestBillingSubscriptionsPopup _vBillingSubscriptionPopup;
        private ContactToAdminPopup _vBillingContactAdminPopup;
        private SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.ISettings settings = null;

        private IMvxMessenger _messenger = null;
        private MvxSubscriptionToken _tokenShowUnreadMessageBadgeInfo;
        private MvxSubscriptionToken _tokenOpenAchievementInfo;
        private MvxSubscriptionToken _tokenRequestImageCrop;
        private IAchievementService _achievementService;
        private IMvxNavigationService _navigationService;
        private IUserProfileService _userProfileService;

        private RelativeLayout rlNewAchievementPopupContainer;
        private MvxCachedImageView ibCloseNewAchievementDetail;
        private MvxCachedImageView ivPopupNewAchievement;
        private MvxCachedImageView ivNewCounter;
        private TextView tvNewAchievement_progress;
        private TextView tvNewAchievement_name;
        private TextView tvNewAchievementDescription;
        private TextView tvShowAchievemnts;

        /// <summary>
        /// Queue of achievements waiting for the popup. The head is shown and is removed when the
        /// user closes it or opens the achievements page. Being static, it is shared by all
        /// instances of this activity and outlives any one of them.
        /// </summary>
        private static List<AchievementModel> NewAchievements = new List<AchievementModel>();

        /// <summary>
        /// Re-read from the current intent on every resume by PrepareSupportedUrls.
        /// </summary>
        private Android.Net.Uri urlEmail;
        private string urlPush;

        private bool _isAnyUnreadMessage;
#endregion

        /// <summary>
        /// Raised when the first grant result is granted for any of the listed request codes, so
        /// subscribers cannot tell which request was answered.
        /// </summary>
        public event Action OnPermissionGranted;

        /// <summary>
        /// Index of the highlighted tab child. OnTabChanged writes it and SetTabTheme reads it; it
        /// starts at 0, which is the dashboard tab added first in AddTabs.
        /// </summary>
        int currentTabIndex = 0;

        public bool IsAnyUnreadMessage
        {
            get
            {
                return _isAnyUnreadMessage;
            }
            set
            {
                _isAnyUnreadMessage = value;
            }
        }
        /// <summary>
        /// Write-only. Gone removes the bar from layout, so the content can take its space.
        /// </summary>
        public bool IsTabBarVisible
        {
            set
            {
                this.tabBarContainer.Visibility = value? ViewStates.Visible: ViewStates.Gone;
            }
        }

        /// <summary>
        /// Allows to handle web data synchronization upon app's startup
        /// </summary>
        public SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.InitialSyncState InitialSyncState
        {
            // Resolves from the IoC container on the first read and caches the result, so later
            // reads on this activity return the same instance.
            get
            {
                if (_initialSyncState == null)
                {
                    _initialSyncState = Mvx.IoCProvider.Resolve<SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.InitialSyncState>();
                }
                return _initialSyncState;
            }
        }

        /// <summary>
        /// Passes the screen layout and the frame that hosts tab fragments to the base class. The
        /// global handlers are attached here, so exceptions raised before OnCreate are logged too.
        /// </summary>
        public MainActivity() : base(Resource.Layout.main_screen_layout, Resource.Id.content_frame)
        {
            AppDomain.CurrentDomain.UnhandledException +=
                 new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
        }

        /// <summary>
        /// ExceptionObject is typed as object; values that are not an Exception are ignored.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject is System.Exception ex)
            {
                Core.Logger.LogError(ex, nameof(CurrentDomain_UnhandledException));
            }
        }

        /// <summary>
        /// Setting Handled marks the Java-side exception as dealt with, so the runtime does not
        /// terminate the app for it; the exception is only logged.
        /// </summary>
        private void AndroidEnvironment_UnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs e)
        {
            Core.Logger.LogError(e.Exception, nameof(AndroidEnvironment_UnhandledExceptionRaiser));
            e.Handled = true;
        }

        /// <summary>
        /// SetObserved stops a faulted task that nobody awaited from being escalated further; the
        /// exception is only logged.
        /// </summary>
        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            Core.Logger.LogError(e.Exception, nameof(TaskScheduler_UnobservedTaskException));
            e.SetObserved();
        }

        /// <summary>
        /// These are static events. Detaching here lets a destroyed instance be collected and stops
        /// errors being logged twice once a new instance attaches its own handlers.
        /// </summary>
        protected override void OnDestroy()
        {
            AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
            AndroidEnvironment.UnhandledExceptionRaiser -= AndroidEnvironment_UnhandledExceptionRaiser;
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException -= TaskScheduler_UnobservedTaskException;

            base.OnDestroy();
        }

        /// <summary>
        /// Order matters. Settings are resolved first because the theme and the tab indicators read
        /// them. The theme is applied before base.OnCreate so the views created afterwards use it.
        /// View lookups follow base.OnCreate, because the content views are only available at that
        /// point.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            settings = Mvx.IoCProvider.Resolve<SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.ISettings>();

            // Any stored value other than Neon's falls back to Classic, including an unset or
            // unknown value.
            Themes theme = (settings.CurentTheme == (int)Themes.Neon ? Themes.Neon : Themes.Classic);
            SetAppTheme(theme, false);

            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _achievementService = Mvx.IoCProvider.Resolve<IAchievementService>();
            _navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            _userProfileService = Mvx.IoCProvider.Resolve<IUserProfileService>();
            _userContext = Mvx.IoCProvider.Resolve<IUserContext>();
            
            base.OnCreate(savedInstanceState);
            
            AppCenterConfig.Configure();

            // These views are looked up as MvxSvgCachedImageView but stored in MvxCachedImageView
            // fields.
            ivPopupNewAchievement = FindViewById<MvxSvgCachedImageView>(Resource.Id.ivPopupNewAchievement_main);
            ivNewCounter = FindViewById<MvxSvgCachedImageView>(Resource.Id.ivNewCounter);
            tvNewAchievement_progress = FindViewById<TextView>(Resource.Id.tvNewAchievement_progress);
            tvNewAchievement_name = FindViewById<TextView>(Resource.Id.tvNewAchievement_name);
            tvNewAchievementDescription = FindViewById<TextView>(Resource.Id.tvNewAchievementDescription);

            rlNewAchievementPopupContainer = FindViewById<RelativeLayout>(Resource.Id.rlNewAchievementPopupContainer);

            ibCloseNewAchievementDetail = FindViewById<MvxCachedImageView>(Resource.Id.ibCloseNewAchievementDetail);

            RelativeLayout rlNewAchievementPopupCloseContainer = FindViewById<RelativeLayout>(Resource.Id.rlNewAchievementPopupCloseContainer_main);
            // Closing the popup marks the shown achievement as viewed and moves on to the next
            // queued one.
            rlNewAchievementPopupCloseContainer.Click += HidePopupNewAchievementInfo;

            tvShowAchievemnts = FindViewById<TextView>(Resource.Id.tvShowAchievemnts);
            tvShowAchievemnts.Click += ShowMyAchievements;
            
            _tabBar = FindViewById<TabWidget>(Android.Resource.Id.Tabs);
            tabBarContainer = FindViewById<LinearLayout>(Resource.Id.tabBarContainer);
            _trialCounter = FindViewById<TrialReminder>(Resource.Id.trialCounter);
            _vBillingSubscriptionPopup = FindViewById<RequestBillingSubscriptionsPopup>(Resource.Id.vBillingSubscriptionPopup);
            _vBillingContactAdminPopup = FindViewById<ContactToAdminPopup>(Resource.Id.vBillingContactAdminPopup);
            // Gives the contact-admin popup this activity and the fragment currently in the
            // content frame; that fragment may be null if nothing has been placed there yet.
            _vBillingContactAdminPopup.ParentActivity = this;
            var fragment = FragmentManager.FindFragmentById(Resource.Id.content_frame);
            _vBillingContactAdminPopup.ParentFragment = fragment;
#region Daily Reminder
            Intent notificationIntent = new Intent(this, typeof(MainActivity));
            Core.Logger.Log(" ----- Main Activity NotificationIntent  ------- ");

            // NoCreate only looks up an existing pending intent with this request code and an
            // equivalent intent, returning null when none exists; nothing is created or scheduled
            // here.
            PendingIntent pendingIntent = PendingIntent.GetActivity(this, DAILY_REMINDER_REQUEST_CODE, notificationIntent, PendingIntentFlags.NoCreate);
            Core.Logger.Log(" ----- Main Activity PendingIntent  ------- ");
#endregion

            IMvxMessenger _mvxmessenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
             // Toggles the Activity tab badge. Invisible hides the badge but keeps its space in
             // the layout.
             _token = _mvxmessenger.SubscribeOnMainThread<NotificationBadgeVisibilityChangedMessage>((m) =>
            {
                if (_badgeIcon != null)
                {
                    _badgeIcon.Visibility = m.IsNotificationBadgeVisible ? ViewStates.Visible : ViewStates.Invisible;
                }
            });
            // Toggles the chat unread badge. GetTabIndicator starts it as Gone, whereas this
            // handler hides it as Invisible.
            _tokenShowUnreadMessageBadgeInfo = _mvxmessenger.SubscribeOnMainThread<AllChatsIsAnyUnreadInfoMessage>((v) => 
            {
                if (_unreadMessageBadgeIcon != null)
                {
                    _unreadMessageBadgeIcon.Visibility = v.IsUnreadMessageBadgeVisible? ViewStates.Visible: ViewStates.Invisible;
                }
            });

            (ViewModel as Core.ViewModels.MainViewModel).OnInvalidateTrialsPlan += ViewModel_OnInvalidateTrialsPlan;
            (ViewModel as Core.ViewModels.MainViewModel).OnMissingAchievementsLoaded += MainActivity_OnMissingAchievementsLoaded;
            // Plain Subscribe does not marshal to the main thread, so ShowPopup posts its view
            // updates with RunOnUiThread.
            _tokenOpenAchievementInfo = _messenger.Subscribe<ShowNewAchievementPopupMessage>(ShowPopup);
            // A crop request starts the cropper; the cropped image comes back through
            // OnActivityResult.
            _tokenRequestImageCrop = _messenger.Subscribe<RequestCropImageMassage>(ShowImageCropActivity);
        }

        /// <summary>
        /// Replaces the popup queue with the view model's missing achievements, then sends the
        /// trigger value (ActionItemInYourLifeEntered with Progress 111). ShowPopup does not queue
        /// that value; it only uses it to display the head of the queue.
        /// </summary>
        private void MainActivity_OnMissingAchievementsLoaded()
        {
            NewAchievements = (ViewModel as Core.ViewModels.MainViewModel).MissingAchievements;
            ShowPopup(new ShowNewAchievementPopupMessage(new AchievementModel() { BadgeId = Badges.ActionItemInYourLifeEntered, Progress = 111}));
        }

        /// <summary>
        /// Applies the chosen theme's style resource to this activity.
        /// </summary>
        public void SetAppTheme(Themes theme = Themes.Neon, bool shouldRestart = false)
        {
            SetTheme(theme);
        }

        /// <summary>
        /// Classic maps to the light style, and every other value maps to the Neon style.
        /// </summary>
        private void SetTheme(Themes mode)
        {
            if (mode == Themes.Classic)
            {
                SetTheme(Resource.Style.AppThemeLight);
                return;
            }
            SetTheme(Resource.Style.AppThemeNeon);
        }

        /// <summary>
        /// Does nothing while the view model hides trial popups. A negative count is clamped to 0,
        /// so -2 shows a counter of 0 and opens the end-of-trial popup, while 5 shows a counter of
        /// 5 and no popup.
        /// </summary>
        private void ViewModel_OnInvalidateTrialsPlan(int count)
        {
            if (!(ViewModel as Core.ViewModels.MainViewModel).IsTrialPopupsHidden)
            {
                if (count <= 0)
                {
                    count = 0;
                }
                SetupTrialView(count);

                if (count == 0)
                {
                    SetupEndTrialPlanPopup();
                }
            }
        }

        private void SetupTrialView(int count)
        {
            _trialCounter.Visibility = ViewStates.Visible;
            _trialCounter.CountTrialDays = count;
        }
        /// <summary>
        /// Copies the billing texts and the admin flag from the main view model into the
        /// subscription popup, makes it visible, and hands it the contact-admin popup instance.
        /// </summary>
        private void SetupEndTrialPlanPopup()
        {
            var vm = this.ViewModel as Core.ViewModels.MainViewModel;

            _vBillingSubscriptionPopup.ContactBillingEmail = vm.ContactBillingEmail;
            _vBillingSubscriptionPopup.ParentFrafment = this;
            _vBillingSubscriptionPopup.DescriptionMessage = vm.EndTrialPopupDescriptionMessage;
            _vBillingSubscriptionPopup.ContactOrSubscribeButtonTitle = vm.ContactOrSubscriptionButtonTitle;
            _vBillingSubscriptionPopup.Visibility = ViewStates.Visible;
            _vBillingSubscriptionPopup.IsAdmin = vm.IsAdmin;
            _vBillingSubscriptionPopup.ContactToAdminPopup = _vBillingContactAdminPopup;
        }

        /// <summary>
        /// The theme is read from settings on every resume, so a changed stored theme is picked up
        /// here. The connectivity subscription below pairs with the one removed in OnPause and is
        /// only made once a view model is bound.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            Themes theme = (settings.CurentTheme == (int)Themes.Neon ? Themes.Neon : Themes.Classic);
            SetAppTheme(theme, false);

            if (DataContext != null)
            {
                // The Deliver tab is toggled only when its visibility disagrees with the user's
                // Deliver access.
                bool isPresented = this.IsDeliverTabPresenting();

                if (isPresented != _userContext.HasAccesToDeliver)
                {
                    this.ChangeDeliverTabState(_userContext.HasAccesToDeliver);
                }

                connectivityService = Mvx.IoCProvider.Resolve<IConnectivityService>();

                rvNoConnection = FindViewById<RelativeLayout>(Resource.Id.rvNoConnection);
                connectivityService.ConnectionTypeChangedEventHandler += OnConnectivityChanged;
                // Sets the initial state of the no-connection banner; later changes arrive through
                // OnConnectivityChanged.
                rvNoConnection.Visibility = connectivityService.IsConnectedToInternet ? ViewStates.Gone : ViewStates.Visible;
            }

            PrepareSupportedUrls();
        }

        /// <summary>
        /// With SingleTop, relaunch intents land here. Replacing Intent lets the following OnResume
        /// route the new link through PrepareSupportedUrls.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            this.Intent = intent;
        }

        /// <summary>
        /// Runs on every resume. A "url" extra from a push takes precedence over the intent's data
        /// URI. The data and extra are cleared only when a user has logged in, so the link is
        /// handled once; without a logged-in user, the intent is left intact and is tried again on
        /// a later resume.
        /// </summary>
        private void PrepareSupportedUrls()
        {
            urlEmail = this.Intent?.Data;
            urlPush = string.Empty;
            var hasExtra = this.Intent.HasExtra("url");

            if (hasExtra)
            {
                urlPush = this.Intent.GetStringExtra("url");
            }

            if (urlEmail == null && string.IsNullOrEmpty(urlPush))
            {
                return;
            }

            if (!string.IsNullOrEmpty(settings.LastLogginedUser))
            {
                this.Intent.SetData(null);
                this.Intent.RemoveExtra("url");

                if (!string.IsNullOrEmpty(urlPush))
                {
                    PushNotificationUrlParser.ParseAndRegisterUrl(urlPush, _navigationService);
                }
                else
                {
                    // Email links containing "workflow/experiment?postId" are not parsed in the
                    // app but opened externally. Any other data URI goes to EmailUrlParser.
                    bool uriExtraPostOpenSeleniumChromeAsWellKnownWebPages = (urlEmail != null && (urlEmail.ToString().Contains("workflow/experiment?postId")));

                    if (urlEmail != null && !uriExtraPostOpenSeleniumChromeAsWellKnownWebPages)
                    {
                        EmailUrlParser.ParseAndRegisterUrl(urlEmail.ToString());
                    }
                    // Temporary workaround for unsupported web requests on Xamarin.Android platform:
                    if (uriExtraPostOpenSeleniumChromeAsWellKnownWebPages)
                    {
                        // Opening chrome browser for unsupported by Xamarin.Android  pages of the web app.
                        try
                        {
                            // First tries a browser-specific navigate scheme wrapping the link. If
                            // starting that intent throws, for example because no app handles the
                            // scheme, the catch opens the raw link with a generic view intent.
                            Android.Net.Uri uri = Android.Net.Uri.Parse("googlechrome://navigate?url=" + urlEmail?.ToString());
                            Intent i = new Intent(Intent.ActionView, uri);
                            i.AddFlags(ActivityFlags.NewTask);
                            this.StartActivity(i);
                        }
                        catch
                        {
                            Intent i = new Intent(Intent.ActionView, urlEmail);
                            i.AddFlags(ActivityFlags.NewTask);
                            this.StartActivity(i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// OnRestart runs only when a stopped activity becomes visible again, never on first
        /// launch, so the flag marks a return from background.
        /// </summary>
        protected override void OnRestart()
        {
            base.OnRestart();

            _appWasInBackground = true;
        }

        /// <summary>
        /// Data is refreshed only after a return from background, with a bound view model, a last
        /// logged-in user, a non-empty UID and GDPR approval. The flag is cleared first, so each
        /// return triggers at most one refresh.
        /// </summary>
        protected override void OnPostResume()
        {
            base.OnPostResume();

            if (_appWasInBackground)
            {
                _appWasInBackground = false;

                var secureStorageService = Mvx.IoCProvider.Resolve<ISecureStorageService>();
                var refreshService = Mvx.IoCProvider.Resolve<SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.IRefreshDataService>();
                var loginResults = secureStorageService.LoginInfo;

                if (DataContext != null && !string.IsNullOrEmpty(settings.LastLogginedUser) && !string.IsNullOrEmpty(loginResults.UID) && loginResults.GdprApproved)
                {
                    refreshService.RefreshData();
                }
            }
        }

        /// <summary>
        /// Clears the challenge category filter, then builds the tabs in this order: dashboard,
        /// chat, challenges, activity, more. Index 0 is therefore always the dashboard variant.
        /// </summary>
        protected override void AddTabs(Bundle args)
        {
            var viewModel = Mvx.IoCProvider.Resolve<IFilterAndSortContext>();
            viewModel.ChallengeCategoriesFilter = new List<Category>();

            // Reads the base class's private _tabHost field. If no such field exists, GetField
            // returns null and the GetValue call throws a NullReferenceException.
            _tabHost = (TabHost)typeof(MvxTabsFragmentActivity).GetField("_tabHost", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);

            _moreViewModel = Mvx.IoCProvider.IoCConstruct<MoreViewModel>();
            _thinkViewModel = Mvx.IoCProvider.IoCConstruct<ThinkViewModel>();
            _newsViewModel = Mvx.IoCProvider.IoCConstruct<NewsViewModel>();
            _allChatsViewModel = Mvx.IoCProvider.IoCConstruct<AllChatsViewModel>();
            _draftIdeasViewModel = Mvx.IoCProvider.IoCConstruct<DraftIdeasViewModel>();

            // VP, director and co-pilot roles get the VP dashboard under the tag "VPDashboard";
            // everyone else gets the regular one under "Dashboard". Both variants forward
            // dashboard filters to the think view model and switch to the Challenges tab on
            // request. Start is called only after the tab is added.
            if ((ViewModel as Core.ViewModels.MainViewModel).IsUserRole_VP_Director_Co_Pilot())
            {
                _vpDashboardViewModel = Mvx.IoCProvider.IoCConstruct<VPDashboardViewModel>();
                AddImagedTab<FragmentVPDashboardView>(_tabHost, "VPDashboard", Resource.String.dashboard, Resource.Mipmap.dashboard_icon, args, _vpDashboardViewModel);
                // The think view model is constructed above, before either dashboard, so its
                // FilterFromDashboard can be subscribed here.
                _vpDashboardViewModel.OnFilterChallenges += _thinkViewModel.FilterFromDashboard;
                _vpDashboardViewModel.OnOpenChallenges += OpenThinkPage;
                _vpDashboardViewModel.Start();
            }
            else
            {
                _dashboardViewModel = Mvx.IoCProvider.IoCConstruct<DashboardViewModel>();
                AddImagedTab<FragmentDashboardView>(_tabHost, "Dashboard", Resource.String.dashboard, Resource.Mipmap.dashboard_icon, args, _dashboardViewModel);
                _dashboardViewModel.OnFilterChallenges += _thinkViewModel.FilterFromDashboard;
                _dashboardViewModel.OnOpenChallenges += OpenThinkPage;
                _dashboardViewModel.Start();
            }

            AddImagedTab<FragmentAllChatsView>(_tabHost, "Chat", Resource.String.chat, Resource.Drawable.inbox_icon, args, _allChatsViewModel);
            AddImagedTab<FragmentThinkView>(_tabHost, "Challenges", Resource.String.think, Resource.Mipmap.ic_think_tab_icon, args, _thinkViewModel);
            AddImagedTab<FragmentNewsView>(_tabHost, "Activity", Resource.String.news, Resource.Mipmap.news_icon, args, _newsViewModel);
            AddImagedTab<FragmentMoreView>(_tabHost, "More", Resource.String.more, Resource.Mipmap.ic_more_icon, args, _moreViewModel);
            // Purging the local cache hides the tab bar and returns the user to the dashboard tab.
            _moreViewModel.OnPurgedLocalCache += MoreViewModel_OnPurgedLocalCache;
        }

        /// <summary>
        /// Sets the tab widget background, then recolours every tab: the child at currentTabIndex
        /// gets the selected colour and the others get the current theme's unselected colours. Each
        /// tab child is expected to contain the ibTabIcon and tbTitle views from theming_tabhost.
        /// </summary>
        public void SetTabTheme(Android.Graphics.Color color)
        {
            _tabHost.TabWidget.SetBackgroundColor(color);
            for (int i = 0; i < _tabHost.TabWidget.ChildCount; i++)
            {
                var icons = (MvxSvgCachedImageView)_tabHost.TabWidget.GetChildAt(i).FindViewById(Resource.Id.ibTabIcon);
                var textTitle = (TextView)_tabHost.TabWidget.GetChildAt(i).FindViewById(Resource.Id.tbTitle);
                
                if(settings.CurentTheme == (int)Themes.Neon)
                {
                    if(i == currentTabIndex)
                    {
                        textTitle.SetTextColor(Android.Graphics.Color.ParseColor("#2893D8"));
                        icons.SetColorFilter(Android.Graphics.Color.ParseColor("#2893D8"), Android.Graphics.PorterDuff.Mode.SrcIn);
                    }
                    else
                    {
                        textTitle.SetTextColor(Android.Graphics.Color.ParseColor("#767676"));
                        icons.SetColorFilter(Android.Graphics.Color.ParseColor("#A3A3A3"), Android.Graphics.PorterDuff.Mode.SrcIn);
                    }
                }
                else
                {
                    if (i == currentTabIndex)
                    {
                        textTitle.SetTextColor(Android.Graphics.Color.ParseColor("#2893D8"));
                        icons.SetColorFilter(Android.Graphics.Color.ParseColor("#2893D8"), Android.Graphics.PorterDuff.Mode.SrcIn);
                    }
                    else
                    {
                        icons.SetColorFilter(Android.Graphics.Color.White, Android.Graphics.PorterDuff.Mode.SrcIn);
                        textTitle.SetTextColor(Android.Graphics.Color.ParseColor("#FFFFFF"));
                    }
                }
            }
        }

        protected override void OnPause()
        {
            // Undoes the subscription made in OnResume, so connectivity changes while paused do
            // not touch the banner.
            connectivityService.ConnectionTypeChangedEventHandler -= OnConnectivityChanged;

            base.OnPause();
        }

        /// <summary>
        /// Puts the main view model back into its first-loading state, empties the challenge list
        /// and switches to the dashboard tab that matches the user's role.
        /// </summary>
        private async void MoreViewModel_OnPurgedLocalCache()
        {
            this.IsTabBarVisible = false;
            (this.ViewModel as Core.ViewModels.MainViewModel).IsFirstLoading = true;

            this._thinkViewModel.Challenges.Clear();

            if ((ViewModel as Core.ViewModels.MainViewModel).IsUserRole_VP_Director_Co_Pilot())
            {
                _tabHost.SetCurrentTabByTag("VPDashboard");
            }
            else
            {
                _tabHost.SetCurrentTabByTag("Dashboard");
            }
        }

        /// <summary>
        /// Used by the dashboard view models' open-challenges event and by OnTabChanged when
        /// fragments are stacked.
        /// </summary>
        private void OpenThinkPage()
        {
            _tabHost.SetCurrentTabByTag("Challenges");
        }

        /// <summary>
        /// Initialize runs before the tab spec is built and AddTab is called, so the view model is
        /// initialised by the time its tab is registered.
        /// </summary>
        private void AddImagedTab<TFragment>(TabHost tabHost, string tag, int title, int icon, Bundle args, IMvxViewModel viewModel)
        {
            viewModel.Initialize();
            TabHost.TabSpec tab = SetNewTab(tabHost, tag, title, icon);
            AddTab<TFragment>(args, viewModel, tab);
        }

        private TabHost.TabSpec SetNewTab(TabHost tabHost, string tag, int title, int icon)
        {
            TabHost.TabSpec tab = tabHost.NewTabSpec(tag);
            tab.SetIndicator(GetTabIndicator(tabHost.Context, title, icon));
            return tab;
        }

        /// <summary>
        /// Inflates one indicator per tab, and the title resource decides the extras. News captures
        /// the Activity badge and shows it if settings ask for it. Chat captures the unread badge
        /// and resizes it to 7dp. Deliver tags the view "Deliver" for the Deliver-tab lookups.
        /// </summary>
        private View GetTabIndicator(Context context, int title, int icon)
        {
            View view = LayoutInflater.From(context).Inflate(Resource.Layout.theming_tabhost, null);
            var icons = (MvxSvgCachedImageView)view.FindViewById(Resource.Id.ibTabIcon);
            var notificationContainer = view.FindViewById<RelativeLayout>(Resource.Id.notificationContainer);

            if (title == Resource.String.news)
            {
                _badgeIcon = view.FindViewById(Resource.Id.badge_icon);
                if (settings.ShouldShowBadge)
                {
                    _badgeIcon.SetBackgroundResource(Resource.Drawable.badge_round);
                    _badgeIcon.Visibility = ViewStates.Visible;
                }
            }

            if (title == Resource.String.chat)
            {
                _unreadMessageBadgeIcon = view.FindViewById(Resource.Id.badge_icon);

                var p = _unreadMessageBadgeIcon.LayoutParameters;
                // Converts 7dp to pixels for the current density; for example, density 2.0 gives
                // 14 px and density 3.0 gives 21 px.
                p.Width = (int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, 7, context.Resources.DisplayMetrics);
                p.Height = (int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, 7, context.Resources.DisplayMetrics);
                _unreadMessageBadgeIcon.LayoutParameters = p;

                _unreadMessageBadgeIcon.SetBackgroundResource(Resource.Drawable.mutedmember_badge_round);
                _unreadMessageBadgeIcon.Visibility = settings.ShouldShowUnreadMessageBadge ? ViewStates.Visible : ViewStates.Gone;
            }

            if (title == Resource.String.deliver)
            {
                view.Tag = "Deliver";
            }

            // The tint list is applied only when the device API level is at least 21, the value
            // held in _permissionRequestId; ImageTintList is an API 21 property.
            if ((int)Build.VERSION.SdkInt >= _permissionRequestId)
            {
                Android.Content.Res.ColorStateList colorsForStates = GetColorsForStates();

                if (icons != null)
                {
                    icons.ImageTintList = colorsForStates;
                }
            }

            // The chat icon is loaded from an SVG path, while every other tab uses its drawable or
            // mipmap resource id.
            if (icon == Resource.Drawable.inbox_icon && icons != null)
            {
                icons.ImagePath = "chat_icon_blue.svg";
            }
            else if (icons != null)
            {
                icons.SetImageResource(icon);
            }

            var counter = (TextView)view.FindViewById(Resource.Id.tbTitle);

            // Sets only the starting title colour per theme; OnTabChanged and SetTabTheme later
            // override it.
            if (settings.CurentTheme == (int)Themes.Neon)
            {
                counter.SetTextColor(Android.Graphics.Color.ParseColor("#61000000"));
            }
            else
            {
                counter.SetTextColor(Android.Graphics.Color.ParseColor("#c5c5c5"));
            }

            counter?.SetText(title);
            return view;
        }

        /// <summary>
        /// The first row matches the selected state, and the negated attribute in the second row
        /// matches when selected is absent. The selected colour is the same in both themes; only
        /// the unselected colour differs.
        /// </summary>
        private Android.Content.Res.ColorStateList GetColorsForStates()
        {
            int[][] states = new int[][]
            {
                new int[] { Android.Resource.Attribute.StateSelected }, // selected
                new int[] {-Android.Resource.Attribute.StateSelected }  // unselected
            };

            int[] colors = null;

            if (settings.CurentTheme == (int)Themes.Neon)
            {
                colors = new int[] { Android.Graphics.Color.ParseColor("#2893d8"), Android.Graphics.Color.ParseColor("#A3A3A3") };
            }
            else
            {
                colors = new int[] { Android.Graphics.Color.ParseColor("#2893d8"), Android.Graphics.Color.ParseColor("#FFFFFF") };
            }

            return new Android.Content.Res.ColorStateList(states, colors);
        }

        /// <summary>
        /// Maps "VPDashboard" to "Dashboard", then highlights the tab whose displayed title text
        /// equals that tag and records its index; highlighting therefore depends on the title
        /// strings matching the tags. Opening Activity hides the news badge and stores that choice.
        /// While fragments are stacked, the base switch is skipped and the Challenges tab is
        /// selected instead.
        /// </summary>
        public override void OnTabChanged(string tag)
        {
            var newTag = tag;
            if (tag == "VPDashboard")
            {
                newTag = "Dashboard";
            }

            for (int i = 0; i < _tabHost.TabWidget.ChildCount; i++)
            {
                var icons = (MvxSvgCachedImageView)_tabHost.TabWidget.GetChildAt(i).FindViewById(Resource.Id.ibTabIcon);
                var textTitle = (TextView)_tabHost.TabWidget.GetChildAt(i).FindViewById(Resource.Id.tbTitle);

                if (settings.CurentTheme == (int)Themes.Neon)
                {
                    if (textTitle.Text == newTag)
                    {
                        textTitle.SetTextColor(Android.Graphics.Color.ParseColor("#2893D8"));
                        currentTabIndex = i;
                        icons.SetColorFilter(Android.Graphics.Color.ParseColor("#2893D8"), Android.Graphics.PorterDuff.Mode.SrcIn);
                    }
                    else
                    {
                        textTitle.SetTextColor(Android.Graphics.Color.ParseColor("#767676"));
                        icons.SetColorFilter(Android.Graphics.Color.ParseColor("#A3A3A3"), Android.Graphics.PorterDuff.Mode.SrcIn);
                    }
                }
                else
                {
                    if (textTitle.Text == newTag)
                    {
                        textTitle.SetTextColor(Android.Graphics.Color.ParseColor("#2893D8"));
                        currentTabIndex = i;
                        icons.SetColorFilter(Android.Graphics.Color.ParseColor("#2893D8"), Android.Graphics.PorterDuff.Mode.SrcIn);
                    }
                    else
                    {
                        icons.SetColorFilter(Android.Graphics.Color.White, Android.Graphics.PorterDuff.Mode.SrcIn);
                        textTitle.SetTextColor(Android.Graphics.Color.ParseColor("#FFFFFF"));
                    }
                }
            }

            if (tag == "Activity")
            {
                IMvxMessenger _mvxmessenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
                _mvxmessenger.Publish(new NotificationBadgeVisibilityChangedMessage(this, false));
                settings.ShouldShowBadge = false;
            }

            if (this.FragmentManager.BackStackEntryCount < 1)
            {
                base.OnTabChanged(tag);
            }
            else
            {
                OpenThinkPage();
            }
        }

        /// <summary>
        /// Checks run in order. With one stacked fragment, the tab bar is shown before popping back
        /// to the root. With an empty stack, the app goes to the home screen. A data agreement
        /// fragment steps back internally or goes home. A voting view ignores back while votes are
        /// being submitted. A comments view closes the mention search first, then edit mode, and
        /// only then pops.
        /// </summary>
        public override void OnBackPressed()
        {
            if (FragmentManager.BackStackEntryCount == 1)
            {
                tabBarContainer.Visibility = ViewStates.Visible;
            }

            if (this.FragmentManager.BackStackEntryCount < 1)
            {
                LaunchHomeScreen();
                return;
            }

            var dataAgreementFragment = this.FindFragmentById<FragmentDataAgreementView>(Resource.Id.content_frame);
            if (dataAgreementFragment != null)
            {
                if (dataAgreementFragment.CanGoBack)
                {
                    dataAgreementFragment.GoBack();
                }
                else
                {
                    LaunchHomeScreen();
                }
                return;
            }

            var fragmentVotingView = this.FindFragmentById<FragmentVotingView>(Resource.Id.content_frame);

            if(fragmentVotingView != null)
            {
                if (!fragmentVotingView.ViewModel.SubmittingVotes)
                {
                    base.OnBackPressed();
                }
                return;
            }

            var fragmentView = this.FindFragmentById<FragmentCommentsView>(Resource.Id.content_frame);

            if (fragmentView != null)
            {
                var resultView = fragmentView as IMentionsView;
                if (resultView.IsSearchMentionsActive)
                {
                    resultView.CloseSearchMentions();
                }
                else
                {
                    var vm = fragmentView.ViewModel as ICommentsListPage;
                    if (vm.IsEdit)
                        vm.CloseUpdate.Execute(null);
                    else
                        base.OnBackPressed();
                }
            }
            else base.OnBackPressed();
        }
        
        /// <summary>
        /// The home intent brings the launcher to the front. This activity is not finished, so
        /// returning to the app resumes it.
        /// </summary>
        private void LaunchHomeScreen()
        {
            Intent i = new Intent(Intent.ActionMain, null);
            i.AddCategory(Intent.CategoryHome);
            i.AddFlags((ActivityFlags.NewTask | ActivityFlags.ResetTaskIfNeeded));
            StartActivity(i);
        }

        /// <summary>
        /// The banner hides when the service reports internet or the event lists a Mobile or Other
        /// connection. For example, an event listing only WiFi while IsConnectedToInternet is false
        /// shows the banner.
        /// </summary>
        private void OnConnectivityChanged(object sender, ConnectionTypeChangedEventArgs args)
        {
            var hasMobileData = args.ConnectionType.Any(x => x == ConnectivityType.Mobile || x == ConnectivityType.Other);

            rvNoConnection.Visibility = (connectivityService.IsConnectedToInternet || hasMobileData) ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// With an empty back stack, the tab bar is shown unless secure storage reports first
        /// loading. Any stacked fragment hides it. If the storage service resolves to null,
        /// visibility is left unchanged.
        /// </summary>
        public void OnBackStackChanged()
        {
           var isNeedHide = this.FragmentManager.BackStackEntryCount < 1;
           if(isNeedHide)
            {
                var securedStorage = Mvx.IoCProvider.Resolve<ISecureStorageService>();
                if (securedStorage != null)
                {
                    this.IsTabBarVisible = !securedStorage.IsFirstLoading;
                }
            }
           else
            {
                this.IsTabBarVisible = isNeedHide;
            }

        }

        /// <summary>
        /// Shows or hides every tab view tagged "Deliver". When hiding a selected Deliver tab, it
        /// marks the first child, the dashboard, as selected; this sets that view's selected state
        /// only.
        /// </summary>
        private void ChangeDeliverTabState(bool needHide)
        {
            var tabWidget = _tabHost.TabWidget;
            for (int i = 0; i < tabWidget.ChildCount; i++)
            {
                View textView = tabWidget.GetChildAt(i);

                if ((string)textView.Tag == "Deliver")
                {
                    if (needHide && textView.Selected)
                    {
                        _tabHost.TabWidget.GetChildAt(0).Selected = true;
                    }
                    textView.Visibility = needHide ? ViewStates.Gone : ViewStates.Visible;
                }
            }
        }

        /// <summary>
        /// Returns the visibility of the first view tagged "Deliver", and false when no tab carries
        /// that tag.
        /// </summary>
        public bool IsDeliverTabPresenting()
        {
            var tabWidget = _tabHost.TabWidget;
            for (int i = 0; i < tabWidget.ChildCount; i++)
            {
                View textView = tabWidget.GetChildAt(i);

                if ((string)textView.Tag == "Deliver")
                {
                    return textView.Visibility == ViewStates.Visible;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the display height in dp, computed as HeightPixels divided by density and
        /// truncated. For example, 1920 px at density 3.0 gives 640, and 2000 px at 2.625 gives
        /// 761.9, returned as 761.
        /// </summary>
        public int GetSwipeToRefreshDistanceInDp()
        {
            Display display = WindowManager.DefaultDisplay;
            DisplayMetrics displaymetrics = new DisplayMetrics();
            display.GetMetrics(displaymetrics);
            float logicalDensity = Resources.DisplayMetrics.Density;

            //Calculate views heights in dip:
            float height = (displaymetrics.HeightPixels) / logicalDensity;

            return (int)height;
        }

        /// <summary>
        /// Only the first grant result is checked. An empty result array, as when the request is
        /// interrupted, raises nothing, and codes not listed here are ignored.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            switch (requestCode)
            {
                case PERMISSION_REQUEST_CODE:
                case IMAGE_RESULT_CODE:
                case VIDEO_RESULT_CODE:
                case FILES_RESULT_CODE:
                case GALLERY_RESULT_CODE:
                case _pickImageGalleryId:
                case _pickImageCameraId:
                case _permissionRequestId:
                    if (grantResults.Any() && grantResults[0] == Permission.Granted)
                    {
                        OnPermissionGranted?.Invoke();
                    }
                    break;
            }
        }

        /// <summary>
        /// Marks the queue head as viewed and removes it, hides the popup, loads the current user's
        /// profile and opens the achievements page with it. It then publishes the trigger message
        /// so the next queued achievement appears.
        /// </summary>
        private async void ShowMyAchievements(object sender, EventArgs e)
        {
            if (NewAchievements.Count > 0)
            {
                SetAchievementViewed();
                NewAchievements.RemoveAt(0);
            }

            rlNewAchievementPopupContainer.Visibility = ViewStates.Gone;
            rlNewAchievementPopupContainer.Click -= RlNewAchievementPopupContainer_Click;

            UserHoverInfoModel model = await _userProfileService.GetUserInfoAsync(_userContext.UID);
            await _navigationService.Navigate<AchievementsViewModel, UserHoverInfoModel>(model);

            _messenger.Publish(new ShowNewAchievementPopupMessage(new AchievementModel() { BadgeId = Badges.ActionItemInYourLifeEntered, Progress = 111 }));
        }

        /// <summary>
        /// NewAchievements[0].BadgeId is read synchronously, before the first await, so callers can
        /// RemoveAt(0) right after calling this without changing which badge is marked.
        /// </summary>
        private async void SetAchievementViewed()
        {
            await _achievementService.SetViewedBadges(NewAchievements[0].BadgeId);
        }

        /// <summary>
        /// Example: with a queue of [A, B], closing marks A as viewed, removes it and hides the
        /// popup; B is still queued, so ShowPopup displays B. If the queue is empty after removal,
        /// the popup stays hidden.
        /// </summary>
        private void HidePopupNewAchievementInfo(object sender, EventArgs e)
        {
            if (NewAchievements.Count > 0)
            {
                SetAchievementViewed();
                NewAchievements.RemoveAt(0);
            }
            rlNewAchievementPopupContainer.Visibility = ViewStates.Gone;
            rlNewAchievementPopupContainer.Click -= RlNewAchievementPopupContainer_Click;
            if (NewAchievements != null && NewAchievements.Count > 0)
            {
                ShowPopup(new ShowNewAchievementPopupMessage(new AchievementModel() { BadgeId = Badges.ActionItemInYourLifeEntered, Progress = 111 }));
            }
        }

        /// <summary>
        /// Starts a square (1:1) crop of the Uri carried as the message Sender, with rotation and
        /// flipping off. It is started for a result on this activity, so the crop returns through
        /// OnActivityResult.
        /// </summary>
        private void ShowImageCropActivity(RequestCropImageMassage message)
        {
            if(message != null && message.Sender != null)
            {
                CropImage.Builder((message.Sender as Android.Net.Uri))
                         .SetAllowRotation(false)
                         .SetAllowFlipping(false)
                         .SetAspectRatio(1, 1)
                         .Start(this);
            }
        }

        private void ShowUnreadMessageBadge(AllChatsIsAnyUnreadInfoMessage message)
        {
        }

        /// <summary>
        /// The message Sender carries the achievement. The trigger value
        /// (ActionItemInYourLifeEntered with Progress 111) is never queued and only prompts a
        /// display. Any other achievement is appended unless one with the same BadgeId and Progress
        /// is already queued. The popup always shows the queue head, which need not be the
        /// achievement in this message.
        /// </summary>
        private void ShowPopup(ShowNewAchievementPopupMessage message)
        {
            string _achievementsImagePath = null;
            string counterImagePath = null;
            string newAchievementDescription = null;
            string newAchievementName = null;

            var achievement = message.Sender as AchievementModel;

            bool onlyFirstChallengeAchievement = false;
            if (achievement?.BadgeId == Badges.ActionItemInYourLifeEntered)
            {
                if (achievement?.Progress == 111)
                {
                    onlyFirstChallengeAchievement = true;
                }
            }
            // message.Sender == null and message is for ShowMyAchievementsInfo and other hover event
            // message.Sender != null and message.sender.BadgeId ==
            // for regular awerds
            if (achievement != null && !onlyFirstChallengeAchievement)
            {
                // Example: if (X, 3) is queued, another (X, 3) is ignored, while (X, 4) is
                // appended.
                var achievementsInList = NewAchievements.Where(x => x.BadgeId == achievement.BadgeId && x.Progress == achievement.Progress).ToList();
                if (achievementsInList.Count == 0)
                {
                    NewAchievements.Add(achievement);
                }
            }

            if (NewAchievements.Count == 0)
                return;

            AchievementModel achievementToShow = NewAchievements.FirstOrDefault() ;

            _achievementsImagePath = AchievementsViewModel.GetAchievementImage(achievementToShow.BadgeId);
            counterImagePath = AchievementsViewModel.CounterImage;
            //description
            newAchievementDescription = AchievementsViewModel.GetNewAchievementDescription(achievementToShow.BadgeId);
            newAchievementName = AchievementsViewModel.GetNewAchievementName(achievementToShow.BadgeId);

            // A popup that is already visible is not replaced; the new entry waits in the queue
            // until the current popup is closed.
            if (rlNewAchievementPopupContainer.Visibility == ViewStates.Gone && NewAchievements.Count > 0)
            {
                // This handler comes from a plain Subscribe and may run off the main thread, so
                // view updates are posted to the UI thread.
                RunOnUiThread(() =>
                {
                    ivPopupNewAchievement.ImagePath = _achievementsImagePath;
                    //progress
                    if (achievementToShow.Progress > 1)
                    {
                        // The counter image and number appear only when Progress is above 1. For
                        // example, 3 shows "3", while 1 or 0 clears both.
                        ivNewCounter.ImagePath = counterImagePath;
                        tvNewAchievement_progress.Text = achievementToShow.Progress.ToString();
                    }
                    else
                    {
                        tvNewAchievement_progress.Text = null;
                        ivNewCounter.ImagePath = null;
                    }
                    tvNewAchievement_name.Text = newAchievementName;
                    tvNewAchievementDescription.Text = newAchievementDescription;

                    // Only Classic sets the name colour here; under Neon, the colour already on
                    // the view is kept.
                    if (settings.CurentTheme == (int)Themes.Classic)
                    {
                        tvNewAchievement_name.SetTextColor(Android.Graphics.Color.Black);
                    }

                    ibCloseNewAchievementDetail.ImagePath = "drawable/close.svg";

                    rlNewAchievementPopupContainer.Visibility = ViewStates.Visible;
                    rlNewAchievementPopupContainer.Click += RlNewAchievementPopupContainer_Click;
                });
            }

        }

        private void RlNewAchievementPopupContainer_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only successful crops are forwarded. The resulting Uri is published to messenger
        /// subscribers, and cancelled or failed crops publish nothing.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == CropImage.CropImageActivityRequestCode && resultCode == Result.Ok)
            {
                var result = CropImage.GetActivityResult(data);
                if(_messenger != null)
                {
                    _messenger.Publish(new ResponceCropImageMessage(result.Uri));
                }
            }
        }
    }
}
