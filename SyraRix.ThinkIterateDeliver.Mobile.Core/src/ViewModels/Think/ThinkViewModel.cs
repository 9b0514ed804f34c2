/*
 * Shows a paged, filterable and searchable list of challenges as an MvvmCross view model, turning
 * the current filter state into a ProjectsSearchSpecification for the challenge service and
 * filling Challenges with one cell per returned item. Browse loads go through LoadData and keyword
 * search goes through SearchChallenge; LoadMore picks one of them and uses the current list size
 * as the skip offset. Filter state lives in private lists that OpenFilterPage, FilterFromDashboard
 * and RemoveSelectedFilter change. SetSelectedFilters turns those lists into the SelectedFilters
 * chips and then reloads from the first page. Loading flags such as IsLoading, IsLoadingData and
 * IsLoadingMore keep commands from starting overlapping loads.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.NavigationParameters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Filters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using MvvmCross;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Categories;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think
{
    /// <summary>
    /// Uses IsSearchEnable to choose between the two modes: while it is true, LoadData returns
    /// early unless needReload is passed, and paging goes to SearchChallenge.
    /// </summary>
    public class ThinkViewModel : MvxViewModel
    {
        /// <summary>
        /// Static, so it is shared by every ThinkViewModel instance, with a count of one. Only
        /// SearchChallenge acquires it, so searches run one at a time, but a LoadData call can
        /// still run alongside a search.
        /// </summary>
        private static SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1, 1);
        /// <summary>
        /// When false, the SearchKey setter stores the value without running
        /// SearchChallengeCommand. The setter resets it to true after each assignment.
        /// </summary>
        private bool _needExecuteSearchCommand = true;

        #region Private
        /// <summary>
        /// Default amount of items for initial load
        /// </summary>
        private const int DefaultPageSize = 10;

        /// <summary>
        /// Value for dataCache collection for storage Challenges
        /// </summary>
        private const string DataId = "#challenges#";

        private readonly IChallengeService _challengeDm;
        private readonly IConnectivityService _connectivity;
        private readonly IRefreshDataService _refreshDataService;

        private readonly IMvxNavigationService _navigationService;
        /// <summary>
        /// Holds the last search key and the number of items that search returned. SearchChallenge
        /// uses it to skip a request whose key contains a key that already returned nothing.
        /// </summary>
        private KeyValuePair<string, int> previousSearchOperationResult;
        /// <summary>
        /// When true, the next ViewAppeared leaves search mode and clears the search key without
        /// running a search, then resets the flag.
        /// </summary>
        private bool _needsToRefresh;
        /// <summary>
        /// Set to the cell the user opened in ViewChallengeDetailsCommand. Cleared whenever
        /// LoadData reloads from the first page, because the old cells are removed then.
        /// </summary>
        private ThinkItemCellViewModel _lastActiveCell;
        private IMvxMessenger _messenger;
        private MvxSubscriptionToken _tokenDeleteSelectedFilter;
        private string _searchKey;

        /// <summary>
        /// Shared sort and filter context. This view model writes the search key, the idea
        /// suggestion sort and the challenge filter values into it.
        /// </summary>
        private IFilterAndSortContext _filterAndSortContext;
        private IDevice _device;

        /// <summary>
        /// The Current* properties below are what gets passed to SetChallengeFiterAndSortContext.
        /// The private filter lists further down are what goes into each search specification.
        /// </summary>
        private ProjectRecentPopularFilter _currentSortBy;
        private ChallengePhases _currentFilterBy;
        private ChallengeProgressFilter _currentFilterByUrgency;
        private List<ChallengeRelatedFilter> _currentFilterByShare;
        private List<Category> _currentCategoryFilter;

        /// <summary>
        /// Each list below is turned into an array for every request. OpenFilterPage and
        /// FilterFromDashboard can replace a list with one they receive, so these references can
        /// point to lists owned by the caller.
        /// </summary>
        private List<SearchEntityType> _projectType = new List<SearchEntityType>();
        private List<ProjectFlowType> _projectFlowTypeFilter = new List<ProjectFlowType>();
        private List<short> _projectStageFilter = new List<short>();
        private List<ProjectStatusFilter> _projectStatusFilter = new List<ProjectStatusFilter>();
        /// <summary>
        /// This initializer value is overwritten with None in the constructor.
        /// </summary>
        private ProjectAccessTypes _projectAccessType = ProjectAccessTypes.All;
        private List<RelatedToMeFilter> _relatedToMeFilter = new List<RelatedToMeFilter>();
        private List<Category> _categories = new List<Category>();
        private List<RelatedToFilter> _relatedToFilters = new List<RelatedToFilter>();
        private readonly IUserContext _userContext;
        private List<string> _users = new List<string>();
        private List<string> _teams = new List<string>();
        private bool _isLoadingData;
        private bool _everythingIsOk;
        private bool _isConnectedToInternet;
        private bool _isLoading;
        private bool _isSearchEnable;
        private bool _isFilterEnable;
        private bool _isInitialSyncFailed;
        private bool _isLoadingMore;
        private string _title;
        private readonly INamingService _namingService;
        private readonly IPageViewsRecorder _pageViewsRecorder;
        private bool _isZeroStateHidden;
        private bool _isNoSearchResultHidden;
        private bool _canSearch = true;
        private bool _isFirstLoading;

        #endregion

        #region Properties
        /// <summary>
        /// Gets a value indicating whether this instance has more items to load.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has more items to load; otherwise, <c>false</c>.
        /// </value>
        public bool HasMoreItemsToLoad { get; private set; }

        /// <summary>
        /// Gets the challenge list.
        /// </summary>
        /// <value>The value of the challenges property.</value>
        public ExtendedObservableCollection<ThinkItemCellViewModel> Challenges { get; private set; }

        /// <summary>
        /// Guards ViewChallengeDetailsCommand so a second tap cannot start another navigation while
        /// one is in progress.
        /// </summary>
        private bool isNavigationBusy { get; set; }

        public string SearchKey
        {
            get => _searchKey;
            // The key is written to the shared filter context before the property changes, so the
            // context has it even when no search runs.
            set
            {
                _filterAndSortContext.ChallengeSearchKey = value;
                SetProperty(ref _searchKey, value);
                // Runs a search for every change unless
                // SetSearchKeyWithoutChangePropertyNotification turned this off for the current
                // assignment.
                if (_needExecuteSearchCommand)
                {
                    SearchChallengeCommand.Execute(_searchKey);
                }
                // Resets the flag so that only one assignment is affected by turning it off.
                _needExecuteSearchCommand = true;
            }
        }

        /// <summary>
        /// Sort order sent in every request. SetSelectedFilters adds a chip only when it is not
        /// Recent.
        /// </summary>
        private OrderBySearchState RecentPopularFilter { get; set; }

        /// <summary>
        /// Facets from the last LoadData page that had items, passed to the filter page so it can
        /// show the available values. A page with no items leaves the old facets in place.
        /// </summary>
        private IDictionary<string, IList<FacetValue>> Facets { get; set; }
        public ExtendedObservableCollection<GenericFilter> SelectedFilters { get; set; }

        /// <summary>
        /// Computed from SelectedFilters, so each code path that changes the chips raises this
        /// property by hand.
        /// </summary>
        public bool IsSelectedFiltersVisible => SelectedFilters.Count > 0;

        public ProjectRecentPopularFilter CurrentSortBy
        {
            get => _currentSortBy;
            set => SetProperty(ref _currentSortBy, value);
        }

        public bool CanSearch
        {
            get => _canSearch;
            set => SetProperty(ref _canSearch, value);
        }

        public ChallengePhases CurrentFilterBy
        {
            get => _currentFilterBy;
            set => SetProperty(ref _currentFilterBy, value);
        }

        public ChallengeProgressFilter CurrentFilterByState
        {
            get => _currentFilterByUrgency;
            set => SetProperty(ref _currentFilterByUrgency, value);
        }

        public List<ChallengeRelatedFilter> CurrentFilterByShare
        {
            get => _currentFilterByShare;
            set => SetProperty(ref _currentFilterByShare, value);
        }

        public List<Category> CurrentCategoryFilter
        {
            get => _currentCategoryFilter;
            set => SetProperty(ref _currentCategoryFilter, value);
        }

        public bool IsLoadingData
        {
            get => _isLoadingData;
            set => SetProperty(ref _isLoadingData, value);
        }

        public bool EverythingIsOk
        {
            get => _everythingIsOk;
            set
            {
                SetProperty(ref _everythingIsOk, value);
                // ShowTableBackground is computed from Challenges. Loads set EverythingIsOk at the
                // end, and this setter raises it every time, even if the value did not change, so
                // the background state follows the new list contents.
                RaisePropertyChanged(() => ShowTableBackground);
            }
        }

        /// <summary>
        /// True when at least one challenge cell is loaded.
        /// </summary>
        public bool ShowTableBackground
        {
            get => Challenges.Any();
        }

        public bool IsConnectedToInternet
        {
            get => _isConnectedToInternet;
            set => SetProperty(ref _isConnectedToInternet, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public bool IsSearchEnable
        {
            get => _isSearchEnable;
            set => SetProperty(ref _isSearchEnable, value);
        }

        public bool IsFilterEnable
        {
            get => _isFilterEnable;
            set => SetProperty(ref _isFilterEnable, value);
        }

        public bool IsInitialSyncFailed
        {
            get => _isInitialSyncFailed;
            set => SetProperty(ref _isInitialSyncFailed, value);
        }

        public bool IsLoadingMore
        {
            get => _isLoadingMore;
            set => SetProperty(ref _isLoadingMore, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public bool IsZeroStateHidden
        {
            get => _isZeroStateHidden;
            set => SetProperty(ref _isZeroStateHidden, value);
        }

        public bool IsNoSearchResultHidden
        {
            get => _isNoSearchResultHidden;
            set => SetProperty(ref _isNoSearchResultHidden, value);
        }

        public bool IsFirstLoading
        {
            get => _isFirstLoading;
            set => SetProperty(ref _isFirstLoading, value);
        }

        #endregion

        /// <summary>
        /// Checks for the role by exact, case-sensitive string match. SetSelectedFilters repeats
        /// the same check inline to pick the label of the AsCanJoin chip.
        /// </summary>
        public bool IsUserInVpRole => _userContext.Roles.Any(x => x == "VPofInnovations");

        public ThinkViewModel(IMvxNavigationService navigationService, IChallengeService challengeService, IConnectivityService connectivity,
            ISecureStorageService secureStorage, IFilterAndSortContext filterAndSortContext, IDevice device, IUserContext userContext,
            INamingService namingService, IPageViewsRecorder pageViewsRecorder)
        {
            _connectivity = connectivity;
            _challengeDm = challengeService;
            _navigationService = navigationService;
            _filterAndSortContext = filterAndSortContext;
            _device = device;
            _userContext = userContext;
            _namingService = namingService;
            _pageViewsRecorder = pageViewsRecorder;

            // Both collections are created before any load or filter call, because LoadData,
            // SearchChallenge and SetSelectedFilters use them without null checks.
            Challenges = new ExtendedObservableCollection<ThinkItemCellViewModel>();
            SelectedFilters = new ExtendedObservableCollection<GenericFilter>();
            // Starts true so the first LoadMore is not turned away before the first page reports
            // HasNext.
            HasMoreItemsToLoad = true;
            EverythingIsOk = true;
            IsFilterEnable = true;
            Title = "Challenges";
            // Every request is limited to challenge entities, because this is the only value ever
            // added to the project type list.
            _projectType.Add(SearchEntityType.Challenge);
            RecentPopularFilter = OrderBySearchState.Recent;
            // None means no access-type chip is shown. RemoveSelectedFilter clears bits with XOR
            // and OpenFilterPage sets them with OR, starting from this value.
            _projectAccessType = ProjectAccessTypes.None;

            // Read once at construction; nothing in this class updates it later.
            IsFirstLoading = secureStorage.IsFirstLoading;
            IsConnectedToInternet = connectivity.IsConnectedToInternet;
            // Keeps IsConnectedToInternet in sync after construction; the line before sets the
            // starting value.
            connectivity.ConnectionChangedEventHandler += ConnectionChanged;
        }

        /// <summary>
        /// First load of the screen: fetches the first page of DefaultPageSize items with the
        /// default filters. IsLoading is on during the load so LoadMoreCommand does not fire.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            IsLoading = true;
            await LoadData(0, DefaultPageSize);
            IsLoading = false;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
        }

        /// <summary>
        /// async void, so MvvmCross does not wait for the page-view recording or the subscription.
        /// It runs on each appearance, not only the first.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            // Clears the search without running a search, because IsSearchEnable is turned off
            // first and the key change is made with the search command turned off.
            if (_needsToRefresh)
            {
                IsSearchEnable = false;
                SetSearchKeyWithoutChangePropertyNotification(string.Empty);
                _needsToRefresh = false;
            }

            // Resets the idea suggestion sort in the shared context to most recent each time the
            // list shows; ViewChallengeDetailsCommand resets it again after navigating.
            _filterAndSortContext.FilterIdeaSuggestionsRecentOrPopular = ProjectRecentPopularFilter.MostRecent;

            await _pageViewsRecorder.RecordPageView(null, null, PageType.S1ProjectList);

            // Reads the current state again in case a connectivity change happened while the view
            // was hidden.
            IsConnectedToInternet = _connectivity.IsConnectedToInternet;

            // The messenger is resolved on each appearance and the token is kept in a field.
            // MvvmCross messenger subscriptions last only while their token is referenced.
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            // Chip close buttons send CloseSelectedFilterMessage, and RemoveSelectedFilter handles
            // it. Each appearance subscribes again and ViewDisappeared removes it, so a hidden
            // view does not react.
            _tokenDeleteSelectedFilter = _messenger.Subscribe<CloseSelectedFilterMessage>(RemoveSelectedFilter);
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();

            // Both checks are needed because ViewDisappeared can run before any ViewAppeared has
            // set these fields.
            if (_messenger != null && _tokenDeleteSelectedFilter != null)
            {
                _messenger.Unsubscribe<CloseSelectedFilterMessage>(_tokenDeleteSelectedFilter);
            }
        }

        /// <summary>
        /// Fetches one page of challenges without a search key and either replaces the list (start
        /// 0) or adds to it (start &gt; 0). pullFromServer is not sent in the request; it only
        /// changes the early-return check below.
        /// </summary>
        private async Task LoadData(int start = 0, int count = DefaultPageSize, bool pullFromServer = false, bool needReload = false)
        {
            // In search mode, paging and refreshes belong to SearchChallenge, so a browse load
            // would mix in results that do not match the key. Pass needReload to force the load.
            if (IsSearchEnable && !needReload)
            {
                return;
            }

            // Hides the empty-state view while the request runs. It is set again from the result
            // below.
            IsZeroStateHidden = true;
            IsLoadingData = true;
            // The caller's pullFromServer request counts only when the app service is reachable.
            // If not, the value becomes false and the paging guard below can stop the call.
            pullFromServer = pullFromServer && await _connectivity.IsAppServiceReachable();
            //do not overload server if we don't have internet, return
            if (!HasMoreItemsToLoad && !pullFromServer && start != 0)
            {
                // Reached when a later page (start > 0) is asked for after the server said there
                // is no next page and no reachable server pull was asked for. A start of 0 always
                // loads, so refreshes are never blocked here.
                IsLoadingData = false;
                return;
            }

            try
            {
                // Uses the same specification shape as SearchChallenge but with an empty
                // SearchQuery. Example: start 20 and count 10 send Skip 20 and Take 10, which is
                // the third page of ten.
                var challengesListSpecification = new ProjectsSearchSpecification
                {
                    ProjectsViewType = ProjectsViewType.Tiles,
                    RecentPopularFilter = RecentPopularFilter,
                    SearchQuery = "",
                    Pagination = new PagingModel()
                    {
                        Skip = start,
                        Take = count
                    },
                    ProjectType = _projectType.ToArray(),
                    ProjectFlowType = _projectFlowTypeFilter.ToArray(),
                    ProjectAccessType = _projectAccessType,
                    RelatedToMe = _relatedToMeFilter.ToArray(),
                    ProjectStatus = _projectStatusFilter.ToArray(),
                    ProjectStage = _projectStageFilter.ToArray(),
                    Categories = _categories.Select(x => x.Id.ToString()).ToArray(),
                    RelatedTo = _relatedToFilters.ToArray(),
                    Users = _users.ToArray(),
                    Teams = _teams.ToArray(),
                    DateRange = new DateRangeModified() { Index = 0 }
                };

                // The request is sent before the list is cleared. If it throws, the catch runs and
                // the cells already shown stay in place.
                var challengeDetails = await _challengeDm.LoadChallengeIdentifiers(challengesListSpecification);
                if (start == 0)
                {
                    // Removes items one by one from the end, so each index still points at an
                    // existing item while the count drops.
                    for (var i = Challenges.Count - 1; i >= 0; i--)
                    {
                        Challenges.Remove(Challenges[i]);
                    }
                    _lastActiveCell = null;
                }

                // An empty or null page does not change HasMoreItemsToLoad or Facets; only the
                // empty-state flag is updated.
                if (challengeDetails.Items != null && challengeDetails.Items.Any())
                {
                    this.HasMoreItemsToLoad = challengeDetails.HasNext;
                    // Turns off change notifications while the page's cells are added. They are
                    // turned back on after the loop.
                    Challenges.SupressNotification = true;
                    foreach (var challenge in challengeDetails.Items)
                    {
                        ThinkItemCellViewModel cell = new ThinkItemCellViewModel(challenge);
                        Challenges.Add(cell);
                    }

                    // Facets are taken from the newest non-empty page, including pages after the
                    // first.
                    Facets = challengeDetails.Facets;
                    Challenges.SupressNotification = false;

                    // The page had items, so the list is not empty and this sets the flag to true.
                    IsZeroStateHidden = Challenges.Count != 0;
                }
                else
                {
                    // Shows the empty-state view whenever a page comes back empty, whether or not
                    // start is 0.
                    IsZeroStateHidden = false;
                }

                // True when the sort is Recent and there are no stage, status or related-to-me
                // filters. Flow type, access type and category filters are not part of this check.
                var newfilterExists = RecentPopularFilter == OrderBySearchState.Recent &&
                                      _projectStageFilter.Count == 0 && _projectStatusFilter.Count == 0 &&
                                      _relatedToMeFilter.Count == 0;

                // Turns search off only when the list is empty and no such filter is set. Example:
                // zero challenges with the default sort and no filters gives false; zero
                // challenges with one status filter gives true.
                CanSearch = Challenges.Count > 0 || !newfilterExists;
                IsLoadingData = false;
                EverythingIsOk = true;
                IsNoSearchResultHidden = true;
            }
            catch (Exception ex)
            {
                // Any failure, whether in the request or while building cells, is logged and shown
                // through EverythingIsOk being false instead of being rethrown.
                Logger.LogError(ex);
                EverythingIsOk = false;
                IsLoadingData = false;
            }
        }

        /// <summary>
        /// Starts an async reload of the first page and returns before it finishes, because the
        /// work is queued on the main thread.
        /// </summary>
        public void InitialRefresh(bool pullFromServer, bool shouldScrollToTop = false)
        {
            InvokeOnMainThread(async () =>
            {
                IsLoading = true;
                // Resets paging so LoadMore works again after the new first page, whatever the
                // previous filter set had reported.
                this.HasMoreItemsToLoad = true;
                await LoadData(0, DefaultPageSize, pullFromServer);

                // OnFilterApplied is raised only after the reload finishes, so the view scrolls to
                // the top over the new contents.
                if (shouldScrollToTop)
                {
                    OnFilterApplied?.Invoke();
                }

                IsLoading = false;
            });
        }

        /// <summary>
        /// Only stops the search command from running. SetProperty still raises PropertyChanged for
        /// SearchKey, and the shared context still gets the key.
        /// </summary>
        public void SetSearchKeyWithoutChangePropertyNotification(string searchKey)
        {
            // Turned off for this single assignment; the setter turns it back on itself, and the
            // line after this one does the same.
            _needExecuteSearchCommand = false;
            SearchKey = searchKey;
            _needExecuteSearchCommand = true;
        }

        #region ICommands
        public event Action OnSystemWakesUp;
        public event Action OnFilterApplied;
        public event Action OnHideKeyboard;
        public event Action OnFilterUpdated;
        public event Action<bool> OnOpenSearchField;

        /// <summary>
        /// Handles the close action of one chip: it removes the chip, takes its value out of the
        /// matching filter state, then reloads from the first page. Unlike SetSelectedFilters, it
        /// does not rebuild the other chips.
        /// </summary>
        private void RemoveSelectedFilter(CloseSelectedFilterMessage message)
        {
            // Expects the message sender to be the GenericFilter chip; its TypeFilter tells which
            // filter state to change below.
            var selectedFilter = message.Sender as GenericFilter;
            SelectedFilters.Remove(selectedFilter);

            // Closing the sort chip puts the sort back to Recent. A Recent chip never exists,
            // because SetSelectedFilters adds none for it.
            if (selectedFilter.TypeFilter == typeof(OrderBySearchState))
            {
                if ((OrderBySearchState)selectedFilter.SelectedFilter != OrderBySearchState.Recent)
                {
                    SelectedFilters.Remove(selectedFilter);
                    RecentPopularFilter = OrderBySearchState.Recent;
                }
            }

            // Each block below removes the chip's value from its list only if the value is there.
            // The extra SelectedFilters.Remove calls have nothing left to remove, because the chip
            // was already removed above.
            if (selectedFilter.TypeFilter == typeof(ProjectFlowType))
            {
                if (_projectFlowTypeFilter.Contains(((ProjectFlowType)selectedFilter.SelectedFilter)))
                {
                    _projectFlowTypeFilter.Remove((ProjectFlowType)selectedFilter.SelectedFilter);
                    SelectedFilters.Remove(selectedFilter);
                }
            }

            // Stage values are stored as short in the list, so the chip's value is unboxed as
            // short for the lookup.
            if (selectedFilter.TypeFilter == typeof(ChallengePhases))
            {
                if (_projectStageFilter.Contains((short)selectedFilter.SelectedFilter))
                {
                    _projectStageFilter.Remove((short)selectedFilter.SelectedFilter);
                    SelectedFilters.Remove(selectedFilter);
                }
            }

            if (selectedFilter.TypeFilter == typeof(ProjectStatusFilter))
            {
                if (_projectStatusFilter.Contains((ProjectStatusFilter)selectedFilter.SelectedFilter))
                {
                    _projectStatusFilter.Remove((ProjectStatusFilter)selectedFilter.SelectedFilter);
                    SelectedFilters.Remove(selectedFilter);
                }
            }

            if (selectedFilter.TypeFilter == typeof(RelatedToMeFilter))
            {
                if (_relatedToMeFilter.Contains((RelatedToMeFilter)selectedFilter.SelectedFilter))
                {
                    _relatedToMeFilter.Remove((RelatedToMeFilter)selectedFilter.SelectedFilter);
                    SelectedFilters.Remove(selectedFilter);
                }
            }

            if (selectedFilter.TypeFilter == typeof(Category))
            {
                if (_categories.Contains((Category)selectedFilter.SelectedFilter))
                {
                    _categories.Remove((Category)selectedFilter.SelectedFilter);
                    SelectedFilters.Remove(selectedFilter);
                }
            }

            if (selectedFilter.TypeFilter == typeof(ProjectAccessTypes))
            {
                // XOR turns off the bits of the closed chip's value. Example: a state of Internal
                // | External with the External chip closed leaves Internal. Closing the same value
                // again would turn its bits back on.
                _projectAccessType ^= (ProjectAccessTypes)selectedFilter.SelectedFilter;
            }


            // SelectedFilters changed above, so the computed visibility flag has to be raised by
            // hand.
            RaisePropertyChanged(() => IsSelectedFiltersVisible);
            OnFilterUpdated?.Invoke();
            // Passes the public Current* values, not the private lists this method just changed.
            _filterAndSortContext.SetChallengeFiterAndSortContext(CurrentSortBy, CurrentFilterByState, CurrentFilterBy, CurrentFilterByShare, CurrentCategoryFilter);
            // Reloads from the first page with no server pull, and scrolls to the top when the
            // reload finishes.
            InitialRefresh(false, true);
        }

        /// <summary>
        /// Applies filters chosen elsewhere: the model's stage, status and related-to-me lists and
        /// its access type replace the current ones, and categories are cleared. Sort and flow type
        /// filters keep their values. A null model changes nothing.
        /// </summary>
        public void FilterFromDashboard(FilterModel filterModel, List<ChallengeRelatedFilter> filterRelatedToMe)
        {
            if (filterModel != null)
            {
                // The fields now refer to the model's own list objects, so later edits here or by
                // the caller affect both.
                _projectAccessType = filterModel.ProjectAccessType;
                _projectStageFilter = filterModel.ProjectStageFilter;
                _projectStatusFilter = filterModel.ProjectStatusFilter;
                _relatedToMeFilter = filterModel.RelatedToMeFilter;
                _categories = new List<Category>();
                // Rebuilds the chips and starts the first-page reload.
                SetSelectedFilters();
            }
        }

        /// <summary>
        /// A new command object is created each time the property is read. The guard turns the call
        /// away while any load is running or after the server has said there is no next page.
        /// </summary>
        public ICommand LoadMoreCommand =>
            new MvxCommand(async () =>
            {
                // Checks all three loading flags, so a scroll to the bottom during an initial
                // load, a refresh or another page load does nothing.
                if (!IsLoading && !IsLoadingMore && !IsLoadingData && HasMoreItemsToLoad)
                {
                    IsLoadingMore = true;
                    await LoadMore(null);
                    IsLoadingMore = false;
                }
            });

        /// <summary>
        /// Command that fires when used for loading new data. Requests users Challenge list from server to get new items
        /// </summary>
        public async Task LoadMore(Action Callback)
        {
            // LoadMore called directly by the view skips the command's guard, so this check is
            // what stops overlapping loads.
            if (!IsLoadingData)
            {
                if (IsSearchEnable)
                {
                    // The current number of cells is the skip offset. Example: 20 cells loaded
                    // gives a search with Skip 20 and Take 10.
                    await SearchChallenge(_searchKey, this.Challenges.Count, DefaultPageSize);
                }
                else
                {
                    // Browse paging uses the same offset rule; if the server has said there is no
                    // next page, LoadData returns at its paging guard.
                    await LoadData(this.Challenges.Count, DefaultPageSize, false);
                }
            }

            // The callback runs even when no load started, so the view can always end its loading
            // indicator.
            Callback?.Invoke();
        }

        /// <summary>
        /// Fires when connectivity changes
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event argument</param>
        private void ConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            // Runs on the service's event; the bound property updates the view.
            IsConnectedToInternet = e.IsConnectedToInternet;
        }

        /// <summary>
        /// Command that fires when need searching for new challenges
        /// </summary>
        public ICommand SearchChallengeCommand =>
            new MvxCommand<string>(async key =>
            {
                try
                {
                    // The field is written directly so SearchKey is not raised and no second
                    // search starts; SearchChallenge then loads from the first page.
                    _searchKey = key;
                    await SearchChallenge(key);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                }
            });

        /// <summary>
        /// Search challenges
        /// </summary>
        /// <param name="key">Keyword for search</param>
        /// <returns>Void object</returns>
        private async Task SearchChallenge(string key, int start = 0, int count = DefaultPageSize)
        {
            // Skips the request when a previous search found nothing and the new key contains that
            // key. Example: "abc" returned 0 items, so "abcd" is not sent. The check runs before
            // the semaphore and also applies to paging calls.
            if (!string.IsNullOrEmpty(previousSearchOperationResult.Key)
                && key.Contains(previousSearchOperationResult.Key)
                && previousSearchOperationResult.Value == 0)
            {
                return;
            }

            // Waits for any other running search, across all instances, before sending this one.
            await _semaphoreSlim.WaitAsync();
            IsLoadingData = true;
            try
            {
                // Same specification as LoadData except that SearchQuery carries the key.
                var challengesListSpecification = new ProjectsSearchSpecification
                {
                    ProjectsViewType = ProjectsViewType.Tiles,
                    RecentPopularFilter = RecentPopularFilter,
                    SearchQuery = key,
                    Pagination = new PagingModel()
                    {
                        Skip = start,
                        Take = count
                    },
                    ProjectType = _projectType.ToArray(),
                    ProjectFlowType = _projectFlowTypeFilter.ToArray(),
                    ProjectAccessType = _projectAccessType,
                    RelatedToMe = _relatedToMeFilter.ToArray(),
                    ProjectStatus = _projectStatusFilter.ToArray(),
                    ProjectStage = _projectStageFilter.ToArray(),
                    Categories = _categories.Select(x => x.Id.ToString()).ToArray(),
                    RelatedTo = _relatedToFilters.ToArray(),
                    Users = _users.ToArray(),
                    Teams = _teams.ToArray(),
                    DateRange = new DateRangeModified() { Index = 0 }
                };

                var challengeDetails = await _challengeDm.LoadChallengeIdentifiers(challengesListSpecification);

                var challengesListToShow = challengeDetails.Items.ToList();
                var challengeFilteredList = new List<ThinkItemCellViewModel>();

                // Records this key with the item count of this page only, so a later page that
                // comes back empty also marks the key as having no results.
                previousSearchOperationResult = new KeyValuePair<string, int>(key, challengeDetails.Items.ToList().Count);

                // The cells are built before the list is touched, so a failure while building them
                // leaves the shown list unchanged.
                foreach (var item in challengesListToShow)
                {
                    challengeFilteredList.Add(new ThinkItemCellViewModel(item));
                }

                // Clear replaces the whole list at once, unlike the item-by-item removal in
                // LoadData.
                if (start == 0)
                {
                    Challenges.Clear();
                }

                // Unlike LoadData, HasNext is applied even when the page is empty.
                HasMoreItemsToLoad = challengeDetails.HasNext;
                Challenges.AddRange(challengeFilteredList);
                // In search mode the empty-state view is always shown as hidden-false here; the
                // no-results view below is used instead.
                IsZeroStateHidden = Challenges.Count > 0 && IsSearchEnable == false;

                IsLoadingData = false;
                EverythingIsOk = true;
                // The no-results view shows only in search mode with an empty list. Example:
                // search on and zero cells gives false, so it is shown; search off gives true in
                // every case.
                IsNoSearchResultHidden = IsSearchEnable == false || Challenges.Count > 0;
            }
            catch (Exception e)
            {
                Logger.LogError(e);
                // On failure the no-results view is hidden, so an error is not shown as an empty
                // search.
                IsNoSearchResultHidden = true;
                EverythingIsOk = false;
                IsLoadingData = false;
            }
            finally
            {
                // Released in finally so a failed search does not block every later search.
                _semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Command that fires when need refreshing of table with challenges
        /// </summary>
        public ICommand RefreshChallengesCommand =>
            new MvxCommand(async () =>
            {
                // In search mode the pull-to-refresh does nothing, so the browse results do not
                // replace the search results.
                if (!IsSearchEnable)
                {
                    IsLoading = true;
                    await RefreshChallengesAsync(null);
                    IsLoading = false;
                }
            });

        /// <summary>
        /// Refresh challenges table
        /// </summary>
        public async Task RefreshChallengesAsync(Action Callback)
        {
            // Reloads only when the app service can be reached; otherwise the current list is left
            // as is. LoadData checks reachability again because pullFromServer is true.
            if (await _connectivity.IsAppServiceReachable())
            {
                await LoadData(0, DefaultPageSize, true);
            }

            // Runs whether or not a reload happened, so the view can stop its refresh indicator.
            Callback?.Invoke();
        }

        /// <summary>
        /// Open filter page
        /// </summary>
        public ICommand OpenFilterPage =>
        new MvxCommand(async () =>
        {
            // When IsFilterEnable is false the command does nothing. The constructor sets it true
            // and nothing else in this class changes it.
            if (IsFilterEnable)
            {
                // The current filter lists are handed to the filter page as the same objects, not
                // copies, along with the facets from the last load.
                var transmittingTuple = new Tuple<FiltersTransferModel, IDictionary<string, IList<FacetValue>>>(new FiltersTransferModel()
                {
                    OrderBySearchStateFilter = RecentPopularFilter,
                    ProjectFlowTypeFilter = _projectFlowTypeFilter,
                    ProjectStageFilter = _projectStageFilter,
                    ProjectStatusFilter = _projectStatusFilter,
                    ProjectAccessTypeFilter = _projectAccessType,
                    RelatedToMeFilter = _relatedToMeFilter,
                    CategoriesFilter = _categories,
                }, Facets);

                // Waits until the filter page closes and returns its result. Null means no filters
                // were applied.
                var filters = await _navigationService.Navigate<FilterViewModel, Tuple<FiltersTransferModel, IDictionary<string, IList<FacetValue>>>, FiltersTransferModel>(transmittingTuple);

                // On a null result the chips are taken as the record of the applied filters: each
                // chip's value is added back into its list when it is missing. Nothing is removed,
                // and no reload is started.
                if (filters == null)
                {
                    if (SelectedFilters.Count > 0)
                    {
                        foreach (var item in SelectedFilters)
                        {
                            if (item.TypeFilter == typeof(OrderBySearchState)
                                && RecentPopularFilter != (OrderBySearchState)item.SelectedFilter)
                            {
                                // The sort goes back to the value shown by the sort chip, if there
                                // is one.
                                RecentPopularFilter = (OrderBySearchState)item.SelectedFilter;
                            }

                            if (item.TypeFilter == typeof(ProjectFlowType))
                            {
                                if (!_projectFlowTypeFilter.Contains(((ProjectFlowType)item.SelectedFilter)))
                                {
                                    _projectFlowTypeFilter.Add((ProjectFlowType)item.SelectedFilter);
                                }
                            }

                            if (item.TypeFilter == typeof(ChallengePhases))
                            {
                                if (!_projectStageFilter.Contains(((short)item.SelectedFilter)))
                                {
                                    _projectStageFilter.Add((short)item.SelectedFilter);
                                }
                            }

                            if (item.TypeFilter == typeof(ProjectStatusFilter))
                            {
                                if (!_projectStatusFilter.Contains(((ProjectStatusFilter)item.SelectedFilter)))
                                {
                                    _projectStatusFilter.Add((ProjectStatusFilter)item.SelectedFilter);
                                }
                            }

                            if (item.TypeFilter == typeof(RelatedToMeFilter))
                            {
                                if (!_relatedToMeFilter.Contains(((RelatedToMeFilter)item.SelectedFilter)))
                                {
                                    _relatedToMeFilter.Add((RelatedToMeFilter)item.SelectedFilter);
                                }
                            }

                            if (item.TypeFilter == typeof(Category))
                            {
                                if (!_categories.Contains(((Category)item.SelectedFilter)))
                                {
                                    _categories.Add((Category)item.SelectedFilter);
                                }
                            }


                            if (item.TypeFilter == typeof(ProjectAccessTypes)
                                && _projectAccessType != (ProjectAccessTypes)item.SelectedFilter)
                            {
                                // OR adds the chip's access bits back into the current access
                                // type.
                                _projectAccessType |= (ProjectAccessTypes)item.SelectedFilter;
                            }
                        }
                    }

                    return;
                }

                // Applying filters leaves search mode, so the reload below, started by
                // SetSelectedFilters, is a browse load.
                IsSearchEnable = false;

                // Each field now refers to the list object returned by the filter page.
                RecentPopularFilter = filters.OrderBySearchStateFilter;
                _projectFlowTypeFilter = filters.ProjectFlowTypeFilter;
                _projectStageFilter = filters.ProjectStageFilter;
                _projectStatusFilter = filters.ProjectStatusFilter;
                _projectAccessType = filters.ProjectAccessTypeFilter;
                _relatedToMeFilter = filters.RelatedToMeFilter;
                _categories = filters.CategoriesFilter;
                SetSelectedFilters();

                // The OnFilterUpdated event is raised only when the device's OS value equals its
                // default value.
                if (_device.OS == default)
                {
                    OnFilterUpdated.Invoke();
                }
            }
        });

        /// <summary>
        /// Set selected filters
        /// </summary>
        private void SetSelectedFilters()
        {
            // Rebuilds every chip from the current filter state in this order: sort, flow type,
            // stage, status, access type, related-to-me and category. Each call ends with a
            // first-page reload.
            SelectedFilters.Clear();

            if (RecentPopularFilter != OrderBySearchState.Recent)
            {
                // The label is "MOST" plus two spaces and the enum name, all upper case.
                SelectedFilters.Add(new GenericFilter()
                {
                    TypeFilter = typeof(OrderBySearchState),
                    SelectedFilter = RecentPopularFilter,
                    FilterName = $"Most  {RecentPopularFilter.ToString()}".ToUpper()
                });
            }

            // Four flow types get labels with spaces; any other flow type uses its enum name. All
            // labels are upper-cased.
            if (_projectFlowTypeFilter.Count > 0)
            {
                foreach (var item in _projectFlowTypeFilter)
                {
                    var filterName = item.ToString();
                    if (item.ToString().Equals(ProjectFlowType.IdeationChallenge.ToString()))
                    {
                        filterName = "Ideation Challenge";
                    }

                    if (item.ToString().Equals(ProjectFlowType.ProblemFraming.ToString()))
                    {
                        filterName = "Problem Framing";
                    }

                    if (item.ToString().Equals(ProjectFlowType.OpenChallenge.ToString()))
                    {
                        filterName = "Open Challenge";
                    }

                    if (item.ToString().Equals(ProjectFlowType.IdeaBank.ToString()))
                    {
                        filterName = "Idea Bank";
                    }

                    SelectedFilters.Add(new GenericFilter()
                    {
                        TypeFilter = typeof(ProjectFlowType),
                        SelectedFilter = item,
                        FilterName = filterName.ToUpper()
                    });
                }
            }

            // Stage values are stored as short and shown as ChallengePhases names. These labels
            // are not upper-cased.
            if (_projectStageFilter.Count > 0)
            {
                foreach (var item in _projectStageFilter)
                {
                    // The chip's value is boxed as ChallengePhases, while RemoveSelectedFilter
                    // unboxes it as short.
                    SelectedFilters.Add(new GenericFilter()
                    {
                        TypeFilter = typeof(ChallengePhases),
                        SelectedFilter = (ChallengePhases)item,
                        FilterName = ((ChallengePhases)item).ToString()
                    });
                }
            }

            // Status chips use the enum name as it is, without upper-casing.
            if (_projectStatusFilter.Count > 0)
            {
                foreach (var item in _projectStatusFilter)
                {
                    SelectedFilters.Add(new GenericFilter()
                    {
                        TypeFilter = typeof(ProjectStatusFilter),
                        SelectedFilter = item,
                        FilterName = $"{item.ToString()}"
                    });
                }
            }

            // A single access type gives one chip; a pair of flags gives one chip per flag; All
            // gives three chips. A value that matches no case adds no chip.
            if (_projectAccessType != ProjectAccessTypes.None)
            {
                switch (_projectAccessType)
                {
                    case ProjectAccessTypes.Internal:
                    case ProjectAccessTypes.External:
                    case ProjectAccessTypes.Private:
                        SelectedFilters.Add(new GenericFilter()
                        {
                            TypeFilter = typeof(ProjectAccessTypes),
                            SelectedFilter = _projectAccessType,
                            FilterName = _projectAccessType.ToString()
                        });
                        break;
                    // The pair is shown as two chips so each one can be closed alone; closing one
                    // XORs that single flag out in RemoveSelectedFilter.
                    case ProjectAccessTypes.Internal | ProjectAccessTypes.External:
                        SelectedFilters.Add(new GenericFilter()
                        {
                            TypeFilter = typeof(ProjectAccessTypes),
                            SelectedFilter = ProjectAccessTypes.External,
                            FilterName = ProjectAccessTypes.External.ToString()
                        });

                        SelectedFilters.Add(new GenericFilter()
                        {
                            TypeFilter = typeof(ProjectAccessTypes),
                            SelectedFilter = ProjectAccessTypes.Internal,
                            FilterName = ProjectAccessTypes.Internal.ToString()
                        });
                        break;
                    case ProjectAccessTypes.Internal | ProjectAccessTypes.Private:
                        SelectedFilters.Add(new GenericFilter()
                        {
                            TypeFilter = typeof(ProjectAccessTypes),
                            SelectedFilter = ProjectAccessTypes.Internal,
                            FilterName = ProjectAccessTypes.Internal.ToString()
                        });

                        SelectedFilters.Add(new GenericFilter()
                        {
                            TypeFilter = typeof(ProjectAccessTypes),
                            SelectedFilter = ProjectAccessTypes.Private,
                            FilterName = ProjectAccessTypes.Private.ToString()
                        });
                        break;
                    case ProjectAccessTypes.External | ProjectAccessTypes.Private:
                        SelectedFilters.Add(new GenericFilter()
                        {
                            TypeFilter = typeof(ProjectAccessTypes),
                            SelectedFilter = ProjectAccessTypes.Private,
                            FilterName = ProjectAccessTypes.Private.ToString()
                        });

                        SelectedFilters.Add(new GenericFilter()
                        {
                            TypeFilter = typeof(ProjectAccessTypes),
                            SelectedFilter = ProjectAccessTypes.External,
                            FilterName = ProjectAccessTypes.External.ToString()
                        });
                        break;
                    // All is a case of its own here, separate from each two-flag pair above, and
                    // is shown as the Private, External and Internal chips.
                    case ProjectAccessTypes.All:
                        SelectedFilters.Add(new GenericFilter()
                        {
                            TypeFilter = typeof(ProjectAccessTypes),
                            SelectedFilter = ProjectAccessTypes.Private,
                            FilterName = ProjectAccessTypes.Private.ToString()
                        });

                        SelectedFilters.Add(new GenericFilter()
                        {
                            TypeFilter = typeof(ProjectAccessTypes),
                            SelectedFilter = ProjectAccessTypes.External,
                            FilterName = ProjectAccessTypes.External.ToString()
                        });

                        SelectedFilters.Add(new GenericFilter()
                        {
                            TypeFilter = typeof(ProjectAccessTypes),
                            SelectedFilter = ProjectAccessTypes.Internal,
                            FilterName = ProjectAccessTypes.Internal.ToString()
                        });

                        break;
                }
            }

            // Related-to-me chips get short labels such as "Creator". The AsCanJoin label depends
            // on the user's role. All labels are upper-cased.
            if (_relatedToMeFilter.Count > 0)
            {
                foreach (var item in _relatedToMeFilter)
                {
                    var filterName = item.ToString();
                    if (item.ToString().Equals(RelatedToMeFilter.AsCreator.ToString()))
                    {
                        filterName = "Creator";
                    }

                    if (item.ToString().Equals(RelatedToMeFilter.AsResponsible.ToString()))
                    {
                        filterName = "Responsible";
                    }

                    if (item.ToString().Equals(RelatedToMeFilter.AsShared.ToString()))
                    {
                        filterName = "Shared";
                    }

                    if (item.ToString().Equals(RelatedToMeFilter.AsCanJoin.ToString()))
                    {
                        // Users with the VPofInnovations role see "Unrelated" for this filter;
                        // everyone else sees "Can Join".
                        filterName = _userContext.Roles.Any(r => r == "VPofInnovations") ? "Unrelated" : "Can Join";
                    }

                    SelectedFilters.Add(new GenericFilter()
                    {
                        TypeFilter = typeof(RelatedToMeFilter),
                        SelectedFilter = item,
                        FilterName = filterName.ToUpper()
                    });
                }
            }

            // Category chips are labelled with the category name in upper case and carry the
            // Category object as their value.
            if (_categories.Count > 0)
            {
                foreach (var item in _categories)
                {
                    SelectedFilters.Add(new GenericFilter()
                    {
                        TypeFilter = typeof(Category),
                        SelectedFilter = item,
                        FilterName = item.Name.ToString().ToUpper()
                    });
                }
            }

            // The chips were rebuilt, so the computed visibility flag has to be raised here.
            RaisePropertyChanged(() => IsSelectedFiltersVisible);
            _filterAndSortContext.SetChallengeFiterAndSortContext(CurrentSortBy, CurrentFilterByState, CurrentFilterBy, CurrentFilterByShare, CurrentCategoryFilter);
            // Every path that rebuilds the chips, from the filter page or the dashboard, reloads
            // the first page and scrolls to the top.
            InitialRefresh(false, true);
        }

        /// <summary>
        /// Opens the detail screen for a tapped cell, once at a time, and saves the search key so
        /// it is still there after the user comes back.
        /// </summary>
        public ICommand ViewChallengeDetailsCommand =>
            new MvxCommand<ThinkItemCellViewModel>(async challengeItem =>
            {
                try
                {
                    // Turns away taps while an earlier navigation has not finished.
                    if (!isNavigationBusy)
                    {
                        isNavigationBusy = true;
                        // The search key goes into the shared context before leaving, so it can be
                        // restored later.
                        _filterAndSortContext.ChallengeSearchKey = SearchKey;
                        OnHideKeyboard?.Invoke();

                        // The parameter carries the challenge id plus an idea details object whose
                        // parent challenge is the cell's challenge, so the detail screen has the
                        // challenge data without loading it first.
                        var challenge = new ChallengeDetailNavigationParameter(challengeItem.Challenge.Id);
                        challenge.PublishedIdea = new IdeaExtendedDetails();
                        challenge.PublishedIdea.ParentChallenge = challengeItem.Challenge;

                        // Waits for the navigation call to finish before the code below records
                        // the cell and clears the busy flag.
                        await _navigationService.Navigate<ChallengeDetailsViewModel, ChallengeDetailNavigationParameter>(challenge);

                        // Recorded only after a navigation that did not throw.
                        _lastActiveCell = challengeItem;
                        _filterAndSortContext.FilterIdeaSuggestionsRecentOrPopular = ProjectRecentPopularFilter.MostRecent;
                        // Cleared only on the success path; if navigation throws, the flag stays
                        // true.
                        isNavigationBusy = false;
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                }
            });
        #endregion
    }
}
