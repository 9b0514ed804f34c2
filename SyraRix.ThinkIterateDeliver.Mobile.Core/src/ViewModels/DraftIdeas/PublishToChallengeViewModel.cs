/*
 * Lets the user pick one of their challenges and publish a draft idea into it. Navigation supplies
 * the draft and the drafts list through Prepare. Initialize then loads pages of challenges the
 * user created, is responsible for or has been shared. Typing a search key replaces that list with
 * server search results, and LoadMore pages either list from _fetchedItemsCount. PublishCommand
 * publishes the draft directly when the chosen challenge has no idea templates, or otherwise opens
 * AddIdeaViewModel prefilled from the draft; on success it removes the draft from the caller's
 * list and closes. Connectivity changes while the view is shown rerun the current search.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Categories;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.News;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.DraftIdeas
{
    /// <summary>
    /// Navigation parameter: Item1 is the draft being published, Item2 is the caller's draft list
    /// it is removed from after a successful publish, and Item3 is a list of challenge item cells.
    /// </summary>
    public class PublishToChallengeViewModel : BaseViewModel<Tuple<DraftIdeaCellViewModel, ObservableCollection<DraftIdeaCellViewModel>, ObservableCollection<ChallengeItemCellViewModel>>>
    {
        /// <summary>
        /// Serves as the Take value for every page request, and in search mode as the size a page
        /// must reach before more pages are assumed.
        /// </summary>
        private const int DefaultPageSize = 50;

        private readonly IMvxNavigationService _navigationService;

        /// <summary>
        /// Lists challenge pages; _challengeService, of the same interface, fetches idea templates
        /// and challenge headers during publish.
        /// </summary>
        private readonly IChallengeService _challengeDm;

        private readonly IConnectivityService _connectivityService;

        private readonly IDraftIdeaService _draftIdeaService;

        private readonly IDialogService _dialogService;
        private readonly IChallengeService _challengeService;

        /// <summary>
        /// Recreated at the end of every LoadData call that gets past the search check.
        /// PublishCommand's template branch writes the header and published idea into it, so that
        /// branch relies on a load having run first.
        /// </summary>
        private ChallengeDetailsViewModel _challengeDetailsViewModel;

        private ChallengeHeaderDetailsModel сhallengeHeader;

        private DraftIdeaCellViewModel _draftIdea;
        /// <summary>
        /// Re-entrancy guard for PublishCommand. It lives in a field because the command property
        /// builds a new MvxCommand on each read. Every exit path of the handler sets it back to
        /// false.
        /// </summary>
        private bool HandlerAlreadyRunning = false;
        /// <summary>
        /// Counts the raw items the server returned so far, Learn-phase ones included, so it
        /// matches the server's Skip offset even though those items are never shown.
        /// </summary>
        private int _fetchedItemsCount;
        /// <summary>
        /// Raised after SearchChallengeCommand finishes a search.
        /// </summary>
        public event Action OnDataLoaded;

        public List<IdeaTemplateBasicModel> IdeaTemplates { get; set; }
        /// <summary>
        /// In list mode this comes from the server's HasNext; in search mode from the page-size
        /// rule.
        /// </summary>
        public bool HasMoreItemsToLoad { get; private set; }

        private ObservableCollection<DraftIdeaCellViewModel> Drafts;

        private ObservableCollection<ChallengeItemCellViewModel> Ideas;

        public PublishToChallengeViewModel(IMvxNavigationService navigationService,
            IChallengeService challengeDm,
            IConnectivityService connectivity, 
            IDraftIdeaService draftIdeaService,
            IChallengeService challengeService,
            IDialogService dialogService) : base(navigationService)
        {
            _connectivityService = connectivity;
            _challengeDm = challengeDm;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _draftIdeaService = draftIdeaService;
            _challengeService = challengeService;
            CurrentSortBy = ProjectRecentPopularFilter.MostRecent;
            CurrentFilterBy = ChallengePhases.None;
            CurrentFilterByState = ChallengeProgressFilter.AllChallenges;
            CurrentFilterByShare = new List<ChallengeRelatedFilter>();
            ChallengesForPublish = new ExtendedObservableCollection<ThinkItemCellViewModel>();
            // Starting true lets the first LoadData page through before any server reply.
            HasMoreItemsToLoad = true;
        }

        public override async Task Initialize()
        {
            // First page: Skip 0, Take 50.
            await LoadData(0, DefaultPageSize);
        }

        /// <summary>
        /// Adds one page of the user's challenges to ChallengesForPublish. It does nothing while
        /// search mode is on, because search results own the list then.
        /// </summary>
        private async Task LoadData(int start = 0, int count = DefaultPageSize, bool pullFromServer = false)
        {
            if (IsSearchEnable)
                return;
            IsZeroStateHidden = true;
            IsLoadingData = true;

            // A requested server pull counts only when the app service is reachable; otherwise it
            // falls back to false.
            if (pullFromServer)
            {
                pullFromServer = await _connectivityService.IsAppServiceReachable();
            }

            // Stops paging when the server reported no next page, unless this is the first page or
            // a reachable pull was asked for. For example, start 50 with HasMoreItemsToLoad false
            // returns here without a request.
            if (!HasMoreItemsToLoad && !pullFromServer && start != 0)
            {
                IsLoadingData = false;
                return;
            }

            try
            {
                await GetMySharedChallenges(start, count, false);
                // The zero state shows only when the list ended up empty.
                IsZeroStateHidden = ChallengesForPublish.Count != 0;
                IsLoadingData = false;
                EverythingIsOk = true;
            }
            catch (Exception exc)
            {
                // Errors are logged and reported through EverythingIsOk rather than rethrown, so
                // Initialize still completes.
                Logger.LogError(exc, nameof(LoadData));
                EverythingIsOk = false;
                IsLoadingData = false;
            }
            _challengeDetailsViewModel = ActivityItemCellViewModel.CreateViewModel();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // Resets the search key on every appearance without triggering a search. The
            // subscription below pairs with the removal in ViewDisappearing, so one handler is
            // attached while the view is visible.
            SetSearchKeyWithoutChangePropertyNotification(string.Empty);
            _connectivityService.ConnectionTypeChangedEventHandler += OnConnectionTypeChanged;
        }

        /// <summary>
        /// Assigns SearchKey while skipping the search its setter would otherwise run.
        /// PropertyChanged is still raised through SetProperty. The setter already sets the flag
        /// back to true, so the last line only confirms it.
        /// </summary>
        public void SetSearchKeyWithoutChangePropertyNotification(string searchKey)
        {
            _needExecuteSearchCommand = false;
            SearchKey = searchKey;
            _needExecuteSearchCommand = true;
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            _connectivityService.ConnectionTypeChangedEventHandler -= OnConnectionTypeChanged;
        }

        private async void OnConnectionTypeChanged(object sender, ConnectionTypeChangedEventArgs e)
        {
            await OnConnectivityChanged(sender, e);
        }

        private async Task OnConnectivityChanged(object sender, ConnectionTypeChangedEventArgs args)
        {
            // When a WiFi or cellular link exists but has no internet yet, waits for internet
            // before going on.
            if (args.ConnectionType.Any(x => x == ConnectivityType.WiFi || x == ConnectivityType.Cellular) && !args.IsConnectedToInternet)
            {
                await _connectivityService.WaitWhileWifiInternetConnectionWillBeAvailable();
            }

            // Reruns the search with the current key. With an empty key this empties
            // ChallengesForPublish and resets _fetchedItemsCount, as SearchChallengesForPublish
            // does for empty keys.
            if (_connectivityService.IsConnectedToInternet)
                SearchChallengeCommand.Execute(_searchKey);
        }

        public override void Prepare(Tuple<DraftIdeaCellViewModel, ObservableCollection<DraftIdeaCellViewModel>, ObservableCollection<ChallengeItemCellViewModel>> parameter)
        {
            base.Prepare(parameter);
            _draftIdea = parameter.Item1;
            Drafts = parameter.Item2;
            Ideas = parameter.Item3;
        }

        /// <summary>
        /// Fetches the next page for whichever mode is active, starting at _fetchedItemsCount,
        /// unless a load is already running. Callback is invoked in every case, including when the
        /// fetch is skipped, so a caller waiting on it is always notified.
        /// </summary>
        public async Task LoadMore(Action Callback)
        {
            if (!IsLoadingData)
            {
                if (IsSearchEnable)
                {
                    await SearchChallengesForPublish(_searchKey, _fetchedItemsCount, DefaultPageSize);
                }
                else
                {
                    await LoadData(_fetchedItemsCount, DefaultPageSize);
                }
            }
            Callback?.Invoke();
        }

        /// <summary>
        /// Same paging logic as LoadMore, without the callback.
        /// </summary>
        public ICommand LoadMoreCommand => new MvxCommand(async () =>
        {
            if (!IsLoadingData)
            {
                if (IsSearchEnable)
                {
                    await SearchChallengesForPublish(_searchKey, _fetchedItemsCount, DefaultPageSize);
                }
                else
                {
                    await LoadData(_fetchedItemsCount, DefaultPageSize);
                }
            }
        });

        public ICommand CloseCommand => new MvxCommand(async () =>
        {
            await _navigationService.Close(this);
        });

        /// <summary>
        /// Reads ChallengeForPublish.Id, so it expects a challenge to be selected, as
        /// IsPublishCanExecute reports.
        /// </summary>
        public ICommand PublishCommand => new MvxCommand(async () =>
        {
            // A second tap while a publish is in flight is ignored.
            if (HandlerAlreadyRunning)
            {
                return;
            }

            HandlerAlreadyRunning = true;

            try
            {
            // Points the draft at the chosen challenge and marks it New before either branch. The
            // template lookup below reads the ChallengeId just set.
            var idea = _draftIdea.Idea;
            idea.ChallengeId = ChallengeForPublish.Id;
            idea.ParentChallenge = ChallengeForPublish;
            idea.Status = IdeaStatuses.New;

            IdeaTemplates = await _challengeService.GetIdeaTemplates(_draftIdea.Idea.ChallengeId);

            // Only an empty list takes the direct path. A null result makes this comparison false
            // (null == 0), so it goes to the template branch.
            if (IdeaTemplates?.Count == 0)
            {
                // Publishes the draft as it is, then removes it from the draft list passed in
                // through Prepare.
                await _draftIdeaService.PublishItemAsync(idea);
                if (Drafts != null)
                {
                    Drafts.Remove(_draftIdea);
                }

                _dialogService.SuccesfullMessage(" Idea was succesfully posted to challenge");

                await _navigationService.Close(this);

                HandlerAlreadyRunning = false;
            }
            else
            {
                // Template branch: the header and a fresh IdeaExtendedDetails with the parent
                // challenge are stored on the details view model that is handed to
                // AddIdeaViewModel.
                сhallengeHeader = await _challengeService.GetChallngeHeaderById(ChallengeForPublish.Id);
                _challengeDetailsViewModel.ChallengeHeader = сhallengeHeader;

                _challengeDetailsViewModel._publishedIdea = new IdeaExtendedDetails();
                _challengeDetailsViewModel._publishedIdea.ParentChallenge = ChallengeForPublish;


                // Opens the idea editor in the Think phase, prefilled from the draft with the
                // templates and IsFromDraftIdea set, and awaits its int result. Only 1 counts as a
                // successful post; any other value leaves the draft in place and just releases the
                // guard.
                if (await _navigationService.Navigate<AddIdeaViewModel, Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, IdeaExtendedDetails, ChallengePhases, AttachmentCellViewModel>, int>
                    (new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, IdeaExtendedDetails, ChallengePhases, AttachmentCellViewModel>
                        (ChallengeForPublish.Id, null, _challengeDetailsViewModel, new IdeaExtendedDetails 
                        {
                            ChallengeIdeaTemplates = IdeaTemplates,
                            ChallengeId = ChallengeForPublish.Id,
                            Title = idea.Title,
                            Description = idea.Description,
                            Attachments = idea.Attachments,
                            CoverUrl = idea.CoverUrl,
                            MediaFileParams = idea.MediaFileParams,
                            Id = idea.Id,
                            IsFromDraftIdea = true
                        }, ChallengePhases.Think, null)) == 1)
                {
                    if (Drafts != null)
                    {
                        Drafts.Remove(_draftIdea);
                    }

                    _dialogService.SuccesfullMessage(" Idea was succesfully posted to challenge");

                    await _navigationService.Close(this);
                    HandlerAlreadyRunning = false;
                }

                else
                {
                    HandlerAlreadyRunning = false;
                }
            }
            }
            catch (Exception exc)
            {
                // Without this reset HandlerAlreadyRunning would stay true, and every later tap
                // would return early.
                Logger.LogError(exc, nameof(PublishCommand));
                HandlerAlreadyRunning = false;
            }
        });

        /// <summary>
        /// Runs a name search and fills ChallengesForPublish with the results: start 0 replaces the
        /// list, later starts append to it.
        /// </summary>
        private async Task SearchChallengesForPublish(string key, int start = 0, int count = DefaultPageSize)
        {
            List<ThinkItemCellViewModel> tempChallenges = new List<ThinkItemCellViewModel>();
            IsLoadingData = true;
            // A null or empty key empties the list and resets the offset without calling the
            // server.
            if (string.IsNullOrEmpty(key))
            {
                ChallengesForPublish.Clear();
                _fetchedItemsCount = 0;
                IsLoadingData = false;
                return;
            }
            try
            {
                tempChallenges = (await GetChallengesByName(key, start, count));
                if (start == 0)
                    ChallengesForPublish.Clear();
                // More pages are assumed only when this page kept a full 50 items after the Learn
                // filter. For example, a first search showing 50 items gives true; one showing 20
                // gives false, and so does an empty page.
                HasMoreItemsToLoad = start < ChallengesForPublish.Count || tempChallenges.Count <= 0 || tempChallenges.Count < DefaultPageSize
                    ? false
                    : true;
                ChallengesForPublish.AddRange(tempChallenges);
                // While IsSearchEnable is true this is always false; IsChallengesTableHidden
                // carries the empty-result state instead.
                IsZeroStateHidden = ChallengesForPublish.Count > 0 && !IsSearchEnable;
                IsLoadingData = false;
                EverythingIsOk = true;
                IsChallengesTableHidden = ChallengesForPublish.Count == 0;
            }
            catch (Exception exc)
            {
                Logger.LogError(exc, nameof(SearchChallengesForPublish));
                EverythingIsOk = false;
                IsLoadingData = false;
            }
        }

        /// <summary>
        /// Requests one page of challenges linked to the current user as creator, responsible
        /// person or share target, newest first with an empty query. It appends the non-Learn ones
        /// to ChallengesForPublish.
        /// </summary>
        private async Task GetMySharedChallenges(int start, int count, bool pullFromServer)
        {
            var specification = new ProjectsSearchSpecification()
            {
                ProjectsViewType = ProjectsViewType.Tiles,
                RecentPopularFilter = OrderBySearchState.Recent,
                SearchQuery = "",
                Pagination = new PagingModel { Skip = start, Take = count },
                ProjectType = new List<SearchEntityType> { SearchEntityType.Challenge }.ToArray(),
                ProjectFlowType = new List<ProjectFlowType>().ToArray(),
                ProjectAccessType = ProjectAccessTypes.All,
                RelatedToMe = new List<RelatedToMeFilter>
                {
                    RelatedToMeFilter.AsCreator,
                    RelatedToMeFilter.AsResponsible,
                    RelatedToMeFilter.AsShared
                }.ToArray(),
                ProjectStatus = new List<ProjectStatusFilter>().ToArray(),
                ProjectStage = new short[] { },
                Categories = new string[] { },
                RelatedTo = new RelatedToFilter[] { },
                Users = new string[] { },
                Teams = new string[] { },
                DateRange = new DateRangeModified { Index = 0 }
            };

            VirtualizationResult<ChallengeListItemModel> challenges;
            challenges = await _challengeDm.LoadChallengeIdentifiers(specification);
           

            // The offset restarts on the first page and then grows by the raw page size, for
            // example 50 then 100, however many Learn items were dropped.
            if (start == 0)
                _fetchedItemsCount = 0;
            _fetchedItemsCount += challenges.Items.Count();
            HasMoreItemsToLoad = challenges.HasNext;
            ChallengesForPublish.SupressNotification = true;
            foreach (var challenge in challenges.Items)
            {
                // Learn-phase challenges are left out of the pickable list.
                if (challenge.Phase != ChallengePhases.Learn)
                {
                    ChallengesForPublish.Add(new ThinkItemCellViewModel(challenge));
                }
            }

            ChallengesForPublish.SupressNotification = false;
        }

        /// <summary>
        /// Same query as GetMySharedChallenges, but with the search key as SearchQuery. It returns
        /// the non-Learn results instead of adding them and updates _fetchedItemsCount the same
        /// way. HasMoreItemsToLoad is left to the caller.
        /// </summary>
        private async Task<List<ThinkItemCellViewModel>> GetChallengesByName(string searchKey, int start, int count)
        {
            List<ThinkItemCellViewModel> tempChallenges = new List<ThinkItemCellViewModel>();
            // Blocks the calling thread for half a second before the request is built.
            Thread.Sleep(500);

            var specification = new ProjectsSearchSpecification()
            {
                ProjectsViewType = ProjectsViewType.Tiles,
                RecentPopularFilter = OrderBySearchState.Recent,
                SearchQuery = searchKey,
                Pagination = new PagingModel { Skip = start, Take = count },
                ProjectType = new List<SearchEntityType> { SearchEntityType.Challenge }.ToArray(),
                ProjectFlowType = new List<ProjectFlowType>().ToArray(),
                ProjectAccessType = ProjectAccessTypes.All,
                RelatedToMe = new List<RelatedToMeFilter>
                {
                    RelatedToMeFilter.AsCreator,
                    RelatedToMeFilter.AsResponsible,
                    RelatedToMeFilter.AsShared
                }.ToArray(),
                ProjectStatus = new List<ProjectStatusFilter>().ToArray(),
                ProjectStage = new short[] { },
                Categories = new string[] { },
                RelatedTo = new RelatedToFilter[] { },
                Users = new string[] { },
                Teams = new string[] { },
                DateRange = new DateRangeModified { Index = 0 }
            };

            var result = await _challengeDm.LoadChallengeIdentifiers(specification);
            if (start == 0)
                _fetchedItemsCount = 0;
            _fetchedItemsCount += result.Items.Count();
            foreach (var challenge in result.Items)
            {
                if (challenge.Phase != ChallengePhases.Learn)
                {
                    tempChallenges.Add(new ThinkItemCellViewModel(challenge));
                }
            }
            return tempChallenges;
        }

        #region Properties

        public ChallengeListItemModel _challengeForPublish;
        /// <summary>
        /// The selected challenge. The setter also raises IsPublishCanExecute because that value is
        /// derived from this one.
        /// </summary>
        public ChallengeListItemModel ChallengeForPublish
        {
            get
            {
                return _challengeForPublish;
            }
            set
            {
                SetProperty(ref _challengeForPublish, value);
                RaisePropertyChanged(nameof(IsPublishCanExecute));
            }
        }


        private bool _isSearchEnable;
        public bool IsSearchEnable
        {
            get
            {
                return _isSearchEnable;
            }
            set
            {
                SetProperty(ref _isSearchEnable, value);
            }
        }

        /// <summary>
        /// True once a challenge is selected; SearchChallengeCommand clears the selection for a
        /// blank key.
        /// </summary>
        public bool IsPublishCanExecute
        {
            get { return ChallengeForPublish != null; }
        }
        private ExtendedObservableCollection<ThinkItemCellViewModel> _challengesForPublish;
        public ExtendedObservableCollection<ThinkItemCellViewModel> ChallengesForPublish {
            get
            {
                return _challengesForPublish;
            }
            set
            {
                SetProperty(ref _challengesForPublish, value);
            }
        }

        private string _searchKey;
        /// <summary>
        /// Every assignment runs SearchChallengeCommand with the new key, unless
        /// SetSearchKeyWithoutChangePropertyNotification turned _needExecuteSearchCommand off. The
        /// flag is reset to true afterwards, so the suppression covers one assignment only.
        /// </summary>
        public string SearchKey
        {
            get
            {
                return _searchKey;
            }

            set
            {
                SetProperty(ref _searchKey, value);
                if (_needExecuteSearchCommand)
                    SearchChallengeCommand.Execute(_searchKey);
                _needExecuteSearchCommand = true;
            }
        }

        
        private bool _needExecuteSearchCommand = true;

        /// <summary>
        /// Each read builds a new command. It stores the key in the field directly, bypassing the
        /// SearchKey setter and its search. It clears the selection for a null or whitespace key,
        /// searches from offset 0, then raises OnDataLoaded. A whitespace-only key still reaches
        /// the server, because the empty check there covers only null and empty. Errors are logged
        /// and not rethrown.
        /// </summary>
        public ICommand SearchChallengeCommand => new MvxCommand<string>(async (key) =>
        {
            try
            {
                _searchKey = key;
                if (string.IsNullOrWhiteSpace(_searchKey))
                {
                    ChallengeForPublish = null;
                }
                await SearchChallengesForPublish(key);
                OnDataLoaded?.Invoke();
            }
            catch (Exception exc)
            {
                Logger.LogError(exc, nameof(SearchChallengeCommand));
            }
        });

        private bool _isLoadingData;
        public bool IsLoadingData
        {
            get
            {
                return _isLoadingData;
            }
            set
            {
                SetProperty(ref _isLoadingData, value);
            }
        }

        private bool _isNoSearchResultHidden;
        /// <summary>
        /// True when the last search produced no rows; its backing field is
        /// _isNoSearchResultHidden.
        /// </summary>
        public bool IsChallengesTableHidden
        {
            get
            {
                return _isNoSearchResultHidden;
            }
            set
            {
                SetProperty(ref _isNoSearchResultHidden, value);
            }
        }
       
        private bool _everythingIsOk;
        /// <summary>
        /// False after a load or search threw, true after one succeeded.
        /// </summary>
        public bool EverythingIsOk
        {
            get
            {
                return _everythingIsOk;
            }
            set
            {
                SetProperty(ref _everythingIsOk, value);
            }
        }
        private bool _isZeroStateHidden;
        /// <summary>
        /// LoadData sets this true before fetching, so the zero state stays hidden while loading.
        /// </summary>
        public bool IsZeroStateHidden
        {
            get
            {
                return _isZeroStateHidden;
            }
            set
            {
                SetProperty(ref _isZeroStateHidden, value);
            }
        }

        private ChallengePhases _currentFilterBy;
        /// <summary>
        /// The constructor gives these filters and the sort their defaults: no phase, all
        /// challenges, an empty share list and most recent. CurrentCategoryFilter starts null.
        /// </summary>
        public ChallengePhases CurrentFilterBy
        {
            get
            {
                return _currentFilterBy;
            }
            set
            {
                SetProperty(ref _currentFilterBy, value);
            }
        }

        private ChallengeProgressFilter _currentFilterByUrgency;
        public ChallengeProgressFilter CurrentFilterByState
        {
            get
            {
                return _currentFilterByUrgency;
            }
            set
            {
                SetProperty(ref _currentFilterByUrgency, value);
            }
        }

        private List<ChallengeRelatedFilter> _currentFilterByShare;
        public List<ChallengeRelatedFilter> CurrentFilterByShare
        {
            get
            {
                return _currentFilterByShare;
            }
            set
            {
                SetProperty(ref _currentFilterByShare, value);
            }
        }

        private List<Category> _currentCategoryFilter;
        public List<Category> CurrentCategoryFilter
        {
            get
            {
                return _currentCategoryFilter;
            }
            set
            {
                SetProperty(ref _currentCategoryFilter, value);
            }
        }

        private ProjectRecentPopularFilter _currentSortBy;
        public ProjectRecentPopularFilter CurrentSortBy
        {
            get
            {
                return _currentSortBy;
            }
            set
            {
                SetProperty(ref _currentSortBy, value);
            }
        }
        #endregion
    }
}
