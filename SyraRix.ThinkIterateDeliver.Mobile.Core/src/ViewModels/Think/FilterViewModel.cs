/*
 * Backs a filter and sort screen for challenge lists. It receives a filter model and search facet
 * counts, lets the user toggle sort order, flow type, stage, status, access type, relation-to-me
 * and category filters, and hands the edited model back when it closes. Prepare must run first: it
 * seeds the working filter fields from the incoming model, stores the facets and sets role-based
 * row visibility. Initialize then loads category groups, marks the ones already chosen, turns each
 * facet into display counts and raises OnFiltersSet. Category taps arrive as messenger messages
 * while the view is shown, and Complete copies the working fields into the model and closes with
 * it as the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Categories;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Filters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think
{
    /// <summary>
    /// The navigation parameter pairs the filter model with facet lists keyed by search field name;
    /// the result returned on close is that same filter model.
    /// </summary>
    public class FilterViewModel : BaseViewModel<Tuple<FiltersTransferModel, IDictionary<string, IList<FacetValue>>>, FiltersTransferModel>
    {
        public Action<OrderBySearchState> OnSetSort;
        public Action<ChallengePhases> OnSetFilter;
        public Action<ChallengeProgressFilter> OnSetStateFilter;
        /// <summary>
        /// Raised with the current filter model at the end of Initialize and after a reset, so the
        /// view can redraw its selections from it.
        /// </summary>
        public Action<FiltersTransferModel> OnFiltersSet;

        /// <summary>
        /// Sort choice being edited; it reaches the model only through Complete or the reset
        /// command.
        /// </summary>
        private OrderBySearchState _orderBySearchStateFilter;

        /// <summary>
        /// Flag-combined access filter; SetProjectAccessTypeFilter toggles single flags in it with
        /// XOR and OR.
        /// </summary>
        private ProjectAccessTypes _projectAccessTypeFilter;
        private FiltersTransferModel _filtersTransferModel;
        /// <summary>
        /// Categories picked so far, always matched by Id; it can be null until Prepare supplies a
        /// list or a category message creates one.
        /// </summary>
        private List<Category> _currentCategoresFilter;
        private readonly IMvxNavigationService _navigationService;
        private readonly IUserContext _userContext;
        private readonly INamingService _namingService;
        /// <summary>
        /// Checked before the category fetch, which is skipped entirely when the app service cannot
        /// be reached.
        /// </summary>
        private readonly IConnectivityService _connectivityService;
        private readonly IChallengeCategoryService _categoryService;
        /// <summary>
        /// Resolved from the IoC container in the constructor rather than passed in like the other
        /// services.
        /// </summary>
        private IMvxMessenger _messenger;
        /// <summary>
        /// Holds the subscription made in ViewAppearing so ViewDisappeared can remove exactly that
        /// subscription.
        /// </summary>
        private MvxSubscriptionToken _tokenFilterCategorySelected;
        /// <summary>
        /// Raised after LoadCategoryGroups has filled CategoryGroups; it is not raised when the
        /// service is unreachable or when the fetch fails.
        /// </summary>
        public event Action OnLoadCriterias;
        private string _learnTitle;
        public string LearnTitle
        {
            get => _learnTitle;
            set => SetProperty(ref _learnTitle, value);
        }

        private string _ideateTitle;
        public string IdeateTitle
        {
            get => _ideateTitle;
            set => SetProperty(ref _ideateTitle, value);
        }

        private string _voteTitle;
        public string VoteTitle
        {
            get => _voteTitle;
            set => SetProperty(ref _voteTitle, value);
        }

        private string _experimentTitle;
        public string ExperimentTitle
        {
            get => _experimentTitle;
            set => SetProperty(ref _experimentTitle, value);
        }

        /// <summary>
        /// Facet lists keyed by search field name, such as projectFlowType or challengeStateId; set
        /// in Prepare and read once in Initialize, where a null value skips every count update.
        /// </summary>
        IDictionary<string, IList<FacetValue>> Facets { get; set; }
        /// <summary>
        /// Filled by LoadCategoryGroups with groups that have at least one category; the reset
        /// command only clears the selection flags on its items.
        /// </summary>
        public ExtendedObservableCollection<CategoryGroup> CategoryGroups { get; set; }

        private bool _isCategoryGroupsLoading;
        /// <summary>
        /// These initial lists are replaced in Prepare by the lists held in the incoming model.
        /// </summary>
        private List<ProjectFlowType> _projectFlowTypeFilter = new List<ProjectFlowType>();
        private List<short> _projectStageFilter = new List<short>();
        private List<ProjectStatusFilter> _projectStatusFilter = new List<ProjectStatusFilter>();
        private List<RelatedToMeFilter> _relatedToMeFilter = new List<RelatedToMeFilter>();

        public bool IsCategoryGroupsLoading
        {
            get => _isCategoryGroupsLoading;
            set => SetProperty(ref _isCategoryGroupsLoading, value);
        }

        private short _countCategoryGroups;
        public short CountCategoryGroups
        {
            get => _countCategoryGroups;
            set => SetProperty(ref _countCategoryGroups, value);
        }

        /// <summary>
        /// Each collapsible section keeps an arrow icon and a collapsed flag in step: an up arrow
        /// goes with expanded and a down arrow with collapsed. The ShowHide commands read the icon
        /// to decide which way to flip.
        /// </summary>
        private string _arrowIconSortBy;
        public string ArrowIconSortBy
        {
            get => _arrowIconSortBy;
            set => SetProperty(ref _arrowIconSortBy, value);
        }

        private string _arrowIconSortType;
        public string ArrowIconSortType
        {
            get => _arrowIconSortType;
            set => SetProperty(ref _arrowIconSortType, value);
        }

        private bool _isSortByTypeCollapsed;
        public bool IsSortByTypeCollapsed
        {
            get => _isSortByTypeCollapsed;
            set => SetProperty(ref _isSortByTypeCollapsed, value);
        }

        private bool _isSortByCollapsed;
        public bool IsSortByCollapsed
        {
            get => _isSortByCollapsed;
            set => SetProperty(ref _isSortByCollapsed, value);
        }

        private string _arrowIconSortStage;
        public string ArrowIconSortStage
        {
            get => _arrowIconSortStage;
            set => SetProperty(ref _arrowIconSortStage, value);
        }

        private bool _isSortByStageCollapsed;
        public bool IsSortByStageCollapsed
        {
            get => _isSortByStageCollapsed;
            set => SetProperty(ref _isSortByStageCollapsed, value);
        }

        private string _arrowIconSortStatus;
        public string ArrowIconSortStatus
        {
            get => _arrowIconSortStatus;
            set => SetProperty(ref _arrowIconSortStatus, value);
        }

        private bool _isSortByStatusCollapsed;
        public bool IsSortByStatusCollapsed
        {
            get => _isSortByStatusCollapsed;
            set => SetProperty(ref _isSortByStatusCollapsed, value);
        }

        private string _arrowIconSortAccess;
        public string ArrowIconSortAccess
        {
            get => _arrowIconSortAccess;
            set => SetProperty(ref _arrowIconSortAccess, value);
        }

        private bool _isSortByAccessCollapsed;
        public bool IsSortByAccessCollapsed
        {
            get => _isSortByAccessCollapsed;
            set => SetProperty(ref _isSortByAccessCollapsed, value);
        }

        private string _arrowIconSortRelated;
        public string ArrowIconSortRelated
        {
            get => _arrowIconSortRelated;
            set => SetProperty(ref _arrowIconSortRelated, value);
        }

        private bool _isSortByRelatedCollapsed;
        public bool IsSortByRelatedCollapsed
        {
            get => _isSortByRelatedCollapsed;
            set => SetProperty(ref _isSortByRelatedCollapsed, value);
        }

        public string ResetIconImage => "reset_icon.svg";

        public string ArrowUpIcon => "arrowup_icon16.svg";
        public string ArrowDownIcon => "arrowdown_icon16.svg";

        /// <summary>
        /// Count properties hold facet counts as text for display; each one stays null if its facet
        /// value is missing or carries no count.
        /// </summary>
        private string _ideationProjectsCount;
        public string IdeationProjectsCount
        {
            get => _ideationProjectsCount;
            set => SetProperty(ref _ideationProjectsCount, value);
        }

        private string _hackathonCount;
        public string HackathonCount
        {
            get => _hackathonCount;
            set => SetProperty(ref _hackathonCount, value);
        }

        private string _ideabankCount;
        public string IdeabankCount
        {
            get => _ideabankCount;
            set => SetProperty(ref _ideabankCount, value);
        }

        private string _problemframingCount;
        public string ProblemframingCount
        {
            get => _problemframingCount;
            set => SetProperty(ref _problemframingCount, value);
        }

        private string _brainstormingCount;
        public string BrainstormingCount
        {
            get => _brainstormingCount;
            set => SetProperty(ref _brainstormingCount, value);
        }

        private string _openchallengeCount;
        public string OpenchallengeCount
        {
            get => _openchallengeCount;
            set => SetProperty(ref _openchallengeCount, value);
        }

        private string _learnCount;
        public string LearnCount
        {
            get => _learnCount;
            set => SetProperty(ref _learnCount, value);
        }

        private string _ideateCount;
        public string IdeateCount
        {
            get => _ideateCount;
            set => SetProperty(ref _ideateCount, value);
        }

        private string _voteCount;
        public string VoteCount
        {
            get => _voteCount;
            set => SetProperty(ref _voteCount, value);
        }

        private string _experimentCount;
        public string ExperimentCount
        {
            get => _experimentCount;
            set => SetProperty(ref _experimentCount, value);
        }

        private string _activeCount;
        public string ActiveCount
        {
            get => _activeCount;
            set => SetProperty(ref _activeCount, value);
        }

        private string _urgentCount;
        public string UrgentCount
        {
            get => _urgentCount;
            set => SetProperty(ref _urgentCount, value);
        }

        private string _onHoldCount;

        public string OnHoldCount
        {
            get => _onHoldCount;
            set => SetProperty(ref _onHoldCount, value);
        }

        private string _closedCount;

        public string ClosedCount
        {
            get => _closedCount;
            set => SetProperty(ref _closedCount, value);
        }

        private string _privateCount;
        public string PrivateCount
        {
            get => _privateCount;
            set => SetProperty(ref _privateCount, value);
        }

        private string _internalCount;
        public string InternalCount
        {
            get => _internalCount;
            set => SetProperty(ref _internalCount, value);
        }

        private string _externalCount;
        public string ExternalCount
        {
            get => _externalCount;
            set => SetProperty(ref _externalCount, value);
        }

        /// <summary>
        /// Relation filter rows: Prepare shows the creator and responsible rows only to the two
        /// innovation roles and always shows the participate and can-join rows.
        /// </summary>
        private bool _isRelatedCreatorVisible;
        public bool IsRelatedCreatorVisible
        {
            get => _isRelatedCreatorVisible;
            set => SetProperty(ref _isRelatedCreatorVisible, value);
        }

        private bool _isRelatedResponcibleVisible;
        public bool IsRelatedResponcibleVisible
        {
            get => _isRelatedResponcibleVisible;
            set => SetProperty(ref _isRelatedResponcibleVisible, value);
        }

        private bool _isRelatedPartisipateVisible;
        public bool IsRelatedPartisipateVisible
        {
            get => _isRelatedPartisipateVisible;
            set => SetProperty(ref _isRelatedPartisipateVisible, value);
        }

        private bool _isRelatedCanJoinVisible;
        public bool IsRelatedCanJoinVisible
        {
            get => _isRelatedCanJoinVisible;
            set => SetProperty(ref _isRelatedCanJoinVisible, value);
        }

        private bool _isUnRelatedVisible;
        public bool IsUnRelatedVisible
        {
            get => _isUnRelatedVisible;
            set => SetProperty(ref _isUnRelatedVisible, value);
        }

        /// <summary>
        /// Label for the last relation row, chosen by role in Prepare.
        /// </summary>
        private string _canJoinOrUnrilatedText;
        public string CanJoinOrUnrilatedText
        {
            get => _canJoinOrUnrilatedText;
            set => SetProperty(ref _canJoinOrUnrilatedText, value);
        }

        /// <summary>
        /// Phase titles are read from the naming service here, before any navigation parameter
        /// arrives, so they stay fixed for the view model's lifetime.
        /// </summary>
        public FilterViewModel(
        IMvxNavigationService navigationService,
        IUserContext userContext,
        INamingService namingService,
        IConnectivityService connectivityService,
        IChallengeCategoryService categoryService
        ) : base(navigationService)
        {
            _navigationService = navigationService;
            _userContext = userContext;
            _namingService = namingService;
            _connectivityService = connectivityService;
            _categoryService = categoryService;
            LearnTitle = _namingService.LearnPhaseName;
            IdeateTitle = _namingService.IdeatePhaseName;
            VoteTitle = _namingService.VotePhaseName;
            ExperimentTitle = _namingService.ExperimentPhaseName;
            CategoryGroups = new ExtendedObservableCollection<CategoryGroup>();
            _messenger = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>();
        }

        /// <summary>
        /// Toggles one category in the working category filter when a FilterCategorySelectMessage
        /// arrives; messages whose sender is not a Category are ignored. Membership is by Id: with
        /// categories 4 and 7 selected, a message for 7 leaves only 4, and a second message for 7
        /// adds it back.
        /// </summary>
        private void InvalidateCategoryFilter(FilterCategorySelectMessage message)
        {
            var sender = message.Sender;
            if (!(sender is Category category))
            {
                return;
            }

            // Created on first use when no list is held yet.
            if (_currentCategoresFilter == null)
            {
                _currentCategoresFilter = new List<Category>();
            }
            if (!_currentCategoresFilter.Any(c => c.Id == category.Id))
            {
                _currentCategoresFilter.Add(category);
            }
            else
            {
                // The stored instance is looked up by Id first, because Remove uses the list's own
                // equality, which may not match the instance carried by the message.
                var cat = _currentCategoresFilter.FirstOrDefault(c => c.Id == category.Id);
                _currentCategoresFilter.Remove(cat);
            }
        }

        /// <summary>
        /// Runs after Prepare. It loads category groups with the loading flag raised around the
        /// await, maps each known facet into its count properties, and finally raises OnFiltersSet
        /// with the model received in Prepare. Errors inside the fetch are caught in
        /// LoadCategoryGroups, so they do not stop the count mapping.
        /// </summary>
        public override async Task Initialize()
        {
            IsCategoryGroupsLoading = true;
            await LoadCategoryGroups();
            IsCategoryGroupsLoading = false;
            if (Facets != null)
            {
                // FirstOrDefault over the key-value pairs yields a default pair when the key is
                // absent, and that pair's Value is null, so a missing facet skips this block.
                var projectFlowType = Facets.Where(k => k.Key == "projectFlowType").FirstOrDefault().Value;
                if (projectFlowType != null)
                {
                    foreach (var item in projectFlowType)
                    {
                        // Facet values are matched as text: the enum's numeric value as a string
                        // against the facet value's ToString. If Ideation's number were 2, a facet
                        // value printing as "2" with count 15 sets IdeationProjectsCount to "15",
                        // and with a null count sets it to null. If a value appears twice, the
                        // last entry wins.
                        if (item.value.ToString() == ((int)ProjectFlowType.Ideation).ToString())
                        {
                            IdeationProjectsCount = item.count.HasValue ? item.count.Value.ToString() : null;
                        }
                        if (item.value.ToString() == ((int)ProjectFlowType.Hackathon).ToString())
                        {
                            HackathonCount = item.count.HasValue ? item.count.Value.ToString() : null;
                        }
                        if (item.value.ToString() == ((int)ProjectFlowType.Ideabank).ToString())
                        {
                            IdeabankCount = item.count.HasValue ? item.count.Value.ToString() : null;
                        }
                        if (item.value.ToString() == ((int)ProjectFlowType.Problemframing).ToString())
                        {
                            ProblemframingCount = item.count.HasValue ? item.count.Value.ToString() : null;
                        }
                        if (item.value.ToString() == ((int)ProjectFlowType.Brainstorming).ToString())
                        {
                            BrainstormingCount = item.count.HasValue ? item.count.Value.ToString() : null;
                        }
                        if (item.value.ToString() == ((int)ProjectFlowType.Openchallenge).ToString())
                        {
                            OpenchallengeCount = item.count.HasValue ? item.count.Value.ToString() : null;
                        }
                    }
                }

                // The stage facet is matched against ChallengePhases numbers; only the four phases
                // below have count properties, and any other value is ignored.
                var pStage = Facets.Where(k => k.Key == "challengeSubStageId").FirstOrDefault().Value;
                if (pStage != null)
                {
                    foreach (var item in pStage)
                    {
                        if (item.value.ToString() == ((int)ChallengePhases.Learn).ToString())
                        {
                            LearnCount = item.count.HasValue ? item.count.Value.ToString() : null;
                        }
                        if (item.value.ToString() == ((int)ChallengePhases.Ideate).ToString())
                        {
                            IdeateCount = item.count.HasValue ? item.count.Value.ToString() : null;
                        }
                        if (item.value.ToString() == ((int)ChallengePhases.Vote).ToString())
                        {
                            VoteCount = item.count.HasValue ? item.count.Value.ToString() : null;
                        }
                        if (item.value.ToString() == ((int)ChallengePhases.Experiment).ToString())
                        {
                            ExperimentCount = item.count.HasValue ? item.count.Value.ToString() : null;
                        }
                    }
                }

                // The status facet fills the four ProjectStatusFilter counts by the same numeric
                // text match.
                var projectStatus = Facets.Where(k => k.Key == "challengeStateId").FirstOrDefault().Value;
                if (projectStatus != null)
                {
                    foreach (var item in projectStatus)
                    {
                        if (item.value.ToString() == ((int)ProjectStatusFilter.Active).ToString())
                        {
                            ActiveCount = item.count.HasValue ? item.count.Value.ToString() : null;
                        }
                        if (item.value.ToString() == ((int)ProjectStatusFilter.OnHold).ToString())
                        {
                            OnHoldCount = item.count.HasValue ? item.count.Value.ToString() : null;
                        }
                        if (item.value.ToString() == ((int)ProjectStatusFilter.Closed).ToString())
                        {
                            ClosedCount = item.count.HasValue ? item.count.Value.ToString() : null;
                        }
                        if (item.value.ToString() == ((int)ProjectStatusFilter.Urgent).ToString())
                        {
                            UrgentCount = item.count.HasValue ? item.count.Value.ToString() : null;
                        }
                    }
                }

                // Boolean facet: bool.ToString gives "True" or "False", so a value printing as
                // True fills PrivateCount and one printing as False fills InternalCount. Text in
                // any other form, such as lowercase, matches neither.
                var projectAccessType = Facets.Where(k => k.Key == "challengeIsPrivate").FirstOrDefault().Value;
                if (projectAccessType != null)
                {
                    foreach (var item in projectAccessType)
                    {
                        if (item.value.ToString() == true.ToString())
                        {
                            PrivateCount = item.count.HasValue ? item.count.Value.ToString() : null;
                        }
                        if (item.value.ToString() == false.ToString())
                        {
                            InternalCount = item.count.HasValue ? item.count.Value.ToString() : null;
                        }
                    }
                }

                // Only the true side of the external facet has a count property; a False entry is
                // ignored.
                var projectExternalType = Facets.Where(k => k.Key == "challengeIsExternal").FirstOrDefault().Value;
                if (projectExternalType != null)
                {
                    foreach (var item in projectExternalType)
                    {
                        if (item.value.ToString() == true.ToString())
                        {
                            ExternalCount = item.count.HasValue ? item.count.Value.ToString() : null;
                        }
                    }
                }
            }

            // Raised even when Facets is null, so the view can still reflect the selections that
            // came in with the model.
            OnFiltersSet?.Invoke(_filtersTransferModel);
        }

        /// <summary>
        /// Receives the navigation parameter before Initialize. Item1 is the filter model whose
        /// fields seed the working state, and Item2 holds the facets. Every section starts expanded
        /// with the up arrow.
        /// </summary>
        public override void Prepare(Tuple<FiltersTransferModel, IDictionary<string, IList<FacetValue>>> parameter)
        {
            base.Prepare(parameter);

            // Kept so that Complete and the reset command write back into this same model object
            // and return it.
            _filtersTransferModel = parameter.Item1;
            _orderBySearchStateFilter = _filtersTransferModel.OrderBySearchStateFilter;

            _projectFlowTypeFilter = _filtersTransferModel.ProjectFlowTypeFilter;
            _projectStageFilter = _filtersTransferModel.ProjectStageFilter;
            _projectStatusFilter = _filtersTransferModel.ProjectStatusFilter;
            _projectAccessTypeFilter = _filtersTransferModel.ProjectAccessTypeFilter;
            _relatedToMeFilter = _filtersTransferModel.RelatedToMeFilter;
            _currentCategoresFilter = _filtersTransferModel.CategoriesFilter;

            Facets = parameter.Item2;

            ArrowIconSortBy = ArrowUpIcon;
            IsSortByCollapsed = false;

            ArrowIconSortType = ArrowUpIcon;
            IsSortByTypeCollapsed = false;

            ArrowIconSortStage = ArrowUpIcon;
            IsSortByStageCollapsed = false;

            ArrowIconSortStatus = ArrowUpIcon;
            IsSortByStatusCollapsed = false;

            ArrowIconSortAccess = ArrowUpIcon;
            IsSortByAccessCollapsed = false;

            ArrowIconSortRelated = ArrowUpIcon;
            IsSortByRelatedCollapsed = false;

            // Role checks compare exact strings against the user's role list.
            IsRelatedCreatorVisible = _userContext.Roles.Any(r => r == "VPofInnovations" || r == "InnovationsDirector");
            IsRelatedResponcibleVisible = _userContext.Roles.Any(r => r == "VPofInnovations" || r == "InnovationsDirector");
            IsRelatedPartisipateVisible = true;
            IsRelatedCanJoinVisible = true;

            // A user with the VPofInnovations role sees the last relation row as unrelated
            // projects; every other user, including InnovationsDirector, sees it as projects they
            // can join.
            CanJoinOrUnrilatedText = _userContext.Roles.Any(r => r == "VPofInnovations") ? "Unrelated projects" : "Projects I can join";
        }

        /// <summary>
        /// Subscribing here and unsubscribing in ViewDisappeared means category taps only reach
        /// this view model while the screen is visible; each appearance is paired with one
        /// disappearance.
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            _tokenFilterCategorySelected = _messenger.Subscribe<FilterCategorySelectMessage>(InvalidateCategoryFilter);
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            _messenger.Unsubscribe<FilterCategorySelectMessage>(_tokenFilterCategorySelected);
        }
        /// <summary>
        /// Does nothing when the app service is unreachable, which leaves CategoryGroups empty and
        /// OnLoadCriterias unraised. Otherwise it fetches all groups (passing true), drops empty
        /// groups, stamps each category with its group's name, and marks categories already in the
        /// filter as selected by Id before adding them to the bound collection. Exceptions from the
        /// fetch are logged and swallowed.
        /// </summary>
        private async Task LoadCategoryGroups()
        {
            if (await _connectivityService.IsAppServiceReachable())
            {
                try
                {
                    var listCategoryGroups = (await _categoryService.GetAllCategoryGroups(true)).Where(cg => cg.Categories.Any()).ToList();

                    // Pairs each category with the group that owns it so the group name can be
                    // copied down onto the category.
                    foreach (var (categoryGroup, category) in listCategoryGroups.SelectMany(categoryGroup => categoryGroup.Categories.Select(category => (categoryGroup, category))))
                    {
                        category.GroupName = categoryGroup.Name;
                    }

                    // For example, if the filter holds Ids 3 and 9 and the fetched categories are
                    // 1, 3 and 5, only 3 gets IsSelected true, while 9 stays in the filter even
                    // though no fetched category matches it.
                    if (_currentCategoresFilter != null && _currentCategoresFilter.Any())
                    {
                        foreach (var item in listCategoryGroups.SelectMany(x => x.Categories).ToList())
                        {
                            if (_currentCategoresFilter.Any(x => x.Id == item.Id))
                            {
                                item.IsSelected = true;
                            }
                        }
                    }

                    // The groups are added in one batch after the selection flags are set, so
                    // bound items appear already marked.
                    CategoryGroups.AddRange(listCategoryGroups);
                    OnLoadCriterias?.Invoke();
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                }
            }
        }

        /// <summary>
        /// Copies every working field into the model, closes this view with the model as the
        /// result, and then logs the applied filters. The analytics entry is written only after the
        /// close await returns.
        /// </summary>
        public ICommand Complete
        {
            get => new MvxCommand(async () =>
            {
                _filtersTransferModel.OrderBySearchStateFilter = _orderBySearchStateFilter;
                _filtersTransferModel.ProjectFlowTypeFilter = _projectFlowTypeFilter;
                _filtersTransferModel.ProjectStageFilter = _projectStageFilter;
                _filtersTransferModel.ProjectStatusFilter = _projectStatusFilter;
                _filtersTransferModel.ProjectAccessTypeFilter = _projectAccessTypeFilter;
                _filtersTransferModel.RelatedToMeFilter = _relatedToMeFilter;
                _filtersTransferModel.CategoriesFilter = _currentCategoresFilter;

                await _navigationService.Close(this, _filtersTransferModel);
                // Lists are joined with a comma and a space, so stages 1 and 3 become "1, 3"; an
                // empty list gives an empty string and a null category filter gives a null value.
                // Flow type and access type are not included in this entry.
                _analyticProvider.Log("Filter applied", new Dictionary<string, string>
                    {
                        { "Sort by", _orderBySearchStateFilter.ToString() },
                        { "Filter by", string.Join(", ", _projectStageFilter) },
                        { "State filter by", string.Join(", ", _projectStatusFilter)},
                        { "Related To Me", string.Join(", ", _relatedToMeFilter)},
                        { "Filter by category", _currentCategoresFilter == null ? null : string.Join(", ", _currentCategoresFilter.Select(c => c.Id))},
                    });
            });
        }

        /// <summary>
        /// Returns every working field to its default (Recent sort, empty lists, None access),
        /// writes them into the model, unticks every loaded category and raises OnFiltersSet so the
        /// view redraws. It does not close the view; Complete or Close still has to follow.
        /// </summary>
        public ICommand ResetAllFiltersCommand
        {
            get => new MvxCommand(() =>
             {
                 _orderBySearchStateFilter = OrderBySearchState.Recent;
                 // The lists are cleared in place rather than replaced, so the same list instances
                 // are assigned to the model below.
                 _projectFlowTypeFilter.Clear();
                 _projectStageFilter.Clear();
                 _projectStatusFilter.Clear();
                 _projectAccessTypeFilter = ProjectAccessTypes.None;
                 _relatedToMeFilter.Clear();
                 _currentCategoresFilter.Clear();

                 _filtersTransferModel.OrderBySearchStateFilter = _orderBySearchStateFilter;
                 _filtersTransferModel.ProjectFlowTypeFilter = _projectFlowTypeFilter;
                 _filtersTransferModel.ProjectStageFilter = _projectStageFilter;
                 _filtersTransferModel.ProjectStatusFilter = _projectStatusFilter;
                 _filtersTransferModel.ProjectAccessTypeFilter = _projectAccessTypeFilter;
                 _filtersTransferModel.RelatedToMeFilter = _relatedToMeFilter;
                 _filtersTransferModel.CategoriesFilter = _currentCategoresFilter;
                 // Category IsSelected flags are kept apart from the Id list cleared above, so
                 // both must be reset for the view and the filter to agree.
                 if (CategoryGroups.Count > 0)
                 {
                     foreach (var cat in CategoryGroups)
                     {
                         foreach (var categoryInGroups in cat.Categories)
                         {
                             categoryInGroups.IsSelected = false;
                         }
                     }
                 }
                 OnFiltersSet?.Invoke(_filtersTransferModel);
             });
        }

        /// <summary>
        /// Toggle driven by the current icon: a down arrow means collapsed, so the section expands
        /// and gets an up arrow; any other icon, including the Prepare default, collapses the
        /// section and gets a down arrow.
        /// </summary>
        public ICommand ShowHideSortByCommand
        {
            get => new MvxCommand(() =>
            {
                if (ArrowIconSortBy == ArrowDownIcon)
                {
                    ArrowIconSortBy = ArrowUpIcon;
                    IsSortByCollapsed = false;
                }
                else
                {
                    ArrowIconSortBy = ArrowDownIcon;
                    IsSortByCollapsed = true;
                }
            });
        }

        /// <summary>
        /// Same icon-driven toggle for the flow type section.
        /// </summary>
        public ICommand ShowHideSortByTypeCommand
        {
            get => new MvxCommand(() =>
            {
                if (ArrowIconSortType == ArrowDownIcon)
                {
                    ArrowIconSortType = ArrowUpIcon;
                    IsSortByTypeCollapsed = false;
                }
                else
                {
                    ArrowIconSortType = ArrowDownIcon;
                    IsSortByTypeCollapsed = true;
                }
            });
        }

        /// <summary>
        /// Same icon-driven toggle for the stage section.
        /// </summary>
        public ICommand ShowHideSortByStageCommand
        {
            get => new MvxCommand(() =>
            {
                if (ArrowIconSortStage == ArrowDownIcon)
                {
                    ArrowIconSortStage = ArrowUpIcon;
                    IsSortByStageCollapsed = false;
                }
                else
                {
                    ArrowIconSortStage = ArrowDownIcon;
                    IsSortByStageCollapsed = true;
                }
            });
        }

        /// <summary>
        /// Same icon-driven toggle for the status section.
        /// </summary>
        public ICommand ShowHideSortByStatusCommand
        {
            get => new MvxCommand(() =>
            {
                if (ArrowIconSortStatus == ArrowDownIcon)
                {
                    ArrowIconSortStatus = ArrowUpIcon;
                    IsSortByStatusCollapsed = false;
                }
                else
                {
                    ArrowIconSortStatus = ArrowDownIcon;
                    IsSortByStatusCollapsed = true;
                }
            });
        }

        /// <summary>
        /// Same icon-driven toggle for the access section.
        /// </summary>
        public ICommand ShowHideSortByAccessCommand
        {
            get => new MvxCommand(() =>
            {
                if (ArrowIconSortAccess == ArrowDownIcon)
                {
                    ArrowIconSortAccess = ArrowUpIcon;
                    IsSortByAccessCollapsed = false;
                }
                else
                {
                    ArrowIconSortAccess = ArrowDownIcon;
                    IsSortByAccessCollapsed = true;
                }
            });
        }

        /// <summary>
        /// Same icon-driven toggle for the relation section.
        /// </summary>
        public ICommand ShowHideSortByRelatedCommand
        {
            get => new MvxCommand(() =>
            {
                if (ArrowIconSortRelated == ArrowDownIcon)
                {
                    ArrowIconSortRelated = ArrowUpIcon;
                    IsSortByRelatedCollapsed = false;
                }
                else
                {
                    ArrowIconSortRelated = ArrowDownIcon;
                    IsSortByRelatedCollapsed = true;
                }
            });
        }

        /// <summary>
        /// Each tap toggles membership: a flow type that is absent is added, and one that is
        /// present is removed, so a list that starts without duplicates never gains any.
        /// </summary>
        public ICommand SetProjectFlowTypeFilter
        {
            get => new MvxCommand<ProjectFlowType>(flowType =>
            {
                if (_projectFlowTypeFilter.Contains(flowType))
                {
                    _projectFlowTypeFilter.Remove(flowType);
                }
                else
                {
                    _projectFlowTypeFilter.Add(flowType);
                }
            });
        }

        /// <summary>
        /// Stage ids are stored as plain short numbers rather than ChallengePhases values, and use
        /// the same add-or-remove toggle.
        /// </summary>
        public ICommand SetProjectStageFilter
        {
            get => new MvxCommand<short>(stageId =>
            {
                if (_projectStageFilter.Contains(stageId))
                {
                    _projectStageFilter.Remove(stageId);
                }
                else
                {
                    _projectStageFilter.Add(stageId);
                }
            });
        }

        /// <summary>
        /// Add-or-remove toggle for project status values.
        /// </summary>
        public ICommand SetProjectStatusFilter
        {
            get => new MvxCommand<ProjectStatusFilter>(projectStatus =>
            {
                if (_projectStatusFilter.Contains(projectStatus))
                {
                    _projectStatusFilter.Remove(projectStatus);
                }
                else
                {
                    _projectStatusFilter.Add(projectStatus);
                }
            });
        }

        /// <summary>
        /// Flag toggle: if the bits are set, XOR clears them; otherwise OR sets them. With flags A
        /// and B and the filter at A, tapping B gives A|B, and tapping A then leaves B. HasFlag on
        /// a combined value needs all of its bits, so a partly set combination is ORed in full.
        /// </summary>
        public ICommand SetProjectAccessTypeFilter
        {
            get => new MvxCommand<ProjectAccessTypes>(projectAccessType =>
            {
                if (_projectAccessTypeFilter.HasFlag(projectAccessType))
                {
                    _projectAccessTypeFilter ^= projectAccessType;
                }
                else
                {
                    _projectAccessTypeFilter |= projectAccessType;
                }
            });
        }

        /// <summary>
        /// Add-or-remove toggle for the relation-to-me choices.
        /// </summary>
        public ICommand SetRelatedToMeFilter
        {
            get => new MvxCommand<RelatedToMeFilter>(relatedToMe =>
            {
                if (_relatedToMeFilter.Contains(relatedToMe))
                {
                    _relatedToMeFilter.Remove(relatedToMe);
                }
                else
                {
                    _relatedToMeFilter.Add(relatedToMe);
                }
            });
        }

        /// <summary>
        /// Single choice: the last tapped sort replaces the previous one, and nothing is toggled.
        /// </summary>
        public ICommand SetOrderBySearchStateFilter
        {
            get => new MvxCommand<OrderBySearchState>(orderBySearch =>
            {
                _orderBySearchStateFilter = orderBySearch;
            });
        }

        /// <summary>
        /// Closes with no result value; unlike Complete, this does not copy the working fields into
        /// the model.
        /// </summary>
        public ICommand Close
        {
            get => new MvxCommand(async () => await _navigationService.Close(this));
        }
    }
}
