/*
 * Backs the screen that shows the full details of one challenge, starting from a navigation
 * parameter that carries the challenge id, its header model and optional vote info. Prepare stores
 * that parameter and derives a refresh key. Initialize then fetches the challenge's about data
 * once, formats phase and timeline dates, and fills categories, responsible people, teams, success
 * criteria and attachments in a fixed order, all paged out of that in-memory challenge. Each
 * section raises its own loading flags and events so the view can lay itself out again. While the
 * view is visible, connectivity changes and system wake-ups are handled; a wake-up on Wi-Fi
 * reloads the lists from a freshly fetched challenge.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Categories;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Votes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Teams_ResponseUsers;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think
{
    public class ChallengeMoreDetailsViewModel : BaseViewModel<Tuple<Guid, ChallengeHeaderDetailsModel, ChallengeVoteInfo>>
    {
        /// <summary>
        /// Equal to int.MaxValue, so a Take with this count in LoadAttachments takes every
        /// remaining attachment in one pass.
        /// </summary>
        private const int DefaultPageSize = 2147483647;
        /// <summary>
        /// LoadTeams and LoadResponsiblePeoples compare against this value but add the whole
        /// remainder of their list. The more-to-load flag becomes true only when exactly this many
        /// entries remained.
        /// </summary>
        private const int DefaultTeamsPageSize = 15;

        private readonly IAppService _appService;
        private readonly INamingService _namingService;
        private readonly IVotingService _votingService;
        private readonly IUserProfileService _userProfileService;
        private readonly IChallengeCategoryService _categoryService;

        /// <summary>
        /// Built in Prepare from the challenge id and passed to the refresh service, both in
        /// Initialize and on system wake-up.
        /// </summary>
        private string _dataRefreshKey;
        private readonly IRefreshDataService _refreshDataService;

        private IMvxNavigationService _navigationService;
        private IConnectivityService _connectivityService;

        private IChallengeService _challengeService;

        private ChallengeAboutModel _challenge;
        private ChallengeHeaderDetailsModel _challengeHeader;
        private ChallengeVoteInfo _challengeVoteInfo;

        private bool _isOnHold;
        private bool _isClosed;
        private bool _isUrgent;
        private bool _isLoadingData;

        private string creatorFullName;
        private string creatorJobTitle;
        private string creatorAvatarUrl;
        private bool _shouldInvalidateCurrentStateBlockConstraintHeight;
        private bool _isSuccessCriteriasLoading;
        private bool _isTeamsLoading;
        private bool _isResponsiblePeplesLoading;
        private bool _isCategoryGroupsLoading;
        private bool _isAttachmentsLoading;
        private string _assignedUser;

        private bool _isAssignedUsersVisible;
        private bool _hasAttachments;
        private bool _isChallengeSharedToCreator;
        private bool _hasTeams;
        private bool _hasResponsiblePeoples;
        private string _votedLabelText;
        private bool _hasCategories;
        /// <summary>
        /// Placeholder header texts, shown until LoadTeams and the attachment title getter produce
        /// counted versions.
        /// </summary>
        private string _team = "Teams:";
        private string _title_CountAttachments = "Attachments:";
        private bool _isTimeLineContainerVisible;
        private bool _isTimeLineSubStagesContainerVisible;
        private bool _isTimeLineArrowVisible;
        private string _challengeTimeLineStartDate;
        private string _challengeTimeLineEndDate;
        private string _learnTitle;
        private string _ideateTitle;
        private string _voteTitle;
        private string _experimentTitle;
        private bool _collapsed;
        /// <summary>
        /// Starts true and is overwritten from the connectivity service each time the view appears.
        /// </summary>
        private bool _canNavigateToTeamScreen = true;

        /// <summary>
        /// Section events are raised after a section has filled its collection so the view can
        /// resize. OnLoadCriterias and OnResponsiblePeoplesLoaded are also raised from inside the
        /// loaders, so a handler may run more than once per load.
        /// </summary>
        public event Action AttachmentsIsLoaded;
        public event Action OnLoadCriterias;
        public event Action OnTeamsLoaded;
        public event Action OnResponsiblePeoplesLoaded;
        public event Action OnCategotyGroupsLoaded;

        public ChallengeAboutModel Challenge
        {
            get => _challenge;
            private set => SetProperty(ref _challenge, value);
        }

        public ChallengeHeaderDetailsModel ChallengeHeader
        {
            get => _challengeHeader;
            private set => SetProperty(ref _challengeHeader, value);
        }

        public Guid ChallengeId { get; private set; }

        public ChallengePhasesDuration ChallengePhasesDuration { get; private set; }

        /// <summary>
        /// All three flags start true in the constructor. The team and people loaders recompute
        /// theirs on each call and skip non-zero-start loads once it is false.
        /// </summary>
        public bool HasMoreAttachmentsToLoad { get; private set; }
        public bool HasMoreTeamsToLoad { get; private set; }
        public bool HasMoreResponsibleUserToLoad { get; private set; }

        public ObservableCollection<AttachmentCellViewModel> Attachments { get; private set; }

        public ExtendedObservableCollection<ChallengeVotingCriteria> VotingCriterias { get; set; }

        public ObservableCollection<Team_AsignedUserCellViewModel> ResponsiblePeoples { get; set; }

        public ObservableCollection<Team_AsignedUserCellViewModel> Teams { get; set; }

        public ExtendedObservableCollection<CategoryBasicListItemModel> Categories { get; set; }

        public bool IsOnHold
        {
            get => _isOnHold;
            set => SetProperty(ref _isOnHold, value);
        }

        public bool IsClosed
        {
            get => _isClosed;
            set => SetProperty(ref _isClosed, value);
        }

        public bool IsUrgent
        {
            get => _isUrgent;
            set => SetProperty(ref _isUrgent, value);
        }

        public bool IsLoadingData
        {
            get => _isLoadingData;
            set => SetProperty(ref _isLoadingData, value);
        }

        public string CreatorFullName
        {
            get => creatorFullName;
            set => SetProperty(ref creatorFullName, value);
        }

        public string CreatorJobTitle
        {
            get => creatorJobTitle;
            set => SetProperty(ref creatorJobTitle, value);
        }

        public string CreatorAvatarUrl
        {
            get => creatorAvatarUrl;
            set => SetProperty(ref creatorAvatarUrl, value);
        }

        public bool ShouldInvalidateCurrentStateBlockConstraintHeight
        {
            get => _shouldInvalidateCurrentStateBlockConstraintHeight;
            set => SetProperty(ref _shouldInvalidateCurrentStateBlockConstraintHeight, value);
        }

        /// <summary>
        /// Every bound collection is created here, so bindings see empty lists rather than null
        /// before Initialize runs. The timeline section starts collapsed.
        /// </summary>
        public ChallengeMoreDetailsViewModel(IMvxNavigationService navigationService,
            IAppService appService,
            IChallengeService challengeService,
            IConnectivityService connectivityService,
            IRefreshDataService refreshDataService,
            INamingService namingService,
            IVotingService votingService,
            IUserProfileService userProfileService,
            IChallengeCategoryService categoryService)
            : base(navigationService)
        {
            _challengeService = challengeService;
            _navigationService = navigationService;
            _connectivityService = connectivityService;
            _refreshDataService = refreshDataService;
            VotingCriterias = new ExtendedObservableCollection<ChallengeVotingCriteria>();
            Attachments = new ObservableCollection<AttachmentCellViewModel>();
            Teams = new ObservableCollection<Team_AsignedUserCellViewModel>();
            ResponsiblePeoples = new ObservableCollection<Team_AsignedUserCellViewModel>();
            Categories = new ExtendedObservableCollection<CategoryBasicListItemModel>();
            HasMoreAttachmentsToLoad = true;
            HasMoreResponsibleUserToLoad = true;
            HasMoreTeamsToLoad = true;
            _appService = appService;
            _namingService = namingService;
            _votingService = votingService;
            _userProfileService = userProfileService;
            _categoryService = categoryService;
            Collapsed = true;
        }

        /// <summary>
        /// Both the tuple and its header item are dereferenced, so neither may be null; the vote
        /// info may be null. The status flags are copied from the header so they are available
        /// before the about data arrives.
        /// </summary>
        public override void Prepare(Tuple<Guid, ChallengeHeaderDetailsModel, ChallengeVoteInfo> parameter)
        {
            base.Prepare(parameter);
            ChallengeId = parameter.Item1;
            ChallengeHeader = parameter.Item2;
            _challengeVoteInfo = parameter.Item3;
            IsClosed = parameter.Item2.IsClosed;
            IsOnHold = parameter.Item2.IsOnHold;
            IsUrgent = parameter.Item2.IsUrgent;
            ChallengePhasesDuration = new ChallengePhasesDuration();
            _dataRefreshKey = $"#challengeMoreDetail#_{ChallengeId}";
        }

        /// <summary>
        /// Order matters: Challenge must be fetched before anything that reads it, and the code
        /// after the fetch dereferences it without a null check. After that, each list section
        /// loads one after another rather than in parallel.
        /// </summary>
        public override async Task Initialize()
        {
            // The voted label is computed only while the challenge is in the Vote stage; in other
            // stages it stays null.
            if (_challengeHeader.Stage == ChallengePhases.Vote)
                await UpdateVotedLabel();

            Challenge = await _challengeService.GetChallengeAboutInfo(ChallengeId);
            RaisePropertyChanged(() => IsDescriptionVisible);

            foreach (var e in ChallengeHeader.Stages)
            {
                // StageId is shifted down by one before the cast, so StageId 1 is matched against
                // the ChallengePhases member with value 0. Ids that match no case are ignored.
                switch ((ChallengePhases)(e.StageId - 1))
                {
                    case ChallengePhases.Learn:
                        // A null nullable date turns into an empty string, so this test is a
                        // has-value check. The quoted slashes keep '/' as the separator in every
                        // culture. The start text ends in " - " so that start and end join into a
                        // range.
                        ChallengePhasesDuration.LearnPhaseDurationStart = !string.IsNullOrEmpty(e.StartDate.ToString()) ? $"{e.StartDate?.ToString("MM'/'dd'/'yyyy")} - " : "No start date - ";
                        ChallengePhasesDuration.LearnPhaseDurationEnd = !string.IsNullOrEmpty(e.EndDate.ToString()) ? $"{e.EndDate?.ToString("MM'/'dd'/'yyyy")}" : "No end date";
                        RaisePropertyChanged(() => ChallengePhasesDuration);
                        break;
                    case ChallengePhases.Ideate:
                        ChallengePhasesDuration.IdeatePhaseDurationStart = !string.IsNullOrEmpty(e.StartDate.ToString()) ? $"{e.StartDate?.ToString("MM'/'dd'/'yyyy")} - " : "No start date - ";
                        ChallengePhasesDuration.IdeatePhaseDurationEnd = !string.IsNullOrEmpty(e.EndDate.ToString()) ? $"{e.EndDate?.ToString("MM'/'dd'/'yyyy")}" : "No end date";
                        RaisePropertyChanged(() => ChallengePhasesDuration);
                        break;
                    case ChallengePhases.Vote:
                        ChallengePhasesDuration.VotePhaseDurationStart = !string.IsNullOrEmpty(e.StartDate.ToString()) ? $"{e.StartDate?.ToString("MM'/'dd'/'yyyy")} - " : "No start date - ";
                        ChallengePhasesDuration.VotePhaseDurationEnd = !string.IsNullOrEmpty(e.EndDate.ToString()) ? $"{e.EndDate?.ToString("MM'/'dd'/'yyyy")}" : "No end date";
                        RaisePropertyChanged(() => ChallengePhasesDuration);
                        RaisePropertyChanged(() => ChallengePhasesDuration);
                        break;
                    case ChallengePhases.Experiment:
                        ChallengePhasesDuration.ExperimentPhaseDurationStart = !string.IsNullOrEmpty(e.StartDate.ToString()) ? $"{e.StartDate?.ToString("MM'/'dd'/'yyyy")} - " : "No start date - ";
                        ChallengePhasesDuration.ExperimentPhaseDurationEnd = !string.IsNullOrEmpty(e.EndDate.ToString()) ? $"{e.EndDate?.ToString("MM'/'dd'/'yyyy")}" : "No end date";
                        RaisePropertyChanged(() => ChallengePhasesDuration);
                        break;
                }
            }

            // The arrow shows whenever any header stage has a date. The sub-stage container is
            // then forced hidden, so it always starts closed.
            IsTimeLineSubStagesContainerVisible = ChallengeHeader.Stages.Any(ctl => ctl.StartDate != null || ctl.EndDate != null);
            IsTimeLineArrowVisible = IsTimeLineSubStagesContainerVisible;
            IsTimeLineSubStagesContainerVisible = false;
            // The timeline is shown if the challenge has a start or end date that is neither null
            // nor the type's default, or if any stage of the fetched about data has a date.
            IsTimeLineContainerVisible = (Challenge.StartDate != null && Challenge.StartDate != default(DateTimeOffset)) || (Challenge.EndDate != null && Challenge.EndDate != default(DateTime)) || Challenge.Stages.Any(ctl => ctl.StartDate != null || ctl.EndDate != null);

            if (IsTimeLineContainerVisible)
            {
                // Uses the same empty-string test as the phase dates, so an unset date gives the
                // "not set" text.
                ChallengeTimeLineStartDate = string.IsNullOrEmpty(Challenge.StartDate.ToString()) ? "Start date: not set" : String.Format("Start date: {0}", Challenge.StartDate?.ToString("MM'/'dd'/'yyyy"));
                ChallengeTimeLineEndDate = string.IsNullOrEmpty(Challenge.EndDate.ToString()) ? "End date: not set" : String.Format("End date: {0}", Challenge.EndDate?.ToString("MM'/'dd'/'yyyy"));
            }

            // Phase titles come from the naming service with a colon appended, so the views show
            // the configured phase names.
            LearnTitle = _namingService.LearnPhaseName + ":";
            IdeateTitle = _namingService.IdeatePhaseName + ":";
            VoteTitle = _namingService.VotePhaseName + ":";
            ExperimentTitle = _namingService.ExperimentPhaseName + ":";

            // Read once before the sections load and handed to the first attachment load.
            var shouldRefresh = _refreshDataService.ShouldRefreshDataFromServer(this._dataRefreshKey);

            // Needs Challenge.Creator, which is why it runs after the fetch.
            await GetChallengeAuthor();

            // Each section sets its loading flag, loads, clears the flag, raises its event and
            // only then sets its Has flag. Event handlers therefore still see the previous Has
            // value.
            IsCategoryGroupsLoading = true;
            await LoadCategoryGroups();
            IsCategoryGroupsLoading = false;
            OnCategotyGroupsLoaded?.Invoke();
            // LoadCategoryGroups adds nothing when the app service is unreachable, so in that case
            // HasCategories stays false.
            HasCategories = Categories.Count != 0;

            IsResponsiblePeplesLoading = true;
            await LoadResponsiblePeoples(0, DefaultTeamsPageSize);
            IsResponsiblePeplesLoading = false;
            OnResponsiblePeoplesLoaded?.Invoke();
            HasResponsiblePeoples = ResponsiblePeoples.Count != 0;

            IsTeamsLoading = true;
            await LoadTeams(0, DefaultTeamsPageSize);
            IsTeamsLoading = false;
            OnTeamsLoaded?.Invoke();
            HasTeams = Teams.Count != 0;

            IsSuccessCriteriasLoading = true;
            await LoadSuccessCriterias();
            IsSuccessCriteriasLoading = false;
            OnLoadCriterias?.Invoke();

            IsAttachmentsLoading = true;
            // Starting at 0 with int.MaxValue loads every attachment at once.
            await LoadAttachments(0, DefaultPageSize, shouldRefresh);
            IsAttachmentsLoading = false;
            AttachmentsIsLoaded?.Invoke();
            HasAttachments = Attachments.Count != 0;

            // Only the on-hold state asks the view to recompute the current-state block height at
            // this point.
            if (IsOnHold)
            {
                ShouldInvalidateCurrentStateBlockConstraintHeight = true;
            }
        }

        /// <summary>
        /// Looks up the creator's profile by id. A null result leaves the creator fields unchanged,
        /// which means null on the first load.
        /// </summary>
        private async Task GetChallengeAuthor()
        {
            var hoverInfo = await _userProfileService.GetUserInfoAsync(Challenge.Creator.Id.ToString());
            if (hoverInfo != null)
            {
                CreatorFullName = $"{hoverInfo.FirstName} {hoverInfo.LastName}";
                CreatorJobTitle = hoverInfo.JobTitle;
                CreatorAvatarUrl = hoverInfo.ProfileImageUrl;
            }
        }

        /// <summary>
        /// Subscriptions made here are removed in ViewDisappeared. The two must stay paired, or
        /// repeated appear cycles would stack duplicate handlers.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            CanNavigateToTeamScreen = _connectivityService.IsConnectedToInternet;
            _connectivityService.ConnectionTypeChangedEventHandler += OnConnectionTypeChanged;
            _refreshDataService.OnSystemWakeUp += this.SystemWakesUpHandler;
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            _connectivityService.ConnectionTypeChangedEventHandler -= OnConnectionTypeChanged;
            _refreshDataService.OnSystemWakeUp -= this.SystemWakesUpHandler;
        }

        /// <summary>
        /// Adapts the event's void signature to the async connectivity handler.
        /// </summary>
        private async void OnConnectionTypeChanged(object sender, ConnectionTypeChangedEventArgs e)
        {
            await OnConnectivityChanged(sender, e);
        }

        /// <summary>
        /// Continues from the number of attachments already shown. The callback runs even when
        /// loading is skipped and is called without a null check, so callers must pass one.
        /// </summary>
        public async Task LoadMore(Action Callback)
        {
            if (!IsLoadingData)
                await LoadAttachments(Attachments.Count, DefaultPageSize);
            Callback();
        }

        /// <summary>
        /// Continues after the people already shown; a null callback is allowed.
        /// </summary>
        public async Task LoadMoreResponsiblePeoples(Action Callback)
        {
            await LoadResponsiblePeoples(ResponsiblePeoples.Count, DefaultTeamsPageSize);
            Callback?.Invoke();
        }

        /// <summary>
        /// A new command is built on each property read. It passes a null callback, which the
        /// called method tolerates.
        /// </summary>
        public ICommand RefreshResponsiblePeoplesCommand => new MvxCommand(async () =>
        {
            await this.RefreshResponsiblePeoplesAsync(null);
        });

        public ICommand LoadMoreResponsiblePeoplesCommand => new MvxCommand(async () =>
        {
            await this.LoadMoreResponsiblePeoples(null);
        });

        /// <summary>
        /// Passing start 0 makes the loader clear and rebuild the whole list and recompute its
        /// more-to-load flag.
        /// </summary>
        public async Task RefreshResponsiblePeoplesAsync(Action Callback)
        {
            await this.LoadResponsiblePeoples(0, DefaultTeamsPageSize);
            Callback?.Invoke();
        }

        public async Task LoadMoreTeams(Action Callback)
        {
            await LoadTeams(Teams.Count, DefaultTeamsPageSize);
            Callback?.Invoke();
        }

        public ICommand RefreshTeamsCommand => new MvxCommand(async () =>
        {
            await this.RefreshTeamsAsync(null);
        });

        public ICommand LoadMoreTeamsCommand => new MvxCommand(async () =>
        {
            await this.LoadMoreTeams(null);
        });

        public async Task RefreshTeamsAsync(Action Callback)
        {
            await this.LoadTeams(0, DefaultTeamsPageSize);
            Callback?.Invoke();
        }

        public ICommand BackCommand => new MvxCommand(async () => { await _navigationService.Close(this); });

        /// <summary>
        /// Only LoadTeams writes this, after each team load.
        /// </summary>
        public string Title_TeamCount
        {
            get => _team;
            private set
            {
                _team = value;
                RaisePropertyChanged(() => Title_TeamCount);
            }
        }
        /// <summary>
        /// Counts Challenge.Attachments, not the loaded Attachments collection, and needs Challenge
        /// to be set. For example, 1 gives "Attachments (1 attachment):" and 3 gives "Attachments
        /// (3 attachments):".
        /// </summary>
        public string Title_CountAttachments
        {
            get
            {
                var count = Challenge.Attachments.Count;
                _title_CountAttachments = count == 1 ? string.Format("Attachments ({0} attachment):", count) : string.Format("Attachments ({0} attachments):", count);
                return _title_CountAttachments;
            }
            private set
            {
                _title_CountAttachments = value;
                RaisePropertyChanged(() => _title_CountAttachments);
            }
        }
        public bool IsSuccessCriteriasLoading
        {
            get => _isSuccessCriteriasLoading;
            set => SetProperty(ref _isSuccessCriteriasLoading, value);
        }
        public bool IsTeamsLoading
        {
            get => _isTeamsLoading;
            set => SetProperty(ref _isTeamsLoading, value);
        }
        public bool IsResponsiblePeplesLoading
        {
            get => _isResponsiblePeplesLoading;
            set => SetProperty(ref _isResponsiblePeplesLoading, value);
        }
        public bool IsCategoryGroupsLoading
        {
            get => _isCategoryGroupsLoading;
            set => SetProperty(ref _isCategoryGroupsLoading, value);
        }
        public bool IsAttachmentsLoading
        {
            get => _isAttachmentsLoading;
            set => SetProperty(ref _isAttachmentsLoading, value);
        }
        public bool CanNavigateToTeamScreen
        {
            get => _canNavigateToTeamScreen;
            set => SetProperty(ref _canNavigateToTeamScreen, value);
        }
        /// <summary>
        /// Derived on every read from ResponsiblePeoples: 0 gives the bare label, 1 gives "(1
        /// person)" and 4 gives "(4 people)". LoadResponsiblePeoples raises the change after each
        /// load.
        /// </summary>
        public string AssignedUsers
        {
            get
            {
                var count = ResponsiblePeoples.Count;
                if (count == 0)
                {
                    _assignedUser = "Responsible people:";
                }
                else
                {
                    _assignedUser = count == 1 ? String.Format("Responsible people ({0} person):", count) : String.Format("Responsible people ({0} people):", count);
                }
                return _assignedUser;
            }
            private set
            {
                _assignedUser = value;
                RaisePropertyChanged(() => _assignedUser);
            }
        }
        public bool IsAssignedUsersVisible
        {
            get => _isAssignedUsersVisible;
            set => SetProperty(ref _isAssignedUsersVisible, value);
        }

        /// <summary>
        /// These computed flags do not notify on their own; each loader raises the matching change
        /// after it edits its collection.
        /// </summary>
        public bool IsTeamsVisible => Teams.Count > 0;

        public bool IsSuccessCriteriessVisible => VotingCriterias.Count > 0;
        /// <summary>
        /// Reads Challenge, so it is only valid after the fetch. Initialize raises it right after
        /// Challenge is assigned.
        /// </summary>
        public bool IsDescriptionVisible => !string.IsNullOrWhiteSpace(Challenge.Description);
        public bool IsCategoriesVisible => Categories.Count > 0;

        public bool IsAttachmentsVisible => Attachments.Count > 0;

        public bool HasAttachments
        {
            get => _hasAttachments;
            set => SetProperty(ref _hasAttachments, value);
        }

        public bool HasTeams
        {
            get => _hasTeams;
            set => SetProperty(ref _hasTeams, value);
        }

        public bool HasResponsiblePeoples
        {
            get => _hasResponsiblePeoples;
            set => SetProperty(ref _hasResponsiblePeoples, value);
        }

        public string VotedLabelText
        {
            get => _votedLabelText;
            set => SetProperty(ref _votedLabelText, value);

        }

        public bool HasCategories
        {
            get => _hasCategories;
            set => SetProperty(ref _hasCategories, value);
        }

        /// <summary>
        /// Hidden outside the Vote stage and when vote info is null. In the Vote stage with, say, 2
        /// voted ideas it is shown; with 0 it is hidden. Every path also raises a change for the
        /// height-invalidation flag so the view measures its layout again.
        /// </summary>
        public bool IsVotedLabelHidden
        {
            get
            {
                if (ChallengeHeader.Stage != ChallengePhases.Vote)
                {
                    this.RaisePropertyChanged("ShouldInvalidateCurrentStateBlockConstraintHeight");
                    return true;
                }

                if (_challengeVoteInfo != null)
                {
                    if (ChallengeHeader.Stage == ChallengePhases.Vote && _challengeVoteInfo.VotedIdeasCount > 0)
                    {
                        this.RaisePropertyChanged("ShouldInvalidateCurrentStateBlockConstraintHeight");
                        return false;
                    }
                    this.RaisePropertyChanged("ShouldInvalidateCurrentStateBlockConstraintHeight");
                    return ChallengeHeader.Stage == ChallengePhases.Vote && _challengeVoteInfo.VotedIdeasCount == 0;
                }

                this.RaisePropertyChanged("ShouldInvalidateCurrentStateBlockConstraintHeight");
                return true;
            }
        }

        public bool IsTimeLineContainerVisible
        {
            get => _isTimeLineContainerVisible;
            set => SetProperty(ref _isTimeLineContainerVisible, value);
        }
        public bool IsTimeLineSubStagesContainerVisible
        {
            get => _isTimeLineSubStagesContainerVisible;
            set => SetProperty(ref _isTimeLineSubStagesContainerVisible, value);
        }
        public bool IsTimeLineArrowVisible
        {
            get => _isTimeLineArrowVisible;
            set => SetProperty(ref _isTimeLineArrowVisible, value);
        }
        public string ChallengeTimeLineStartDate
        {
            get => _challengeTimeLineStartDate;
            set => SetProperty(ref _challengeTimeLineStartDate, value);
        }
        public string ChallengeTimeLineEndDate
        {
            get => _challengeTimeLineEndDate;
            set => SetProperty(ref _challengeTimeLineEndDate, value);
        }
        public string LearnTitle
        {
            get => _learnTitle;
            set => SetProperty(ref _learnTitle, value);
        }
        public string IdeateTitle
        {
            get => _ideateTitle;
            set => SetProperty(ref _ideateTitle, value);
        }
        public string VoteTitle
        {
            get => _voteTitle;
            set => SetProperty(ref _voteTitle, value);
        }
        public string ExperimentTitle
        {
            get => _experimentTitle;
            set => SetProperty(ref _experimentTitle, value);
        }
        public bool Collapsed
        {
            get => _collapsed;
            set => SetProperty(ref _collapsed, value);
        }

        /// <summary>
        /// If some Wi-Fi or cellular link is reported without internet and team navigation is
        /// already disabled, this waits for Wi-Fi internet first. In every case it ends by setting
        /// navigation from a reachability check of the app service.
        /// </summary>
        private async Task OnConnectivityChanged(object sender, ConnectionTypeChangedEventArgs args)
        {
            if (args.ConnectionType.Any(x => x == ConnectivityType.WiFi || x == ConnectivityType.Cellular) && !args.IsConnectedToInternet)
            {
                if (!CanNavigateToTeamScreen)
                {
                    await _connectivityService.WaitWhileWifiInternetConnectionWillBeAvailable();
                }
            }
            CanNavigateToTeamScreen = await _connectivityService.IsAppServiceReachable();
        }

        /// <summary>
        /// Does nothing while offline. Otherwise it rebuilds the criteria list from the challenge
        /// already in memory rather than fetching it again.
        /// </summary>
        public ICommand ReloadSuccessCriteriasCommand => new MvxCommand(async () =>
        {
            if (_connectivityService.IsConnectedToInternet)
            {
                VotingCriterias.Clear();
                await LoadSuccessCriterias();
            }
        });

        /// <summary>
        /// Gathers the voting criteria of every stage of the current challenge and keeps one per
        /// name. For example, stages with [A, B] and [B, C] give A, B, C, and the second B is
        /// dropped even if its other fields differ.
        /// </summary>
        private async Task LoadSuccessCriterias()
        {
            VotingCriterias.Clear();
            List<ChallengeVotingCriteria> criterias = new List<ChallengeVotingCriteria>();
            if (Challenge.Stages.Any())
            {
                foreach (var stage in Challenge.Stages)
                {
                    criterias.AddRange(stage.VotingCriterias);
                }
            }

            GetDistinctCriterias(criterias);
            RaisePropertyChanged(() => IsSuccessCriteriessVisible);
            OnLoadCriterias?.Invoke();
        }

        /// <summary>
        /// Keeps the first criterion for each name, using case-sensitive string equality. It
        /// appends straight into VotingCriterias, so the caller clears that first.
        /// </summary>
        private void GetDistinctCriterias(IList<ChallengeVotingCriteria> criterias)
        {
            foreach (var cr in criterias)
            {
                if (!VotingCriterias.Any(x => x.Name == cr.Name))
                {
                    VotingCriterias.Add(cr);
                }
            }
        }

        /// <summary>
        /// With 15 contributors and start 0, all 15 are added and the more-to-load flag becomes
        /// true. With 20 contributors, all 20 are added and the flag becomes false. A later call
        /// with a non-zero start returns at once while the flag is false.
        /// </summary>
        private async Task LoadTeams(int start = 0, int count = DefaultTeamsPageSize)
        {
            if (!HasMoreTeamsToLoad && start != 0)
                return;

            try
            {
                var asignedtoUsers = Challenge.Contributors.Skip(start).ToList();

                if (start == 0)
                    Teams.Clear();

                // Teams.Count is read after the optional clear, so for start 0 the first condition
                // is 0 >= 0.
                HasMoreTeamsToLoad = start >= Teams.Count && asignedtoUsers.Count > 0 && asignedtoUsers.Count == count;

                foreach (var user in asignedtoUsers)
                {
                    Teams.Add(Team_AsignedUserCellViewModel.Create(user));
                }

                var count_team = Teams.Count;
                // Even zero teams yields "Team (0 people):"; only a count of exactly 1 uses
                // "person".
                Title_TeamCount = count_team == 1 ? string.Format("Team ({0} person):", count_team) : string.Format("Team ({0} people):", count_team);
                RaisePropertyChanged(() => IsTeamsVisible);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so Teams may keep whatever was added before the
                // failure.
                Logger.LogError(ex);
            }
        }

        /// <summary>
        /// Appends the challenge's categories without clearing first, so each call adds them again;
        /// only Initialize calls it. It raises OnLoadCriterias, while Initialize raises the
        /// category event after it returns.
        /// </summary>
        private async Task LoadCategoryGroups()
        {
            if (await _connectivityService.IsAppServiceReachable())
            {
                try
                {
                    Categories.AddRange(Challenge.Categories);
                    RaisePropertyChanged(() => IsCategoriesVisible);
                    OnLoadCriterias?.Invoke();
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                }
            }
        }

        /// <summary>
        /// Same paging rules as LoadTeams, applied to the challenge's assigned users. It also
        /// updates the people-section visibility and the counted header text.
        /// </summary>
        private async Task LoadResponsiblePeoples(int start = 0, int count = DefaultTeamsPageSize)
        {
            if (!HasMoreResponsibleUserToLoad && start != 0)
                return;

            try
            {
                var assignedUsers = Challenge.AssignedUsers.Skip(start).ToList();

                if (start == 0)
                    ResponsiblePeoples.Clear();

                HasMoreResponsibleUserToLoad = start >= ResponsiblePeoples.Count && assignedUsers.Count > 0 && assignedUsers.Count == count;

                foreach (var user in assignedUsers)
                {
                    ResponsiblePeoples.Add(Team_AsignedUserCellViewModel.Create(user));
                }

                IsAssignedUsersVisible = ResponsiblePeoples.Count > 0;

                RaisePropertyChanged(() => AssignedUsers);

                OnResponsiblePeoplesLoaded?.Invoke();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
        }
        /// <summary>
        /// Pages out of the attachments already in the fetched challenge. Start 0 clears the list
        /// first, and Skip/Take selects the window. It always ends with IsLoadingData false and a
        /// visibility change.
        /// </summary>
        private async Task LoadAttachments(int start = 0, int count = DefaultPageSize, bool pullFromServer = false)
        {
            IList<ChallengeAttachment> attachments = Challenge.Attachments;

            if (start == 0)
            {
                Attachments.Clear();
            }

            foreach (var attachment in attachments.Skip(start).Take(count))
            {
                Attachments.Add(AttachmentCellViewModel.Create(attachment));
            }

            HasAttachments = Attachments.Count != 0;
            IsLoadingData = false;
            RaisePropertyChanged(() => IsAttachmentsVisible);
        }

        /// <summary>
        /// Runs only on a Wi-Fi connection when the refresh service says the key is due. A null
        /// result, or one with no attachments list, keeps the current data. Categories, author and
        /// phase dates are not reloaded, and the section loading flags are not toggled.
        /// </summary>
        private async void SystemWakesUpHandler()
        {
            if (_connectivityService.IsConnectedAndWiFi && _refreshDataService.ShouldRefreshDataFromServer(_dataRefreshKey))
            {
                var about = await _challengeService.GetChallengeAboutInfo(ChallengeId);
                if (about?.Attachments == null)
                {
                    return;
                }
                Challenge = about;
                await LoadSuccessCriterias();
                await LoadResponsiblePeoples(0, DefaultTeamsPageSize);
                await LoadTeams(0, DefaultTeamsPageSize);
                await LoadAttachments(0, DefaultPageSize, true);
            }
        }

        /// <summary>
        /// In single voting, any vote shows "VOTED". Otherwise a count is shown, for example 2
        /// voted ideas with no maximum and 5 ideas gives "2/5 VOTED". With no votes or no vote
        /// info, the label is left unchanged.
        /// </summary>
        private async Task UpdateVotedLabel()
        {
            if (this._challengeVoteInfo != null)
            {
                if (this._challengeVoteInfo.VotingType == VotingTypes.SingleVoting && this._challengeVoteInfo.VotedIdeasCount > 0)
                {
                    this.VotedLabelText = "VOTED";
                }
                else if (this._challengeVoteInfo.VotedIdeasCount > 0)
                {
                    var maxIdeasForVoted = this._challengeVoteInfo.MaxIdeasCount.HasValue ? this._challengeVoteInfo.MaxIdeasCount : this._challengeVoteInfo.IdeasCount;
                    this.VotedLabelText = string.Format("{0}/{1} VOTED", this._challengeVoteInfo.VotedIdeasCount, maxIdeasForVoted);
                }
            }
        }
    }
}
