/*
 * Backs the dashboard screen: it loads challenge analytics counts, a greeting built from the
 * user's first name and up to three leaderboard entries, and it exposes commands that open the
 * camera, microphone, draft-idea and tutorial screens or ask the view to show filtered challenge
 * lists. Start runs LoadData, which checks reachability, loads the summary and, on the first
 * online pass, wires the initial-sync and connectivity handlers through InitionalLoading. The
 * sync-completed handler stamps refresh times for two keys, reloads analytics and contributors,
 * and clears the persisted first-loading flag. ViewAppeared and ViewDisappeared add and remove a
 * wake-up handler that runs RefreshCommand on Wi-Fi when the refresh service reports stale
 * challenge data. Actions that the view must carry out itself are raised through the
 * OnFilterChallenges, OnOpenChallenges, OnViewTutorialVideo and OnPullToRefreshCompleted
 * delegates.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using System.Collections.Generic;
using System.Linq;
using Logger = SyraRix.ThinkIterateDeliver.Mobile.Core.Logger;
using MvvmCross;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Achievements;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels
{
    public class DashboardViewModel : BaseViewModel
    {
        #region constants

        /// <summary>
        /// Key under which the refresh service stamps and checks the last refresh time of challenge
        /// data; the per-user key is kept separately in _currentUserDataId.
        /// </summary>
        private const string DataId = "#challenges#";
        #endregion constants
        #region private Fiels

        /// <summary>
        /// Per-user refresh key, assigned in InitionalLoading just after the sync-completed handler
        /// that reads it is subscribed; it stays null before that.
        /// </summary>
        private string _currentUserDataId;
        private readonly IUserProfileService _userProfileService;
        private readonly IUserContext _userContext;
        private readonly IChallengeService _challengeService;
        private readonly IDataSyncService _dataSyncService;
        private readonly ISecureStorageService _secureStorage;
        private readonly InitialSyncState _initialSyncState;
        private readonly IDialogService _dialogService;
        private readonly IAppVersionService _appVersionService;
        private readonly ITopContributorService _topContributorService;
        private readonly IRefreshDataService _refreshDataService;
        private readonly IConnectivityService _connectivityService;
        private readonly IMvxNavigationService _navigationService;
        private readonly IImageFileService _imageFileService;

        /// <summary>
        /// Reset to its default values on the first online load, and its challenge search key is
        /// reset on every ViewAppearing.
        /// </summary>
        private IFilterAndSortContext _filterAndSortContext;
        private readonly IDevice _device;
        private readonly ISettings _settings;
        private readonly IPageViewsRecorder _pageViewsRecorder;
        #endregion private Fiels

        #region public Fiels

        /// <summary>
        /// Starts true and turns false once the first online LoadData has wired the handlers; it
        /// keeps InitionalLoading to one run and lets RefreshCommand retry the full load only
        /// before that point.
        /// </summary>
        private bool _isFirstAppearing;
        /// <summary>
        /// Invoked by ViewTutorialVideo on devices other than Android, so the platform view plays
        /// the video itself; on Android the command navigates instead.
        /// </summary>
        public Action OnViewTutorialVideo;
        private readonly IAchievementService _achievementService;
        #endregion public Fiels

        #region Properties

        bool _isInitialLoading;
        DraftIdeaListItemModel _newIdeaOrSuggestionItem;
        string _attachFileBase64;
        string _attachFilePath;
        long _attachFileSize;
        string _coverImagePath;
        /// <summary>
        /// Raised by FilterChallenges and InternalExternalFilterChallenges with the chosen filter
        /// and the related-filter list, always just before OnOpenChallenges.
        /// </summary>
        public event Action<FilterModel, List<ChallengeRelatedFilter>> OnFilterChallenges;
        public event Action OnOpenChallenges;
        /// <summary>
        /// Raised from the sync-completed handler once analytics and top contributors have been
        /// reloaded.
        /// </summary>
        public event Action OnFinishInitialLoading;

        /// <summary>
        /// Replaced by a new collection on each GetTopContributors run, or set to null when the
        /// leaderboard is empty; the setter raises no notification, so GetTopContributors raises it
        /// explicitly.
        /// </summary>
        public ExtendedObservableCollection<ContributorDetails> TopContributors { get; set; }

        public bool IsInitialLoading
        {
            get => _isInitialLoading;
            set => SetProperty(ref _isInitialLoading, value);
        }

        /// <summary>
        /// SetFileParams writes media parameters into this draft, so it must be assigned before
        /// that call.
        /// </summary>
        public DraftIdeaListItemModel NewDraftIdea
        {
            get => _newIdeaOrSuggestionItem;
            set => SetProperty(ref _newIdeaOrSuggestionItem, value);
        }

        public string AttachFileBase64
        {
            get => _attachFileBase64;
            set => SetProperty(ref _attachFileBase64, value);
        }

        public string AttachFilePath
        {
            get => _attachFilePath;
            set => SetProperty(ref _attachFilePath, value);
        }

        public long AttachFileSize
        {
            get => _attachFileSize;
            set => SetProperty(ref _attachFileSize, value);
        }

        public string CoverImagePath
        {
            get => _coverImagePath;
            set => SetProperty(ref _coverImagePath, value);
        }
        string _coverImageBase64;
        public string CoverImageBase64
        {
            get => _coverImageBase64;
            set => SetProperty(ref _coverImageBase64, value);
        }
        #endregion
        #region private Fiels

        private ChallengeAnalyticsCounts _analyticsInformation;
        private bool _hidden;
        private bool _isLoadingInfoIndicatorHidden;
        private bool _isFirstLoading;
        private UserMessage _message;

        private bool _isInitialSyncFailed;
        private bool _isTopContibutorViewHidden = true;
        private bool _isConnectedToInternet;
        private bool _needShowTutorialVideo;

        private int _countOfchallengeWithoutUserIdeas;
        private int _countOfchallengeWithoutUserSuggestion;
        private int _countOfchallengeWithoutUserVote;
        private int _countOfUrgentChallenges;
        private int _countChallengesAvailableToJoin;

        /// <summary>
        /// Backing fields of the three medal properties; assigning them directly skips the change
        /// notification that the properties raise.
        /// </summary>
        public ContributorDetails _goldContributor;
        public ContributorDetails _silverContributor;
        public ContributorDetails _bronzeContributor;
        #endregion private Fiels
        #region Constructors

        /// <summary>
        /// Stores the injected services, seeds IsFirstLoading from the flag persisted in secure
        /// storage and sets _isFirstAppearing so that the first online LoadData runs
        /// InitionalLoading.
        /// </summary>
        public DashboardViewModel(IUserProfileService userProfileService, IUserContext userContext,
            IChallengeService challengeService, IDataSyncService dataSyncService,
            ISecureStorageService secureStorage, InitialSyncState initialSyncState,
            IConnectivityService connectivityService, IDialogService dialogService,
            IAppVersionService appVersionService, ITopContributorService topContributorService,
            IRefreshDataService refreshDataService, IFilterAndSortContext filterAndSortContext,
            IDevice device, IMvxNavigationService navigationService, ISettings settings,
            IImageFileService imageFileService, IPageViewsRecorder pageViewsRecorder,
            IAchievementService achievementService) : base(navigationService)
        {
            _userContext = userContext;
            _userProfileService = userProfileService;
            _challengeService = challengeService;
            _dataSyncService = dataSyncService;
            _secureStorage = secureStorage;
            _initialSyncState = initialSyncState;
            _connectivityService = connectivityService;
            _dialogService = dialogService;
            _topContributorService = topContributorService;
            _appVersionService = appVersionService;
            _refreshDataService = refreshDataService;
            _filterAndSortContext = filterAndSortContext;
            _navigationService = navigationService;
            _imageFileService = imageFileService;
            _device = device;
            _settings = settings;
            _pageViewsRecorder = pageViewsRecorder;
            _achievementService = achievementService;
            IsFirstLoading = _secureStorage.IsFirstLoading;
            _isFirstAppearing = true;
        }

        /// <summary>
        /// Both parameters are only forwarded to InitionalLoading; the reachability check itself
        /// uses the fields. Online, the summary loads and, on the first appearance only, the
        /// failure flag is cleared and handlers are wired. Offline, the summary still loads, then
        /// CheckInitialSync sets or re-announces the failure state.
        /// </summary>
        private async Task LoadData(IUserContext userContext, IConnectivityService connectivityService)
        {
            // The app-service reachability check is awaited first, and the device counts as online
            // only when that check and the service's internet flag are both true; this local value
            // is not stored in the IsConnectedToInternet property, which only ConnectionChanged
            // updates.
            var IsConnectedToInternet = await _connectivityService.IsAppServiceReachable() && _connectivityService.IsConnectedToInternet;

            IsNavigationFromPushNotificationExecuting();

            if (IsConnectedToInternet)
            {
                await LoadSummaryInfo();

                if (_isFirstAppearing)
                {
                    IsInitialSyncFailed = false;
                    // InitionalLoading only subscribes handlers and resets state; the data reload
                    // happens later, when the sync state raises OnSyncCompleted.
                    InitionalLoading(userContext, connectivityService);
                    _isFirstAppearing = false;
                }
            }
            else if (!IsConnectedToInternet)
            {
                await LoadSummaryInfo();//for offline mode
                CheckInitialSync();
            }
            else
            {
                CheckInitialSync();
            }
        }

        /// <summary>
        /// While initial loading is still flagged, being offline means the initial sync failed, so
        /// the flag is set; otherwise the current value is re-announced unchanged so the bound view
        /// re-evaluates it.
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
        /// Subscribes completion, failure and connectivity handlers, resets filter and sort
        /// defaults, builds the per-user refresh key and clears IsInitialLoading. Any exception is
        /// logged and turned into a failed-sync state instead of being thrown. Handlers are added
        /// with += and never removed here, so each extra run would attach another copy of each; the
        /// _isFirstAppearing guard in LoadData limits it to one run.
        /// </summary>
        private void InitionalLoading(IUserContext userContext, IConnectivityService connectivityService)
        {
            try
            {
                // The async lambda becomes a plain Action, so the sync state does not await it and
                // this try block does not cover exceptions raised inside it.
                _initialSyncState.OnSyncCompleted += async () =>
                {
                    _refreshDataService.UpdateRefreshTime(DataId);
                    _refreshDataService.UpdateRefreshTime(_currentUserDataId);
                    await LoadChallengeAnalyticsInformation();
                    await GetTopContributors();
                    OnFinishInitialLoading?.Invoke();
                    // The persisted flag is cleared only after the first successful sync, so later
                    // launches start with IsFirstLoading false, and ShowSyncFailed no longer
                    // raises the failure state.
                    if (IsFirstLoading)
                    {
                        IsFirstLoading = false;
                        _secureStorage.IsFirstLoading = false;
                    }
                };
                _filterAndSortContext.SetDefaultValues();
                _initialSyncState.OnSyncFailed += ShowSyncFailed;
                connectivityService.ConnectionChangedEventHandler += ConnectionChanged;

                // For a UID of 42 the key becomes "#user#_42".
                _currentUserDataId = $"#user#_{userContext.UID}";
                IsInitialLoading = false;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                IsInitialSyncFailed = true;
            }
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Declared async void, so MvvmCross does not wait for LoadData and any exception it throws
        /// is not returned to the caller.
        /// </summary>
        public override async void Start()
        {
            base.Start();
            await LoadData(_userContext, _connectivityService);
        }

        /// <summary>
        /// On every appearance, the tutorial prompt is recomputed from settings, the challenge
        /// search key is reset, and IsInitialSyncFailed is set to the inverse of app-service
        /// reachability, so an unreachable service shows the failure state even after an earlier
        /// successful sync.
        /// </summary>
        public override async void ViewAppearing()
        {
            NeedShowTutorialVideo = !_settings.IsAlreadyViewTutorial;
            _filterAndSortContext.SetChallengeSearchKeyDefaultValue();
            var result = await _connectivityService.IsAppServiceReachable();
            IsInitialSyncFailed = !result;
            base.ViewAppearing();
        }

        /// <summary>
        /// Delegates to the image file service, which builds the path from the idea id and the
        /// media type.
        /// </summary>
        public string GetAttachmetPath(string ideaId, MediaTypes type)
        {
            return _imageFileService.GetAttachmentFilePath(ideaId, type);
        }

        #endregion Methods

        #region Commands

        /// <summary>
        /// Each read of the property builds a new command. The command argument is ignored: the
        /// camera screen gets an empty Guid, null collections, null details and list, a fresh draft
        /// with Draft status and a phase of 0.
        /// </summary>
        public ICommand ShowCameraCommand
        {
            get
            {
                return new MvxCommand<DraftIdeaListItemModel>(async baseChallengeItem =>
                {
                    await _navigationService.Navigate<CameraViewModel,
                    Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>,
                    ObservableCollection<DraftIdeaCellViewModel>,
                    ChallengeDetailsViewModel, GenericChallengeItem, ChallengePhases, List<AttachmentCellViewModel>>>(
                             new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>,
                                ObservableCollection<DraftIdeaCellViewModel>,
                                ChallengeDetailsViewModel,
                                GenericChallengeItem, ChallengePhases, List<AttachmentCellViewModel>>
                                (
                                Guid.Empty, null, null, null, new DraftIdeaListItemModel
                                {
                                    Status = IdeaStatuses.Draft
                                }, 0, null));
                });
            }
        }

        /// <summary>
        /// Uses the given draft, or a new one with Draft status when the argument is null, and
        /// passes null in the collection slot of the navigation tuple.
        /// </summary>
        public ICommand ShowAddIdeaInfoViewCommand
        {
            get
            {
                return new MvxCommand<DraftIdeaListItemModel>(async draftIdea =>
                {
                    var model = draftIdea ?? new DraftIdeaListItemModel { Status = IdeaStatuses.Draft };
                    var parameter =
                                    new Tuple<DraftIdeaListItemModel, ExtendedObservableCollection<DraftIdeaCellViewModel>>(model,
                                    null);
                    await _navigationService.Navigate<AddDraftIdeaViewModel, Tuple<DraftIdeaListItemModel,
                                CustomTypes.ExtendedObservableCollection<DraftIdeaCellViewModel>>>(parameter);
                });
            }
        }
        /// <summary>
        /// Unlike the camera command, this one forwards the given item, falling back to a new
        /// Draft-status draft, and passes the Ideation phase.
        /// </summary>
        public ICommand ShowVoiceRecorderCommand
        {
            get
            {
                return new MvxCommand<DraftIdeaListItemModel>(async baseChallengeItem =>
                {
                    await _navigationService.Navigate<MicrophoneViewModel,
                    Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>,
                    ChallengeDetailsViewModel, GenericChallengeItem, ChallengePhases, List<AttachmentCellViewModel>>>(
                        new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>,
                            ChallengeDetailsViewModel,
                            GenericChallengeItem, ChallengePhases, List<AttachmentCellViewModel>>
                            (
                            Guid.Empty, null, null, baseChallengeItem ?? new DraftIdeaListItemModel
                            {
                                Status = IdeaStatuses.Draft
                            }, ChallengePhases.Ideation, null));
                });
            }
        }
        /// <summary>
        /// Declared async void: it attaches the file parameters to NewDraftIdea and opens the
        /// add-draft screen with a new empty collection, where ShowAddIdeaInfoViewCommand passes
        /// null.
        /// </summary>
        public async void SetFileParams(FileParams fData)
        {
            NewDraftIdea.MediaFileParams = fData;
            var parameter = new Tuple<DraftIdeaListItemModel, ExtendedObservableCollection<DraftIdeaCellViewModel>>(NewDraftIdea, new ExtendedObservableCollection<DraftIdeaCellViewModel>());
            await _navigationService.Navigate<AddDraftIdeaViewModel,
            Tuple<DraftIdeaListItemModel, CustomTypes.ExtendedObservableCollection<DraftIdeaCellViewModel>>>(parameter);
        }



        /// <summary>
        /// The loading-indicator flag is computed from the analytics held before the reload.
        /// LoadChallengeAnalyticsInformation then sets it to false, and the top contributors are
        /// fetched afterwards.
        /// </summary>
        private async Task LoadSummaryInfo()
        {
            IsLoadingInfoIndicatorHidden = AnalyticsInformation.ActiveChallengeCount == 0;
            await LoadChallengeAnalyticsInformation();
            await GetTopContributors();
        }

        /// <summary>
        /// The wake-up handler is added on each appearance and removed in ViewDisappeared, so only
        /// one subscription exists while the view is visible; the page view is then recorded with
        /// null identifiers.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            _refreshDataService.OnSystemWakeUp += SystemWakesUpHandler;
            await _pageViewsRecorder.RecordPageView(null, null, PageType.Dashboard);
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            _refreshDataService.OnSystemWakeUp -= SystemWakesUpHandler;
        }

        /// <summary>
        /// A refresh is triggered on wake only when the device is on Wi-Fi and the refresh service
        /// reports the challenge key as due. The RefreshCommand getter always returns a new
        /// command, so the null check never skips the call.
        /// </summary>
        private void SystemWakesUpHandler()
        {
            if (_connectivityService.IsConnectedAndWiFi && _refreshDataService.ShouldRefreshDataFromServer(DataId, 0))
            {
                RefreshCommand?.Execute(null);
            }
        }
        #endregion Methods

        #region Properties

        public ChallengeAnalyticsCounts AnalyticsInformation
        {
            get => _analyticsInformation;
            set => SetProperty(ref _analyticsInformation, value);
        }

        public bool IsTopContibutorViewHidden
        {
            get => _isTopContibutorViewHidden;
            set => SetProperty(ref _isTopContibutorViewHidden, value);
        }

        public bool IsHidden
        {
            get => _hidden;
            set => SetProperty(ref _hidden, value);
        }

        public bool IsLoadingInfoIndicatorHidden
        {
            get => _isLoadingInfoIndicatorHidden;
            set => SetProperty(ref _isLoadingInfoIndicatorHidden, value);
        }

        public bool IsFirstLoading
        {
            get => _isFirstLoading;
            set => SetProperty(ref _isFirstLoading, value);
        }

        public UserMessage HelloMessage
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        /// <summary>
        /// Fetches the analytics with false as its only argument and copies five counts into
        /// bindable properties. The user's greeting is replaced only when the profile lookup
        /// returns a user; otherwise the previous HelloMessage stays.
        /// </summary>
        public async Task LoadChallengeAnalyticsInformation()
        {
            AnalyticsInformation = await _challengeService.GetAnalyticsInformation(false);

            CountOfchallengeWithoutUserIdeas = AnalyticsInformation.CountOfchallengeWithoutUserIdeas;
            CountOfchallengeWithoutUserSuggestion = AnalyticsInformation.CountOfchallengeWithoutUserSuggestion;
            CountOfchallengeWithoutUserVote = AnalyticsInformation.CountOfchallengeWithoutUserVote;
            CountOfUrgentChallenges = AnalyticsInformation.UrgentChallengesCount;
            CountChallengesAvailableToJoin = AnalyticsInformation.CountOpenToJoinChallenge;
            // With an ActiveChallengeCount of 0 the dashboard content is hidden; with 3 it is
            // shown.
            IsHidden = AnalyticsInformation.ActiveChallengeCount <= 0;
            IsLoadingInfoIndicatorHidden = false;

            var userInfo = await _userProfileService.GetUserInfoAsync(_userContext.UID);
            if (userInfo != null)
            {
                HelloMessage = UserMessage.GetUserMessage(userInfo.FirstName);
            }
        }

        /// <summary>
        /// Short-circuits: with isLastVersion true it returns false without showing a dialog;
        /// otherwise it returns the user's answer, which is true only when Update is chosen.
        /// </summary>
        public async Task<bool> ShowUpdateAppConfirmDialog(bool isLastVersion)
        {
            return (!isLastVersion &&
                        await _dialogService.ConfirmAsync("There is a new version of Innovation Platform application. Please upgrade your app to have a better experience.", "New version is available", "Update", "Cancel"));
        }

        /// <summary>
        /// Requests the first three leaderboard entries, keeps those with an OrderNumber below 4,
        /// sorts them ascending, caps the list at three and renumbers places by position. For
        /// example, entries with order numbers 3 and 2 become places 1 and 2, with Gold holding
        /// order 2, Silver order 3 and Bronze null.
        /// </summary>
        public async Task GetTopContributors()
        {
            var listFilterOption = new PagingModel()
            {
                Skip = 0,
                Take = 3
            };
            var info = await _achievementService.GetLeadersBoardList(listFilterOption);
            int numberOfTops = 0;
            if (info != null && info.Items.Count > 0)
            {
                TopContributors = new ExtendedObservableCollection<ContributorDetails>();
                var filteredContributors = info.Items.Where(x => x.OrderNumber < 4).OrderBy(x => x.OrderNumber).ToList();
                // Take is 3, but the count is still capped here so that no more than three places
                // are built even if the service returns more entries.
                if (filteredContributors.Count > 3)
                {
                    numberOfTops = 3;
                }
                else
                {
                    numberOfTops = filteredContributors.Count;
                }
                for (int i = 0; i < numberOfTops; i++)
                {
                    var model = new ContributorDetails()
                    {
                        FirstName = filteredContributors[i].FirstName,
                        LastName = filteredContributors[i].LastName,
                        UserId = filteredContributors[i].UserId,
                        ProfileImageUrl = filteredContributors[i].ProfileImageUrl,
                        PlaceInTopContributorTable = i + 1
                    };
                    TopContributors.Add(model);
                }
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
            // Needed because TopContributors is an auto-property that raises no notification of
            // its own.
            RaisePropertyChanged(() => TopContributors);
        }

        public bool IsInitialSyncFailed
        {
            get => _isInitialSyncFailed;
            set => SetProperty(ref _isInitialSyncFailed, value);
        }

        public bool IsConnectedToInternet
        {
            get => _isConnectedToInternet;
            set => SetProperty(ref _isConnectedToInternet, value);
        }

        public bool NeedShowTutorialVideo
        {
            get => _needShowTutorialVideo;
            set => SetProperty(ref _needShowTutorialVideo, value);
        }

        public int CountOfchallengeWithoutUserIdeas
        {
            get => _countOfchallengeWithoutUserIdeas;
            set => SetProperty(ref _countOfchallengeWithoutUserIdeas, value);
        }

        public int CountOfchallengeWithoutUserSuggestion
        {
            get => _countOfchallengeWithoutUserSuggestion;
            set => SetProperty(ref _countOfchallengeWithoutUserSuggestion, value);
        }

        public int CountOfchallengeWithoutUserVote
        {
            get => _countOfchallengeWithoutUserVote;
            set => SetProperty(ref _countOfchallengeWithoutUserVote, value);
        }

        public int CountOfUrgentChallenges
        {
            get => _countOfUrgentChallenges;
            set => SetProperty(ref _countOfUrgentChallenges, value);
        }

        /// <summary>
        /// Count of open to join Challenges
        /// </summary>
        public int CountChallengesAvailableToJoin
        {
            get => _countChallengesAvailableToJoin;
            set => SetProperty(ref _countChallengesAvailableToJoin, value);
        }

        #region Top Contributors
        public ContributorDetails GoldContributor
        {
            get => _goldContributor;
            set => SetProperty(ref _goldContributor, value);
        }

        public ContributorDetails SilverContributor
        {
            get => _silverContributor;
            set => SetProperty(ref _silverContributor, value);
        }

        public ContributorDetails BronzeContributor
        {
            get => _bronzeContributor;
            set => SetProperty(ref _bronzeContributor, value);
        }
        #endregion Top Contributors
        #endregion Properties

        #region commands

        /// <summary>
        /// Runs the full LoadData again only while the initial sync is marked failed and the first
        /// online load has not completed; in any other case it clears the failure flag and signals
        /// the view that pull-to-refresh has finished, without reloading data here.
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    if (IsInitialSyncFailed && _isFirstAppearing)
                    {
                        await LoadData(_userContext, _connectivityService);
                    }
                    else
                    {
                        IsInitialSyncFailed = false;
                        OnPullToRefreshCompleted?.Invoke();
                    }
                });
            }
        }

        /// <summary>
        /// Without an internet connection it shows the no-connection dialog and stops. Android
        /// navigates to the video screen, while other systems raise OnViewTutorialVideo; the
        /// navigation task is not awaited.
        /// </summary>
        public ICommand ViewTutorialVideo
        {
            get
            {
                return new MvxCommand(() =>
                {
                    if (!_connectivityService.IsConnectedToInternet)
                    {
                        _dialogService.ShowNoConnection();
                        return;
                    }

                    if (_device.OS == Misc.OS.Android)
                    {
                        _navigationService.Navigate<EducationalVideoViewModel>();
                    }
                    else
                    {
                        OnViewTutorialVideo?.Invoke();
                    }
                });
            }
        }

        /// <summary>
        /// Passes the All related filter, then raises OnOpenChallenges, so the view receives the
        /// filter before it is asked to open the challenge list.
        /// </summary>
        public ICommand FilterChallenges
        {
            get
            {
                return new MvxCommand<FilterModel>(filter =>
                {
                    OnFilterChallenges?.Invoke(filter, new List<ChallengeRelatedFilter> { ChallengeRelatedFilter.All });
                    OnOpenChallenges?.Invoke();
                });
            }
        }

        public event Action OnPullToRefreshCompleted;

        /// <summary>
        /// Same order as FilterChallenges, but with both the internal and the external challenge
        /// filters in the list.
        /// </summary>
        public ICommand InternalExternalFilterChallenges
        {
            get
            {
                return new MvxCommand<FilterModel>(filter =>
                {
                    List<ChallengeRelatedFilter> filterList = new List<ChallengeRelatedFilter> { ChallengeRelatedFilter.InternalChallenge, ChallengeRelatedFilter.ExternalChallenge };
                    OnFilterChallenges?.Invoke(filter, filterList);

                    OnOpenChallenges?.Invoke();
                });
            }
        }

        #endregion commands
        #region Event Handlers
        /// <summary>
        /// A failed sync is reported only while IsFirstLoading is true; once the first sync has
        /// succeeded and the persisted flag is cleared, later failures do not set the flag here.
        /// </summary>
        private void ShowSyncFailed()
        {
            if (IsFirstLoading)
            {
                IsInitialSyncFailed = true;
            }
        }

        /// <summary>
        /// The only place where the IsConnectedToInternet property is updated; it follows the
        /// connectivity service's change events.
        /// </summary>
        private void ConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            IsConnectedToInternet = e.IsConnectedToInternet;
        }

        #endregion Event Handlers
        #region Utils

        /// <summary>
        /// Any registered provider type other than EmptyAddress counts as a push-notification
        /// navigation in progress.
        /// </summary>
        private static bool IsNavigationFromPushNotificationExecuting()
        {
            //check if direct navigation from push notification is executing now
            var pushNavigationProvider = Mvx.IoCProvider.Resolve<PushNavigationAddressBase>();

            return pushNavigationProvider.GetType() != typeof(EmptyAddress);
        }
        #endregion Utils


    }
}
