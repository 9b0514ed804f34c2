/*
 * Runs the app's main screen. Start first initialises naming and checks whether the app service is
 * reachable. When it is reachable, a user who has not accepted GDPR is sent to the data agreement
 * screen and Start stops there. Otherwise it subscribes the push-navigation handler, checks the
 * app version and loads payment status into the trial-day properties. When the service is
 * unreachable, Start waits briefly and uses the trial-day count stored in settings. Except for the
 * GDPR exit, Start then loads missing achievements. Trial state flows through the CountTrialDays
 * setter, which decides whether trial popups show and picks role-specific texts.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Login;
using System.Threading;
using System;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Achievements;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Gdpr;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Billing;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using System.Linq;
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.NavigationParameters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.News;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Comments;


namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels
{
    public class MainViewModel : MvxViewModel
    {
        private readonly IAchievementService _achievementService;
        private readonly ISettings _settings;
        private readonly IAppVersionService _appVersionService;
        private readonly IRefreshDataService _refreshDataService;
        private readonly IConnectivityService _connectivityService;
        private readonly IDevice _device;
        private readonly IUserContext _userContext;
        private readonly IMvxNavigationService _navigationService;
        private readonly IPushNotificationClient _pushNotificationClient;
        private readonly IAppService _appService;
        private readonly IChallengeService _challengeService;
        private readonly IDialogService _dialogService;
        private readonly IImageFileService _coverImageFileService;
        private readonly IChallengeIdeaService _ideaService;
        private readonly IChallengeSuggestionService _suggestionService;
        private readonly IMvxMessenger _messenger;
        private readonly INamingService _namingService;
        private readonly IBillingService _billingService;
        private readonly IDraftIdeaService _draftIdeaService;
        private IChatService _chatService;

        /// <summary>
        /// Shared dialog state; ViewAppeared sets its IsDialogVisible back to false each time the
        /// screen appears.
        /// </summary>
        private UpdateAppDialogState _memento;
        /// <summary>
        /// Static, so the subscription outlives a single instance; Start unsubscribes any earlier
        /// token before storing a new one, so this field tracks only the latest handler.
        /// </summary>
        private static MvxSubscriptionToken _pushNavigationToken;
        private CancellationTokenSource cts;
        /// <summary>
        /// Raised on each wake-up notification from the refresh service, carrying whether the user
        /// has Deliver access.
        /// </summary>
        public event Action<bool> OnOpenFromBackground;
        /// <summary>
        /// Raised with the day count whenever CountTrialDays is set while trial popups are not
        /// hidden.
        /// </summary>
        public event Action<int> OnInvalidateTrialsPlan;
        /// <summary>
        /// Raised by Start only when the missing achievements list is non-null and non-empty.
        /// </summary>
        public event Action OnMissingAchievementsLoaded;
        /// <summary>
        /// Stays null until Start fetches it on the reachable path; while null, the CountTrialDays
        /// setter falls back to the IsTrial value stored in settings.
        /// </summary>
        private PaymentStatusInfo _paymentInfo;
        private bool _isAdmin;
        private string _contactOrSubscriptionButtonTitle;
        private string _endTrialPopupDescriptionMessage;

        public bool IsAdmin
        {
            get { return _isAdmin; }
            set
            {
                SetProperty(ref _isAdmin, value);
            }
        }

        public string ContactOrSubscriptionButtonTitle
        {
            get { return _contactOrSubscriptionButtonTitle; }
            set
            {
                SetProperty(ref _contactOrSubscriptionButtonTitle, value);
            }
        }

        public string ContactBillingEmail
        {
            // Each read calls the billing service and writes the result into settings, so settings
            // holds the last value fetched; settings is only read when no billing service was
            // injected.
            get
            {
                string contactBillingEmail = string.Empty;
                if (_billingService != null)
                {
                    contactBillingEmail = _billingService.GetContactBillingEmail();
                    _settings.ContactBillingEmail = contactBillingEmail;
                }
                else
                {
                    contactBillingEmail = _settings.ContactBillingEmail;
                }

                return contactBillingEmail;

            }
        }

        public string EndTrialPopupDescriptionMessage
        {
            get { return _endTrialPopupDescriptionMessage; }
            set
            {
                SetProperty(ref _endTrialPopupDescriptionMessage, value);
            }
        }

        private bool _isTrialPopupsHidden;
        public bool IsTrialPopupsHidden
        {
            get { return _isTrialPopupsHidden; }
            set
            {
                SetProperty(ref _isTrialPopupsHidden, value);
            }
        }

        private int _countTrialDays;
        public int CountTrialDays
        {
            get { return _countTrialDays; }
            set
            {
                SetProperty(ref _countTrialDays, value);
                // Uses the fetched payment info when it yields an IsTrial value, otherwise the
                // stored setting; e.g. offline with settings.IsTrial true gives hidden = false.
                IsTrialPopupsHidden = _paymentInfo?.IsTrial != null ? !_paymentInfo.IsTrial : !_settings.IsTrial;
                // This runs on every set, even when SetProperty found the value unchanged, so
                // texts are refreshed and the event fires again for the same count.
                if (IsTrialPopupsHidden == false)
                {
                    GetDescriptionMessageByRole();
                    OnInvalidateTrialsPlan?.Invoke(_countTrialDays);
                }
            }
        }

        private bool _isAnyUnreadMessages;
        public bool IsAnyUnreadMessages
        {
            get => _isAnyUnreadMessages;
            set
            {
                SetProperty(ref _isAnyUnreadMessages, value);
            }
        }

        public List<AchievementModel> MissingAchievements { get; set; }
        
        private void GetDescriptionMessageByRole()
        {
            // Exact, case-sensitive match on the role name; admins get a subscribe prompt,
            // everyone else is told to contact their administrator.
            var isAdmin = _userContext.Roles.Any(r => r == "ITAdmin");
            if (isAdmin)
            {
                IsAdmin = true;
                EndTrialPopupDescriptionMessage =
                    "Sadly, your trial has finished. \n  Subscribe to a plan that works best for you and continue lighting up ideas!";
                ContactOrSubscriptionButtonTitle = "SUBSCRIVE NOW";
            }
            else
            {
                IsAdmin = false;
                EndTrialPopupDescriptionMessage =
                    "Sadly, your trial has finished. \n Enjoyed your innovation experience?  \n Let your administrator know about this to make things official and subscribe to one of our plans.";
                ContactOrSubscriptionButtonTitle = "CONTACT ADMIN";
            }


        }

        /// <summary>
        /// The secure storage is only read once here for IsFirstLoading; later changes to it are
        /// not reflected in the property.
        /// </summary>
        public MainViewModel(IAchievementService achievementService,
            IAppVersionService appVersionService,
            IRefreshDataService refreshDataService,
            IConnectivityService connectivityService,
            ISecureStorageService secureStorage,
            IDevice device, IUserContext userContext, IMvxNavigationService navigationService,
            ISettings settings, UpdateAppDialogState memento, IPushNotificationClient pushNotificationClient,
            PushNavigationAddressBase pushNavigationAddress, IAppService appService,
            IChallengeService challengeService, IDialogService dialogService, IImageFileService coverImageFileService,
            IChallengeIdeaService ideaService, IChallengeSuggestionService suggestionService,
            IMvxMessenger messenger, INamingService namingService, IChatService chatService,IBillingService billingService)
        {
            _achievementService = achievementService;
            _memento = memento;
            _appVersionService = appVersionService;
            _refreshDataService = refreshDataService;
            _connectivityService = connectivityService;
            IsFirstLoading = secureStorage.IsFirstLoading;
            _device = device;
            _userContext = userContext;
            _navigationService = navigationService;
            _settings = settings;
            _pushNotificationClient = pushNotificationClient;
            _challengeService = challengeService;
            _appService = appService;
            _dialogService = dialogService;
            _coverImageFileService = coverImageFileService;
            _ideaService = ideaService;
            _suggestionService = suggestionService;
            _messenger = messenger;
            _namingService = namingService;
            _chatService = chatService;
            _billingService = billingService;

            // Routes the refresh service's wake-up notifications to OnOpenFromBackground for as
            // long as this instance stays subscribed.
            _refreshDataService.OnSystemWakeUp += OpenFromBackround;

            // Resolved from the IoC container at construction rather than passed in, so it must be
            // registered before this view model is built.
            _draftIdeaService = Mvx.IoCProvider.Resolve<IDraftIdeaService>();
        }

        public override async void Start()
        {
            base.Start();
            // Naming initialisation completes before the reachability check and everything after
            // it.
            await _namingService.Init();
            var isAppReachable = await _connectivityService.IsAppServiceReachable();
            if (isAppReachable)
            {
                if (!_userContext.IsGDPRAccepted)
                {
                    // Tuple carries the GDPR input, a true flag, an empty string and the tenant
                    // creation date converted to a DateTimeOffset.
                    var navParam = new Tuple<GdprInputModel, bool, string, DateTimeOffset>(
                        new GdprInputModel { OrgId = _userContext.OrgId, Username = _userContext.EmailWithoutTenant },
                        true, string.Empty, new DateTimeOffset(_settings.TenantCreationDate));

                    await _navigationService.Navigate<DataAgreementViewModel, Tuple<GdprInputModel, bool, string, DateTimeOffset>>(navParam);
                    // Returning here skips the push subscription, billing and achievements for
                    // this Start; they only happen on a later Start once GDPR is accepted.
                    return;
                }
                // IsVP is only computed on the reachable, GDPR-accepted path; offline it keeps its
                // default false.
                IsVP = IsUserRole_VP_Director_Co_Pilot();

                if (_pushNavigationToken != null)
                {
                    _messenger.Unsubscribe<ProcessPushNavigationMessage>(_pushNavigationToken);
                }

                _pushNavigationToken = _messenger.SubscribeOnMainThread<ProcessPushNavigationMessage>(async (msg) =>
                {
                    // The pending push target is a container singleton; a missing one or a
                    // DoNotNavigate type ends the handler without touching it.
                    var pushNavigationAddress = Mvx.IoCProvider.Resolve<PushNavigationAddressBase>();
                    var navigationAddressType = pushNavigationAddress?.NavigationAddressType;
                    if (navigationAddressType == null || navigationAddressType == NavigationAddressType.DoNotNavigate)
                    {
                        return;
                    }

                    // The pending address is replaced before navigating, so a later message reads
                    // the EmptyAddress instead of reprocessing this push.
                    Mvx.IoCProvider.RegisterSingleton<PushNavigationAddressBase>(new EmptyAddress());
                    try
                    {
                        // GetIds throws for unhandled address types and new Guid throws on
                        // malformed ids; the catch below only logs these, so a bad push leaves the
                        // user on the main screen.
                        GetIds(pushNavigationAddress, out var ideaId, out var suggestionId, out var challengeId);
                        // Challenge-only addresses leave both ids null, e.g.
                        // NavigateToAboutChallengePage opens challenge details for its challenge
                        // id.
                        if (ideaId == null && suggestionId == null)
                        {
                            await _navigationService.Navigate<ChallengeDetailsViewModel, ChallengeDetailNavigationParameter>(new ChallengeDetailNavigationParameter(new Guid(challengeId)));
                            return;
                        }

                        // An idea id takes precedence over a suggestion id; ideas are always
                        // fetched in the Ideation phase.
                        GenericChallengeItem item = ideaId != null
                            ? await _ideaService.GetItemAsync(new Guid(ideaId), ChallengePhases.Ideation)
                            : await _suggestionService.GetSuggestionAsync(new Guid(suggestionId));
                        // A missing item or one without a title ends navigation silently.
                        if (item?.Title == null)
                        {
                            return;
                        }

                        // A details model holding only the challenge header is passed as the
                        // item's parent, together with an empty sibling list and a cell built from
                        // the same item.
                        var challengeDetails = ActivityItemCellViewModel.CreateViewModel();
                        challengeDetails.ChallengeHeader = await _challengeService.GetChallngeHeaderById(item.ChallengeId);
                        await _navigationService.Navigate<ChallengeItemDetailViewModel, Tuple<GenericChallengeItem, IImageFileService, ChallengePhases, string, List<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, ChallengeItemCellViewModel>>(
                            new Tuple<GenericChallengeItem, IImageFileService, ChallengePhases, string, List<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, ChallengeItemCellViewModel>(
                                item, _coverImageFileService, ideaId != null ? ChallengePhases.Ideation : ChallengePhases.Suggestion, string.Empty,
                                new List<ChallengeItemCellViewModel>(), challengeDetails, ChallengeItemCellViewModel.Create(challengeDetails, _navigationService, item)));
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                });
                // Publishing right after subscribing processes a push that was stored before this
                // screen started.
                _messenger.Publish(new ProcessPushNavigationMessage(this));

                _appVersionService.CheckAppVersion();

                // Payment status is only fetched when the app service is reachable.
                _paymentInfo = await _billingService.GetPaymentStatusInfo();
                if (_paymentInfo != null)
                {
                    // _paymentInfo is already set, so the setter decides popup visibility from the
                    // fresh info before the settings below are updated.
                    CountTrialDays = _paymentInfo.Duration;
                    _settings.CountTrialDays = _paymentInfo.Duration;
                    // Trial end is recomputed from the current time on each online start; e.g. a
                    // duration of 7 gives now plus seven days.
                    _settings.EndTrialPeriod = DateTime.Now.AddDays(_paymentInfo.Duration);
                    _settings.IsTrial = _paymentInfo.IsTrial;
                }
            }
            else
            {
                // Offline path: after a short delay the stored count is applied, and with
                // _paymentInfo null the setter reads IsTrial from settings.
                await Task.Delay(500);
                CountTrialDays = _settings.CountTrialDays;
            }

            // Reached on both paths except the GDPR exit.
            MissingAchievements = await _achievementService.GetMissingAchievement();
            if (MissingAchievements != null && MissingAchievements.Count > 0)
            {
                OnMissingAchievementsLoaded?.Invoke();
            }
        }

        public override async void ViewAppearing()
        {
            base.ViewAppearing();
            // ConfigureAwait(false) lets the settings write below continue off the captured
            // context.
            await _pushNotificationClient.Register().ConfigureAwait(false);
            _settings.HideLastLogginedUserInEnrollmentScreen = false;
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            if (_pushNavigationToken != null)
            {
                // Removes the push-navigation handler stored in the static field.
                _messenger.Unsubscribe<ProcessPushNavigationMessage>(_pushNavigationToken);
            }
        }

        private bool _isVP;

        public bool IsVP
        {
            get => _isVP;
            set => SetProperty(ref _isVP, value);
        }

        #region SOW 12

        /// <summary>
        /// Any one of the three exact role names makes the user count as VP.
        /// </summary>
        public bool IsUserRole_VP_Director_Co_Pilot()
        {
            return (_userContext.Roles.Contains("VPofInnovations")
                    || _userContext.Roles.Contains("InnovationsDirector")
                    || _userContext.Roles.Contains("CoPilot"));
        }

        #endregion
    
        bool _isFirstLoading;
        public bool IsFirstLoading
        {
            get => _isFirstLoading;
            set => SetProperty(ref _isFirstLoading, value);
        }

        public bool HasAccesToDeliver => _userContext.HasAccesToDeliver;

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            _memento.IsDialogVisible = false;

            // Stored with DateTime.ToString(), so the text follows the current culture's date
            // format.
            _settings.LastOpenAppTime = DateTime.Now.ToString();
        }

        /// <summary>
        /// Casts the address to its concrete class by type and fills only the ids that type
        /// carries; the rest stay null, and any other type throws InvalidCastException.
        /// </summary>
        private static void GetIds(PushNavigationAddressBase address, out string ideaId, out string suggestionId, out string challengeId)
        {
            challengeId = null;
            ideaId = null;
            suggestionId = null;

            switch (address.NavigationAddressType)
            {
                case NavigationAddressType.NavigateToChallenge:
                case NavigationAddressType.NavigateToAboutChallengePage:
                {
                    challengeId = ((NavigateToChallengeAddress)address).ChallengeId;
                    break;
                }
                case NavigationAddressType.NavigateToIdea:
                case NavigationAddressType.NavigateToIdeaComment:
                case NavigationAddressType.NavigateToIdeaCommentReply:
                {
                    var navigateToIdeaAddress = (NavigateToIdeaAddress) address;
                    challengeId = navigateToIdeaAddress.ChallengeId;
                    ideaId = navigateToIdeaAddress.IdeaId;
                    break;
                }
                case NavigationAddressType.NavigateToSuggestion:
                case NavigationAddressType.NavigateToSuggestionComment:
                case NavigationAddressType.NavigateToSuggestionCommentReply:
                {
                    var navigateToSuggestionAddress = (NavigateToSuggestionAddress)address;
                    challengeId = navigateToSuggestionAddress.ChallengeId;
                    suggestionId = navigateToSuggestionAddress.SuggestionId;
                    break;
                }
                default:
                {
                    throw new InvalidCastException($"unknow parameter type, parameter name address with a type {address.GetType().FullName}");
                }
            }
        }

        /// <summary>
        /// Forwards a wake-up to listeners with the user's current Deliver access.
        /// </summary>
        void OpenFromBackround()
        {
            OnOpenFromBackground?.Invoke( _userContext.HasAccesToDeliver);
        }
    }
}
