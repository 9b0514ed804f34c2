/*
 * Runs a dashboard screen that shows a greeting, challenge analytics counts, a top-three
 * leaderboard, and user-activity and project statistics gathered from injected services. It also
 * offers commands that start a draft idea by camera, microphone or text, open the tutorial, filter
 * challenges and pick a custom date range. Initialize sets the greeting and, for users with the
 * "VPofInnovations" role, seeds CurrentShareFilterBy. Start then calls LoadData, which runs
 * LoadDashboardAnalytics. Once analytics exist, the CurrentShareFilterBy setter chooses between
 * the full and related analytics and copies their counters into bindable properties. While the
 * view is visible, a wake-up subscription can trigger RefreshCommand.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Achievements;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard
{
    public class VPDashboardViewModel : BaseViewModel
    {
        #region Constants (private and internal)

        // could be any string, but should be unique to this page only.
        private const string DataId = "#challenges#";

        #endregion

        #region Private  and internal fields, properties

        private readonly IUserProfileService _userProfileService;
        private readonly IUserContext _userContext;
        private readonly IChallengeService _challengeService;
        private readonly IDialogService _dialogService;
        private readonly IAppVersionService _appVersionService;
        private readonly ITopContributorService _topContributorService;
        private readonly IRefreshDataService _refreshDataService;
        private readonly IConnectivityService _connectivityService;
        private readonly IMvxNavigationService _navigationService;
        private IFilterAndSortContext _filterAndSortContext;
        private readonly IDevice _device;
        private readonly ISettings _settings;
        private readonly IProjectStatisticsService _projectStatisticsService;
        private readonly IUserActivityService _userActivityService;
        private readonly IImageFileService _imageFileService;
        private readonly IPageViewsRecorder _pageViewsRecorder;
        private readonly IAchievementService _achievementService;
        /// <summary>
        /// Set true by the constructor and cleared only in the offline branch of LoadData;
        /// RefreshCommand reads it together with IsInitialSyncFailed to decide whether to load a
        /// second time.
        /// </summary>
        private bool _isFirstAppearing;

        /// <summary>
        /// The draft that SetFileParams attaches captured media to; it must be assigned before
        /// SetFileParams runs, because that method dereferences it.
        /// </summary>
        private DraftIdeaListItemModel _newIdeaItem;
        public DraftIdeaListItemModel NewDraftIdea
        {
            get => _newIdeaItem;
            set => SetProperty(ref _newIdeaItem, value);
        }

        public Action OnViewTutorialVideo;

        /// <summary>
        /// Every read of this expression-bodied property builds a new MvxCommand, and the same
        /// holds for the other command properties. The camera screen receives a seven-item tuple:
        /// an empty id, null collections and details, a fresh item with Draft status, and
        /// ChallengePhases.None, which means it is not tied to any challenge.
        /// </summary>
        public ICommand ShowCameraCommand =>
            new MvxCommand<GenericChallengeItem>(async baseChallengeItem =>
            {
                var idea = new IdeaExtendedDetails()
                {
                    Status = IdeaStatuses.Draft
                };
                await _navigationService.Navigate<CameraViewModel, Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ObservableCollection<DraftIdeaCellViewModel>, ChallengeDetailsViewModel, GenericChallengeItem, ChallengePhases, List<AttachmentCellViewModel>>>(
                    new Tuple<Guid,
                        ObservableCollection<ChallengeItemCellViewModel>,
                        ObservableCollection<DraftIdeaCellViewModel>,
                        ChallengeDetailsViewModel,
                        GenericChallengeItem,
                        ChallengePhases,
                        List<AttachmentCellViewModel>>(Guid.Empty, null, null, null, new DraftIdeaListItemModel { Status = IdeaStatuses.Draft }, ChallengePhases.None, null));
            });

        /// <summary>
        /// A null parameter opens the add-idea screen with a fresh Draft item. The second tuple
        /// slot is null, so the target screen gets no list of draft cells to update.
        /// </summary>
        public ICommand ShowAddIdeaViewCommand =>
            new MvxCommand<DraftIdeaListItemModel>(
                async (draftIdea) => 
                {
                    var idea = draftIdea ?? new DraftIdeaListItemModel { Status = IdeaStatuses.Draft };
                    await _navigationService.Navigate<AddDraftIdeaViewModel, Tuple<DraftIdeaListItemModel, ExtendedObservableCollection<DraftIdeaCellViewModel>>>
                    (new Tuple<DraftIdeaListItemModel, ExtendedObservableCollection<DraftIdeaCellViewModel>>
                    (idea, null));
                });

        /// <summary>
        /// Same pattern as the camera command, but for the microphone screen and with
        /// ChallengePhases.Ideate. A non-null parameter is passed through as the idea; otherwise a
        /// new Draft item is used.
        /// </summary>
        public ICommand ShowVoiceRecorderCommand =>
            new MvxCommand<DraftIdeaListItemModel>(async baseChallengeItem =>
            {
                var ideaId = Guid.Empty;
                var idea = baseChallengeItem ?? new DraftIdeaListItemModel { Status = IdeaStatuses.Draft };
                await _navigationService.Navigate<MicrophoneViewModel, Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, GenericChallengeItem, ChallengePhases, List<AttachmentCellViewModel>>>(
                    new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, GenericChallengeItem, ChallengePhases, List<AttachmentCellViewModel>>
                        (ideaId, null, null, idea, ChallengePhases.Ideate, null));
            });

        /// <summary>
        /// Delegates to the image file service, which builds the path from the idea id and media
        /// type.
        /// </summary>
        public string GetAttachmetPath(string ideaId, MediaTypes type) => _imageFileService.GetAttachmentFilePath(ideaId, type);

        /// <summary>
        /// Because this is async void, callers cannot await it, and an exception thrown during
        /// navigation is not seen by the caller. The media parameters are stored on NewDraftIdea
        /// first, so the add-idea screen receives the draft with its file already attached, along
        /// with an empty cell collection.
        /// </summary>
        public async void SetFileParams(FileParams fData)
        {
            NewDraftIdea.MediaFileParams = fData;
            await _navigationService.Navigate<AddDraftIdeaViewModel,
                Tuple <DraftIdeaListItemModel, ExtendedObservableCollection<DraftIdeaCellViewModel>>>
                (new Tuple<DraftIdeaListItemModel, ExtendedObservableCollection<DraftIdeaCellViewModel>>
                (NewDraftIdea, new ExtendedObservableCollection<DraftIdeaCellViewModel>()));
        }

        /// <summary>
        /// Checks connectivity first: when offline it shows the no-connection dialog and returns.
        /// Android navigates to a view model, while other platforms call the OnViewTutorialVideo
        /// delegate that the view supplies. If that delegate is null, nothing happens.
        /// </summary>
        public ICommand ViewTutorialVideo =>
            new MvxCommand(() =>
            {
                if (!_connectivityService.IsConnectedToInternet)
                {
                    _dialogService.ShowNoConnection();
                    return;
                }

                if (_device.OS == OS.Android)
                {
                    _navigationService.Navigate<EducationalVideoViewModel>();
                }
                else
                {
                    OnViewTutorialVideo?.Invoke();
                }
            });

        private UserMessage _message;
        public UserMessage HelloMessage
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        private bool _isInitialLoading;
        public bool IsInitialLoading
        {
            get => _isInitialLoading;
            set => SetProperty(ref _isInitialLoading, value);
        }

        private bool _isInitialSyncFailed;
        public bool IsInitialSyncFailed
        {
            get => _isInitialSyncFailed;
            set => SetProperty(ref _isInitialSyncFailed, value);
        }

        private string _titleTutorial;
        public string TitleTutorial
        {
            get => _titleTutorial;
            set => SetProperty(ref _titleTutorial, value);
        }

        private bool _isConnectedToInternet;
        public bool IsConnectedToInternet
        {
            get => _isConnectedToInternet;
            set => SetProperty(ref _isConnectedToInternet, value);
        }


        private bool _needShowTutorialVideo;
        public bool NeedShowTutorialVideo
        {
            get => _needShowTutorialVideo;
            set => SetProperty(ref _needShowTutorialVideo, value);
        }

        public ContributorDetails _goldContributor;
        public ContributorDetails GoldContributor
        {
            get => _goldContributor;
            set => SetProperty(ref _goldContributor, value);
        }

        public ContributorDetails _silverContributor;

        public ContributorDetails SilverContributor
        {
            get => _silverContributor;
            set => SetProperty(ref _silverContributor, value);
        }

        public ContributorDetails _bronzeContributor;

        public ContributorDetails BronzeContributor
        {
            get => _bronzeContributor;
            set => SetProperty(ref _bronzeContributor, value);
        }

        /// <summary>
        /// A plain auto-property with no change notification, so GetTopContributors raises
        /// PropertyChanged for it by hand after replacing the collection.
        /// </summary>
        public ExtendedObservableCollection<ContributorDetails> TopContributors { get; set; }

        private int _countOfchallengeWithoutUserIdeas;
        public int CountOfchallengeWithoutUserIdeas
        {
            get => _countOfchallengeWithoutUserIdeas;
            set => SetProperty(ref _countOfchallengeWithoutUserIdeas, value);
        }

        private int _countOfchallengeWithoutUserSuggestion;

        public int CountOfchallengeWithoutUserSuggestion
        {
            get => _countOfchallengeWithoutUserSuggestion;
            set => SetProperty(ref _countOfchallengeWithoutUserSuggestion, value);
        }

        private int _countOfchallengeWithoutUserVote;

        public int CountOfchallengeWithoutUserVote
        {
            get => _countOfchallengeWithoutUserVote;
            set => SetProperty(ref _countOfchallengeWithoutUserVote, value);
        }

        private int _onHoldChallengesCount;
        public int OnHoldChallengesCount
        {
            get => _onHoldChallengesCount;
            set => SetProperty(ref _onHoldChallengesCount, value);
        }

        private int _countOfUrgentChallenges;
        public int CountOfUrgentChallenges
        {
            get => _countOfUrgentChallenges;
            set => SetProperty(ref _countOfUrgentChallenges, value);
        }


        private int _countChallengesAvailableToJoin;
        public int CountChallengesAvailableToJoin
        {
            get => _countChallengesAvailableToJoin;
            set => SetProperty(ref _countChallengesAvailableToJoin, value);
        }

        private ChallengeAnalyticsCounts _analyticsInformation;
        public ChallengeAnalyticsCounts AnalyticsInformation
        {
            get => _analyticsInformation;
            set => SetProperty(ref _analyticsInformation, value);
        }


        private ChallengeAnalyticsCounts _allAnalyticsInformation;
        public ChallengeAnalyticsCounts AllAnalyticsInformation
        {
            get => _allAnalyticsInformation;
            set => SetProperty(ref _allAnalyticsInformation, value);
        }


        private ChallengeAnalyticsCounts _relatedAnalyticsInformation;
        public ChallengeAnalyticsCounts RelatedAnalyticsInformation
        {
            get => _relatedAnalyticsInformation;
            set => SetProperty(ref _relatedAnalyticsInformation, value);
        }


        public VPChallengeAnalyticsCount VPChallengeAnalyticsCount { get; set; }

        private OverallUserActivityStatistics _usersActivityInfo;
        public OverallUserActivityStatistics UsersActivityInfo
        {
            get => _usersActivityInfo;
            set => SetProperty(ref _usersActivityInfo, value);
        }


        private List<CombinedStatistic> _globalAnalyticsInformation;
        public List<CombinedStatistic> GlobalAnalyticsInformation
        {
            get => _globalAnalyticsInformation;
            set => SetProperty(ref _globalAnalyticsInformation, value);
        }


        private bool _hidden;
        public bool IsHidden
        {
            get => _hidden;
            set => SetProperty(ref _hidden, value);
        }

        /// <summary>
        /// Loads once. If the initial sync is still marked failed and _isFirstAppearing is still
        /// true, it loads a second time before signalling completion. Otherwise it clears the
        /// failure flag. Both paths raise OnPullToRefreshCompleted so the view can stop its
        /// spinner.
        /// </summary>
        public ICommand RefreshCommand =>
            new MvxCommand(async () =>
            {
                await LoadData(_userContext, _connectivityService);

                if (IsInitialSyncFailed && _isFirstAppearing)
                {
                    await LoadData(_userContext, _connectivityService);
                    OnPullToRefreshCompleted?.Invoke();
                } else
                {
                    IsInitialSyncFailed = false;
                    OnPullToRefreshCompleted?.Invoke();
                }
            });

        private bool _isLoadingInfoIndicatorHidden;
        public bool IsLoadingInfoIndicatorHidden
        {
            get => _isLoadingInfoIndicatorHidden;
            set => SetProperty(ref _isLoadingInfoIndicatorHidden, value);
        }

        /// <summary>
        /// Raised by RefreshCommand on both of its branches after loading finishes.
        /// </summary>
        public event Action OnPullToRefreshCompleted;

        public event Action<FilterModel, List<ChallengeRelatedFilter>> OnFilterChallenges;
        public event Action OnOpenChallenges;
        public event Action OnFinishInitialLoading;
        public event Action<List<ChallengeRelatedFilter>> OnChangeAnalyticFilter;
        public event Action OnCustomPeriodStatisticLoaded;
        public event Action OnPurgeLocalCache;

        #endregion

        /// <summary>
        /// Stores the injected services and marks the first appearance. VPChallengeAnalyticsCount
        /// starts as an empty instance rather than null.
        /// </summary>
        public VPDashboardViewModel(
            IUserProfileService userProfileService,
            IUserContext userContext,
            IChallengeService challengeService,
            IConnectivityService connectivityService,
            IDialogService dialogService,
            IAppVersionService appVersionService,
            ITopContributorService topContributorService,
            IRefreshDataService refreshDataService,
            IFilterAndSortContext filterAndSortContext,
            IDevice device,
            IMvxNavigationService navigationService,
            ISettings settings,
            IProjectStatisticsService projectStatisticsService,
            IUserActivityService userActivityService,
            IImageFileService imageFileService,
            IPageViewsRecorder pageViewsRecorder,
            IAchievementService achievementService) : base(navigationService)

        {
            _userContext = userContext;
            _userProfileService = userProfileService;
            _challengeService = challengeService;
            _connectivityService = connectivityService;
            _dialogService = dialogService;
            _topContributorService = topContributorService;
            _appVersionService = appVersionService;
            _refreshDataService = refreshDataService;
            _filterAndSortContext = filterAndSortContext;
            _navigationService = navigationService;
            _device = device;
            _settings = settings;
            _projectStatisticsService = projectStatisticsService;
            _userActivityService = userActivityService;
            _imageFileService = imageFileService;
            _pageViewsRecorder = pageViewsRecorder;
            _achievementService = achievementService;
            _isFirstAppearing = true;

            VPChallengeAnalyticsCount = new VPChallengeAnalyticsCount();
        }

        /// <summary>
        /// async void lifecycle override: base.Start runs first, then the dashboard load begins
        /// without the framework waiting for it.
        /// </summary>
        public override async void Start()
        {
            base.Start();
            await LoadData(_userContext, _connectivityService);
        }

        /// <summary>
        /// The greeting is fetched before base.Initialize. For the VP role the share filter is
        /// created if missing and then filled with Creator, Contributor and Responsible.
        /// </summary>
        public override async Task Initialize()
        {
            await ChangeHelloMessage();

            if (IsUserInVPRole)
            {
                if (CurrentShareFilterBy == null)
                {
                    CurrentShareFilterBy = new List<ChallengeRelatedFilter>();
                }

                // The Add calls change the list in place, so the CurrentShareFilterBy setter does
                // not run for them. ViewAppearing raises PropertyChanged for the list later so
                // bindings see the contents.
                CurrentShareFilterBy.Add(ChallengeRelatedFilter.Creator);
                CurrentShareFilterBy.Add(ChallengeRelatedFilter.Contributor);
                CurrentShareFilterBy.Add(ChallengeRelatedFilter.Responsible);
            }
            

            await base.Initialize();
        }

        /// <summary>
        /// A single load pass: greeting, then analytics, contributors and global statistics. It
        /// runs both when the app service is reachable and when it is not. The offline path also
        /// clears _isFirstAppearing and updates the sync-failure state through CheckInitialSync.
        /// </summary>
        private async Task LoadData(IUserContext userContext, IConnectivityService connectivityService)
        {
            // The reachability call is awaited first, and only if it returns true is the
            // synchronous internet flag consulted. Both must be true for the online path.
            var isConnectedToInternet = await connectivityService.IsAppServiceReachable()
                                        && connectivityService.IsConnectedToInternet;

            var isPushNavigation = IsNavigationFromPushNotificationExecuting();
            if (isConnectedToInternet)
            {
                await ChangeHelloMessage();

                await LoadDashboardAnalytics();

                // On the first appearance the greeting is fetched a second time after analytics
                // load.
                if (_isFirstAppearing == true)
                {
                    await ChangeHelloMessage();
                }
            }
            else if (!isConnectedToInternet)
            {
                // Offline, the same loaders still run, so whatever the services return without a
                // connection is shown. The first-appearance flag is then cleared, so a later
                // RefreshCommand does not perform its second retry load.
                await ChangeHelloMessage();
                await LoadDashboardAnalytics();

                _isFirstAppearing = false;
                CheckInitialSync();
            }
            else
            {
                CheckInitialSync();
            }
        }

        /// <summary>
        /// During the initial load, an offline pass marks the sync as failed. Otherwise only a
        /// change notification is raised, so bound views re-read the current IsInitialSyncFailed
        /// value without it being changed.
        /// </summary>
        private void CheckInitialSync()
        {
            if (IsInitialLoading)
            {
                IsInitialSyncFailed = true;
            }
            else
            {
                RaisePropertyChanged(() => IsInitialSyncFailed);
            }
        }

        /// <summary>
        /// Fetches the related analytics, then the full set for VP users, and picks
        /// AnalyticsInformation from them. The six counters are then copied into separate bindable
        /// properties, so views bind to plain integers.
        /// </summary>
        public async Task LoadChallengeAnalyticsInformation()
        {
            var relatedInfo = await _challengeService.GetAnalyticsInformation();
            RelatedAnalyticsInformation = relatedInfo;

            if (IsUserInVPRole)
            {
                // The true argument requests the complete analytics; the parameterless call above
                // returns the related set.
                var fullInfo = await _challengeService.GetAnalyticsInformation(true);
                AllAnalyticsInformation = fullInfo;
                
                // Here any share filter that contains All selects the full set. For example, [All,
                // Creator] picks AllAnalyticsInformation in this method, whereas the
                // CurrentShareFilterBy setter picks the full set only for exactly [All]. This line
                // also requires CurrentShareFilterBy to be non-null.
                AnalyticsInformation = CurrentShareFilterBy.Contains(ChallengeRelatedFilter.All) ? AllAnalyticsInformation : RelatedAnalyticsInformation;
            }
            else
            {
                AnalyticsInformation = RelatedAnalyticsInformation;
            }

            // A count of zero or below hides the analytics section. The loading indicator is then
            // shown again by setting its hidden flag to false.
            IsHidden = AnalyticsInformation.ActiveChallengeCount <= 0;
            IsLoadingInfoIndicatorHidden = false;
            CountOfchallengeWithoutUserIdeas = AnalyticsInformation.CountOfchallengeWithoutUserIdeas;
            CountOfchallengeWithoutUserSuggestion = AnalyticsInformation.CountOfchallengeWithoutUserSuggestion;
            CountOfchallengeWithoutUserVote = AnalyticsInformation.CountOfchallengeWithoutUserVote;
            OnHoldChallengesCount = AnalyticsInformation.OnHoldChallengesCount;
            CountOfUrgentChallenges = AnalyticsInformation.UrgentChallengesCount;
            CountChallengesAvailableToJoin = AnalyticsInformation.CountOpenToJoinChallenge;
        }

        /// <summary>
        /// When the profile lookup returns null, the previous HelloMessage is kept unchanged.
        /// </summary>
        public async Task ChangeHelloMessage()
        {
            var user = await _userProfileService.GetUserInfoAsync(_userContext.UID);
            if (user != null)
            {
                HelloMessage = UserMessage.GetUserMessage(user.FirstName);
            }
        }

        /// <summary>
        /// Refreshes the tutorial prompt from settings, resets the challenge search key, and sets
        /// the sync-failure flag from a fresh reachability check. The CurrentShareFilterBy
        /// notification makes bindings pick up list contents that were changed in place by Add.
        /// </summary>
        public override async void ViewAppearing()
        {
            NeedShowTutorialVideo = !_settings.IsAlreadyViewTutorial;

            // The title is empty once the tutorial has been viewed, so the prompt shows nothing.
            TitleTutorial = NeedShowTutorialVideo ? "Check out our tutorial!" : string.Empty;

            _filterAndSortContext.SetChallengeSearchKeyDefaultValue();
            IsInitialSyncFailed = !await _connectivityService.IsAppServiceReachable();
            RaisePropertyChanged(() => CurrentShareFilterBy);

            base.ViewAppearing();
        }

        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            // Subscribed here and removed in ViewDisappeared. Keeping this pair balanced prevents
            // duplicate handlers, and duplicate refreshes, across repeated appearances.
            _refreshDataService.OnSystemWakeUp += SystemWakesUpHandler;

            await _pageViewsRecorder.RecordPageView(null, null, PageType.Dashboard);
        }

        /// <summary>
        /// Unsubscribing stops wake-up refreshes while the dashboard is not visible.
        /// </summary>
        public override void ViewDisappeared()
        {
            base.ViewDisappeared();

            _refreshDataService.OnSystemWakeUp -= SystemWakesUpHandler;
        }

        /// <summary>
        /// Refreshes only on a Wi-Fi connection and only when the refresh service reports that data
        /// stored under DataId is due for a reload from the server.
        /// </summary>
        private void SystemWakesUpHandler()
        {
            if (_connectivityService.IsConnectedAndWiFi
                && _refreshDataService.ShouldRefreshDataFromServer(DataId))
            {
                // Executes a newly built RefreshCommand instance with a default parameter.
                RefreshCommand?.Execute(default);
            }
        }

        /// <summary>
        /// The indicator's hidden state is first derived from the previous AnalyticsInformation, so
        /// that property must already be non-null. The three loaders then run in sequence: counts,
        /// leaderboard, global statistics.
        /// </summary>
        private async Task LoadDashboardAnalytics()
        {
            IsLoadingInfoIndicatorHidden = AnalyticsInformation.ActiveChallengeCount == 0;
            await LoadChallengeAnalyticsInformation();
            await GetTopContributors();
            await GetGlobalAnalytic();
        }

        /// <summary>
        /// User activity always covers the last seven days. The predefined-period statistics are
        /// materialised into a list so that an entry can be appended to it.
        /// </summary>
        private async Task GetGlobalAnalytic()
        {
            UsersActivityInfo = await _userActivityService.GetOverallUserActivity(StatisticsPeriod.Last7Days);
            var globalAnalytic = (await _projectStatisticsService.GetProjectStatisticsForPredefinedPeriods()).ToList();
            // An existing custom-range entry, marked by IsCustomPeriod, is carried over into the
            // new list. A reload therefore keeps the range the user picked in the calendar.
            var customPeriod = GlobalAnalyticsInformation?.FirstOrDefault(x => x.IsCustomPeriod);
            if (customPeriod != null)
            {
                globalAnalytic.Add(customPeriod);
            }
            GlobalAnalyticsInformation = globalAnalytic;
        }

        /// <summary>
        /// Requests the first three leaderboard entries and rebuilds TopContributors from scratch.
        /// A null or empty response clears the collection and all three medal properties.
        /// </summary>
        public async Task GetTopContributors()
        {
            var paging = new PagingModel { Skip = 0, Take = 3 };
            var topContributors = await _achievementService.GetLeadersBoardList(paging);
            var countingTopContributors = 0;
            if (topContributors != null && topContributors.Items.Count > 0)
            {
                TopContributors = new ExtendedObservableCollection<ContributorDetails>();
                // Keeps entries whose OrderNumber is below 4 and sorts them ascending. For
                // example, order numbers [2, 1, 5] become [1, 2], giving Gold and Silver with
                // Bronze left null.
                var topContributorList = topContributors.Items.Where(x => x.OrderNumber < 4).OrderBy(x => x.OrderNumber).ToList();
                if (topContributorList.Count > 3)
                {
                    countingTopContributors = 3;
                }
                else
                {
                    countingTopContributors = topContributorList.Count;
                }
                // At most three entries are copied. PlaceInTopContributorTable is the position in
                // the sorted list, not OrderNumber, so two entries that share OrderNumber 1 get
                // places 1 and 2.
                for (var i = 0; i < countingTopContributors; i++)
                {
                    var item = new ContributorDetails
                    {
                        FirstName = topContributorList[i].FirstName,
                        LastName = topContributorList[i].LastName,
                        UserId = topContributorList[i].UserId,
                        ProfileImageUrl = topContributorList[i].ProfileImageUrl,
                        PlaceInTopContributorTable = i + 1
                    };
                    TopContributors.Add(item);
                }

                // Each medal is taken by index only when that many entries exist, which leaves the
                // missing places null.
                GoldContributor = TopContributors.Count > 0 ? TopContributors[0] : null;
                SilverContributor = TopContributors.Count > 1 ? TopContributors[1] : null;
                BronzeContributor = TopContributors.Count > 2 ? TopContributors[2] : null;
            }
            else
            {
                TopContributors = null;
                GoldContributor = null;
                SilverContributor = null;
                BronzeContributor = null;
            }
            // Needed because TopContributors has no notifying setter; this also covers the case
            // where it was set to null.
            RaisePropertyChanged(() => TopContributors);
        }

        private void ConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            IsConnectedToInternet = e.IsConnectedToInternet;
        }

        /// <summary>
        /// Fetches statistics for the chosen range and stores them as the single custom-period
        /// entry in GlobalAnalyticsInformation, then tells the view through
        /// OnCustomPeriodStatisticLoaded.
        /// </summary>
        private async Task LoadCustomDateRangeData(DateRange dateRange)
        {
            var projectStatistics = await _projectStatisticsService.GetProjectStatisticsForCustomPeriod(dateRange);
            // The existing list is modified in place. Any entry whose Period is CustomPeriod is
            // removed before the new one is added, so at most one such entry comes from this
            // method.
            if (GlobalAnalyticsInformation != null)
            {
                projectStatistics.IsCustomPeriod = true;
                var customPeriod = GlobalAnalyticsInformation.FirstOrDefault(x => x.Period == StatisticsPeriod.CustomPeriod);
                if (customPeriod != null)
                {
                    GlobalAnalyticsInformation.Remove(customPeriod);
                }
                
                GlobalAnalyticsInformation.Add(projectStatistics);
            }
            else
            {
                projectStatistics.IsCustomPeriod = true;
                GlobalAnalyticsInformation = new List<CombinedStatistic>
                {
                    projectStatistics
                };
            }
            // The list reference is unchanged after the in-place edits, so this notification is
            // what makes bindings refresh.
            RaisePropertyChanged(() => GlobalAnalyticsInformation);
            OnCustomPeriodStatisticLoaded?.Invoke();
        }

        /// <summary>
        /// Passes the filter and a related-filter list to OnFilterChallenges, then raises
        /// OnOpenChallenges, in that order, so the list is filtered before it is shown.
        /// </summary>
        public ICommand FilterChallenges => new MvxCommand<FilterModel>(
        (filter) =>
        {
            var relatedFilter = filter.FilterRelated;

            // For VP users, a filter with no phase, the AllExceptClosed progress, and no
            // InternalChallenge entry is widened to the dashboard's current share filter. The
            // opened list then matches the scope of the counts on screen. This path requires
            // filter.FilterRelated to be non-null.
            if (IsUserInVPRole
                && filter.FilterPhase == ChallengePhases.None
                && filter.FilterProgress == ChallengeProgressFilter.AllExceptClosed
                && !filter.FilterRelated.Contains(ChallengeRelatedFilter.InternalChallenge))
            {
                relatedFilter = CurrentShareFilterBy;
            }

            OnFilterChallenges?.Invoke(filter, relatedFilter);
            OnOpenChallenges?.Invoke();
        });

        /// <summary>
        /// Always sends both Internal and External as the related filter, regardless of
        /// filter.FilterRelated.
        /// </summary>
        public ICommand InternalExternalFilterChallenges => new MvxCommand<FilterModel>(
           (filter) =>
           {
               var relatedFilter = new List<ChallengeRelatedFilter>() { ChallengeRelatedFilter.InternalChallenge, ChallengeRelatedFilter.ExternalChallenge };
               OnFilterChallenges?.Invoke(filter, relatedFilter);
               OnOpenChallenges?.Invoke();
           });

        /// <summary>
        /// Re-evaluated on every read by an exact, case-sensitive match against the role names in
        /// the user context.
        /// </summary>
        public bool IsUserInVPRole => _userContext.Roles.Any(x => x == "VPofInnovations");

        /// <summary>
        /// Checks reachability before opening the calendar and again after it returns, because the
        /// connection may change while the user picks dates. The two failures show different alert
        /// texts.
        /// </summary>
        public ICommand OpenCalendarCommand => new MvxCommand(
        async () =>
        {
            if (await _connectivityService.IsAppServiceReachable())
            {
                // The calendar is opened with true and returns the chosen DateRange. A null result
                // means no range was chosen, and nothing further happens.
                var result = await _navigationService.Navigate<CalendarViewModel, bool, DateRange>(true);
                if (result != null)
                {
                    if (await _connectivityService.IsAppServiceReachable())
                    {
                        await LoadCustomDateRangeData(result);
                    }
                    else
                    {
                        await _dialogService.ShowAlertAsync("No Internet Connection", "There was a problem while loading your data. Please check your Internet connection and try again.");
                    }
                }
            }
            else
            {
                await _dialogService.ShowAlertAsync("No Internet Connection", "Please check your Internet connection and try again.");
            }
        });

        public ICommand YourDashboardCommand => new MvxCommand(
        () =>
        {

        });

        public ICommand OverallDashboardCommand => new MvxCommand(
        () =>
        {

        });

        /// <summary>
        /// Short-circuits: when isLastVersion is true it returns false without showing a dialog.
        /// Otherwise it returns the user's answer to the confirm dialog.
        /// </summary>
        public async Task<bool> ShowUpdateAppConfirmDialog(bool isLastVersion)
        {
            return !isLastVersion && await _dialogService.ConfirmAsync(
                    "There is a new version of Innovation Platform application. Please upgrade your app to have a better experience.",
                    "New version is available",
                    "Update",
                    "Cancel");
        }

        /// <summary>
        /// True when the registered PushNavigationAddressBase is anything other than exactly
        /// EmptyAddress. The exact type comparison means a subclass of EmptyAddress also counts as
        /// true.
        /// </summary>
        private static bool IsNavigationFromPushNotificationExecuting()
        {
            return Mvx.IoCProvider.Resolve<PushNavigationAddressBase>().GetType() != typeof(EmptyAddress);
        }

        public ICommand NavigateToUserActivityCommand => new MvxCommand(async () => await _navigationService.Navigate<UserActivityViewModel>());

        /// <summary>
        /// Applies a new share filter unless it is the same list reference or a reload is already
        /// flagged. A different list with identical contents still counts as a change.
        /// </summary>
        public ICommand SetAnalyticFilter => new MvxCommand<List<ChallengeRelatedFilter>>(
        (filterBy) =>
        {
            // While IsReloadingAnalytics is true, new filter requests are ignored. The setter
            // below runs synchronously between the flag being raised and cleared.
            if (CurrentShareFilterBy != filterBy && !IsReloadingAnalytics)
            {
                IsReloadingAnalytics = true;
                CurrentShareFilterBy = filterBy;
                IsReloadingAnalytics = false;
            }
        });

        private List<ChallengeRelatedFilter> _currentShareFilterBy;

        public bool IsReloadingAnalytics { get => _isReloadingAnanlytics; set => SetProperty(ref _isReloadingAnanlytics, value); }
        private bool _isReloadingAnanlytics;
        /// <summary>
        /// Assigning a list recomputes AnalyticsInformation and its six counters and raises
        /// OnChangeAnalyticFilter with the new list. Adding to the existing list in place triggers
        /// none of this.
        /// </summary>
        public List<ChallengeRelatedFilter> CurrentShareFilterBy
        {
            get => _currentShareFilterBy;
            set
            {
                SetProperty(ref _currentShareFilterBy, value);

                // Only a list that is exactly [All] selects the full analytics, and every other
                // list selects the related set. This line requires both the list and the selected
                // analytics object to be non-null, because ActiveChallengeCount is read from it
                // below.
                AnalyticsInformation = CurrentShareFilterBy.Contains(ChallengeRelatedFilter.All) && CurrentShareFilterBy.Count == 1
                    ? AllAnalyticsInformation : RelatedAnalyticsInformation;

                // Listeners get the new filter before the counters below are updated, so a handler
                // that reads those properties during this call sees the previous values.
                OnChangeAnalyticFilter?.Invoke(value);

                IsHidden = AnalyticsInformation.ActiveChallengeCount <= 0;
                CountOfchallengeWithoutUserIdeas = AnalyticsInformation.CountOfchallengeWithoutUserIdeas;
                CountOfchallengeWithoutUserSuggestion = AnalyticsInformation.CountOfchallengeWithoutUserSuggestion;
                CountOfchallengeWithoutUserVote = AnalyticsInformation.CountOfchallengeWithoutUserVote;
                OnHoldChallengesCount = AnalyticsInformation.OnHoldChallengesCount;
                CountOfUrgentChallenges = AnalyticsInformation.UrgentChallengesCount;
                CountChallengesAvailableToJoin = AnalyticsInformation.CountOpenToJoinChallenge;
            }
        }
    }
}
