/*
 * The challenge (project) screen: loads the header of one challenge, then the posts (Learn tab) or
 * the ideas (Ideate, Vote, Experiment tabs) of the selected phase, page by page and sorted by
 * recent or popular. Computes from the header's stage and access what the user may do (add,
 * join, chat, filter, view vote results) and navigates to the add, more-details and chat screens.
 * Cell view models and the add/detail screens reach back into it (ChallengeHeader, CurrentTabPhase,
 * ChallengeItemDetails, RefreshChallengeAsync, DeleteChallengeItem).
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.LikesDislikes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.InsertSortedChallengeItremStrategy;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.NavigationParameters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Suggestion;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Votes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using IDialogService = SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.IDialogService;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think
{
    /// <summary>
    /// Flow: Prepare takes the challenge id and the published idea, and Initialize subscribes to
    /// messages and then runs LoadChallengeAsync. That load fetches, in order, the header, the idea
    /// templates, the vote info, the first page of items and the unread chat count. Tab, sort and
    /// vote sub-stage changes go through ReloadTab. Paging is shared by LoadItemsAsync and
    /// LoadMoreCommand through _loadVersion, _loadedFromServerCount and _hasMoreItemsToLoad.
    /// Computed flags are recalculated only when RaiseStateChanged announces them.
    /// </summary>
    public class ChallengeDetailsViewModel : BaseViewModel<ChallengeDetailNavigationParameter>
    {
        /// <summary>
        /// Number of items requested per page. The next page starts at _loadedFromServerCount, so
        /// after two full pages the third request asks for items 20 to 29.
        /// </summary>
        private const int DefaultPageSize = 10;
        /// <summary>
        /// The slashes are quoted so they stay literal '/' characters instead of the culture's date
        /// separator. The result is a two-digit month, two-digit day and four-digit year.
        /// </summary>
        private const string DateFormat = "MM'/'dd'/'yyyy";

        private readonly IMvxNavigationService _navigationService;
        private readonly IChallengeIdeaService _challengeIdeaService;
        private readonly IChallengeSuggestionService _challengeSuggestionService;
        private readonly IUserDialogs _userDialogs;
        private readonly IUserContext _userContext;
        private readonly IConnectivityService _connectivityService;
        private readonly IDialogService _dialogService;
        private readonly IImageFileService _imageFileService;
        private readonly IVotingService _votingService;
        private readonly IChallengeIdeaCoverService _challengeIdeaCoverService;
        private readonly IChallengeSuggestionCoverService _challengeSuggestionCoverService;
        private readonly IRefreshDataService _refreshDataService;
        private readonly IOpinionService _opinionService;
        private readonly IDevice _device;
        private readonly IChallengeService _challengeService;
        private readonly IFilterAndSortContext _filterAndSortContext;
        private readonly IChallengeChatLastViewedMessageService _chatLastViewedMessageService;
        private readonly IChatService _chatService;
        private readonly INamingService _namingService;
        private readonly IUserProfileService _userProfileService;
        private readonly IPageViewsRecorder _pageViewsRecorder;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// Carries the challenge as a list item (ParentChallenge) and the phase to open (IdeaPhase);
        /// the add screens and the microphone/camera widgets read ParentChallenge from it.
        /// </summary>
        public IdeaExtendedDetails _publishedIdea = new IdeaExtendedDetails();

        private ChallengeHeaderDetailsModel _challengeHeader;
        private ChallengeVoteInfo _challengeVoteInfo;
        /// <summary>
        /// LoadChallengeAsync writes this field directly rather than through the property, so that
        /// choosing the initial tab does not start a ReloadTab before the header is in place.
        /// </summary>
        private ChallengePhases _currentTabPhase;
        /// <summary>
        /// Vote sub-stage picked in the tab bar, received through VoteSubStageSelectedMessage. When
        /// a refreshed header no longer lists it, it is reset to null, and the active sub-stage is
        /// used again.
        /// </summary>
        private ChallengeStageMenuModel _selectedVoteSubStage;
        /// <summary>
        /// Starts from the shared filter context and is written back there by ApplyFilter.
        /// </summary>
        private ProjectRecentPopularFilter _activeIdeaSuggestionsSortType;
        private List<IdeaTemplateBasicModel> _ideaTemplates = new List<IdeaTemplateBasicModel>();
        /// <summary>
        /// Phases whose "not started" or "is over" banner the user dismissed. The set lives as long
        /// as this view model and is never cleared, so a dismissed banner stays hidden even after a
        /// refresh.
        /// </summary>
        private readonly HashSet<ChallengePhases> _closedPhaseMessages = new HashSet<ChallengePhases>();

        private bool _isInitialLoading;
        private bool _everythingIsOk = true;
        private bool _isNavigationToCommentViewModelBusy;
        private bool _isBusyImageLoading;
        private bool _isHeaderLoaded;
        /// <summary>
        /// Taken from the server's HasNext flag on the last page that was accepted. It is reset to
        /// true on every first-page load.
        /// </summary>
        private bool _hasMoreItemsToLoad;
        /// <summary>
        /// Stops LoadMoreCommand from starting a second page request while one is still running.
        /// </summary>
        private bool _isLoadingMore;
        /// <summary>
        /// True only while the add-idea or add-post screen is open. OnIdeaSavedAsDraft records a
        /// draft message only during that window.
        /// </summary>
        private bool _isAddingItem;
        private bool _ideaSavedAsDraft;
        /// <summary>
        /// Count of items the server has returned since the last reset, including duplicates that
        /// were not inserted. It serves as the start offset of the next page.
        /// </summary>
        private int _loadedFromServerCount;
        /// <summary>
        /// Bumped on every reset, so that a page request started before the reset sees a different
        /// value when it returns and discards its result.
        /// </summary>
        private int _loadVersion;
        private int _unreadMessagesCount;
        /// <summary>
        /// Key for the refresh-time bookkeeping of this challenge. It is set in Prepare and passed
        /// to the refresh service after each successful load and on wake-up.
        /// </summary>
        private string _dataRefreshKey;

        /// <summary>
        /// Tokens kept so that ViewDestroy can unsubscribe exactly these subscriptions.
        /// </summary>
        private MvxSubscriptionToken _tokenVoteSubStageSelected;
        private MvxSubscriptionToken _tokenIdeaSavedAsDraft;

        /// <summary>
        /// Raised with "DraftIdeas" when the add-idea screen closes after the new idea was saved as
        /// a draft.
        /// </summary>
        public event Action<string> OnDroidNavigate;
        /// <summary>
        /// Raised once, after the first header that loads successfully; later refreshes do not
        /// raise it again.
        /// </summary>
        public event Action<ChallengeHeaderDetailsModel> OnHeaderLoaded;

        public ChallengeDetailsViewModel(IMvxNavigationService navigationService,
            IChallengeIdeaService challengeIdeaService,
            IChallengeSuggestionService challengeSuggestionService,
            IUserDialogs userDialogs,
            IUserContext userContext,
            IConnectivityService connectivityService,
            IDialogService dialogService,
            IImageFileService imageFileService,
            IVotingService votingService,
            IChallengeIdeaCoverService challengeIdeaCoverService,
            IChallengeSuggestionCoverService challengeSuggestionCoverService,
            IRefreshDataService refreshDataService,
            IOpinionService opinionService,
            IDevice device,
            IChallengeService challengeService,
            IFilterAndSortContext filterAndSortContext,
            IChallengeChatLastViewedMessageService chatLastViewedMessageService,
            IChatService chatService,
            INamingService namingService,
            IUserProfileService userProfileService,
            IPageViewsRecorder pageViewsRecorder,
            IMvxMessenger messenger)
            : base(navigationService)
        {
            _navigationService = navigationService;
            _challengeIdeaService = challengeIdeaService;
            _challengeSuggestionService = challengeSuggestionService;
            _userDialogs = userDialogs;
            _userContext = userContext;
            _connectivityService = connectivityService;
            _dialogService = dialogService;
            _imageFileService = imageFileService;
            _votingService = votingService;
            _challengeIdeaCoverService = challengeIdeaCoverService;
            _challengeSuggestionCoverService = challengeSuggestionCoverService;
            _refreshDataService = refreshDataService;
            _opinionService = opinionService;
            _device = device;
            _challengeService = challengeService;
            _filterAndSortContext = filterAndSortContext;
            _chatLastViewedMessageService = chatLastViewedMessageService;
            _chatService = chatService;
            _namingService = namingService;
            _userProfileService = userProfileService;
            _pageViewsRecorder = pageViewsRecorder;
            _messenger = messenger;

            // The list is created once and never replaced, because the add screens receive this
            // same instance and insert into it.
            ChallengeItemDetails = new ExtendedObservableCollection<ChallengeItemCellViewModel>();
            // CanFilterIdeas and ShowZeroState depend on the item count, so every add, remove or
            // clear re-announces the computed state.
            ChallengeItemDetails.CollectionChanged += (sender, e) => RaiseStateChanged();
            // With no filter context the sort falls back to MostRecent.
            _activeIdeaSuggestionsSortType = filterAndSortContext?.FilterIdeaSuggestionsRecentOrPopular ?? ProjectRecentPopularFilter.MostRecent;
        }

        #region Properties

        public Guid ChallengeId { get; private set; }

        public ChallengeHeaderDetailsModel ChallengeHeader
        {
            get => _challengeHeader;
            set
            {
                // The state is re-announced even when the same header is set again, because most
                // computed flags read the header.
                SetProperty(ref _challengeHeader, value);
                RaiseStateChanged();
            }
        }

        public ChallengeVoteInfo ChallengeVoteInfo
        {
            get => _challengeVoteInfo;
            private set
            {
                SetProperty(ref _challengeVoteInfo, value);
                RaiseStateChanged();
            }
        }

        /// <summary>
        /// The phase tab shown; set by the tab bar (two-way binding) or by OpenVoteResults. A change
        /// reloads the list for that phase once the header is known.
        /// </summary>
        public ChallengePhases CurrentTabPhase
        {
            get => _currentTabPhase;
            set
            {
                // SetProperty returns true only for a different value. Before the first header
                // load the change is just stored, and LoadChallengeAsync then loads that tab
                // itself.
                if (SetProperty(ref _currentTabPhase, value) && ChallengeHeader != null && _isHeaderLoaded)
                {
                    ReloadTab();
                }
            }
        }

        public ExtendedObservableCollection<ChallengeItemCellViewModel> ChallengeItemDetails { get; }

        /// <summary>
        /// Copied onto every loaded idea and every new idea, so they must be loaded before
        /// LoadItemsAsync runs.
        /// </summary>
        public List<IdeaTemplateBasicModel> IdeaTemplates
        {
            get => _ideaTemplates;
            private set => SetProperty(ref _ideaTemplates, value);
        }

        public ProjectRecentPopularFilter ActiveIdeaSuggestionsSortType
        {
            get => _activeIdeaSuggestionsSortType;
            private set => SetProperty(ref _activeIdeaSuggestionsSortType, value);
        }

        /// <summary>
        /// Set by the view before it picks a file for a new post; SetFileData takes the challenge
        /// id from it.
        /// </summary>
        public GenericChallengeItem NewIdeaOrSuggestionItem { get; set; }

        public bool IsNavigationToCommentViewModelBusy
        {
            get => _isNavigationToCommentViewModelBusy;
            set => SetProperty(ref _isNavigationToCommentViewModelBusy, value);
        }

        public bool IsBusyImageLoading
        {
            get => _isBusyImageLoading;
            set => SetProperty(ref _isBusyImageLoading, value);
        }

        public bool IsInitialLoading
        {
            get => _isInitialLoading;
            set
            {
                // ShowZeroState is hidden while loading, so it is re-announced here as well.
                SetProperty(ref _isInitialLoading, value);
                RaisePropertyChanged(() => ShowZeroState);
            }
        }

        public bool EverythingIsOk
        {
            get => _everythingIsOk;
            set
            {
                // A failed load sets this to false, which keeps the zero-state message from being
                // shown as if the list were just empty.
                SetProperty(ref _everythingIsOk, value);
                RaisePropertyChanged(() => ShowZeroState);
            }
        }

        /// <summary>
        /// True when the tab shows the challenge's current stage (for Vote: its active sub-stage).
        /// </summary>
        public bool IsSelectedPhaseActive => ChallengeHeader != null && TabStageState() == 0;

        /// <summary>
        /// True when the tab's stage has not started yet, so its content is hidden.
        /// </summary>
        public bool IsHiddenStageEnabled => ChallengeHeader != null && TabStageState() > 0;

        /// <summary>
        /// Filtering is offered only when the shown tab has at least one item.
        /// </summary>
        public bool CanFilterIdeas => ChallengeHeader != null && ChallengeItemDetails.Count > 0;

        /// <summary>
        /// Joining is offered for a public or external challenge that is not closed, when the user
        /// has at most read-only access. A read-only member of a public challenge can join; a
        /// member with write access cannot.
        /// </summary>
        public bool CanJoinToChallenge => ChallengeHeader != null
            && !ChallengeHeader.IsClosed
            && (ChallengeHeader.IsPublic || ChallengeHeader.IsExternal)
            && ChallengeHeader.AccessLevel <= ChallengeAccessLevel.ReadOnly;

        /// <summary>
        /// Chat is available only to users whose access is above read-only. The same test gates the
        /// unread-count request.
        /// </summary>
        public bool CanJoinToChat => ChallengeHeader != null && ChallengeHeader.AccessLevel > ChallengeAccessLevel.ReadOnly;

        public string ChatIcon => "chat_icon_blue.svg";

        /// <summary>
        /// The badge shows only for chat members, so a stale count from before the user lost access
        /// stays hidden.
        /// </summary>
        public bool IsExistsUnreadMessages => CanJoinToChat && _unreadMessagesCount > 0;

        public string UnreadMessagesCount => _unreadMessagesCount.ToString();

        /// <summary>
        /// The view binds this through an inverting converter to the add button's Hidden, so it is
        /// true when the user may add a post or an idea in the shown tab.
        /// </summary>
        public bool IsAddPostButtonHidden => CanAddItems;

        /// <summary>
        /// The banner shows for a past or future tab until the user dismisses it for that phase.
        /// </summary>
        public bool IsPhaseStateMessageHidden => ChallengeHeader == null
            || TabStageState() == 0
            || _closedPhaseMessages.Contains(CurrentTabPhase);

        public string PhaseStateMessageTitle
        {
            get
            {
                // Reads the tab state before the null check; TabStageState returns 0 when the
                // header is null, so the check that follows still returns empty.
                var state = TabStageState();
                if (ChallengeHeader == null || state == 0)
                {
                    return string.Empty;
                }
                // A positive state means the stage has not started, a negative one means it is
                // over.
                return state > 0 ? $"{PhaseName(CurrentTabPhase)} has not started yet" : $"{PhaseName(CurrentTabPhase)} is over";
            }
        }

        public string PhaseStateMessageDescription
        {
            get
            {
                var state = TabStageState();
                if (ChallengeHeader == null || state == 0)
                {
                    return string.Empty;
                }
                var stages = TabStages();
                if (state > 0)
                {
                    // On the Vote tab with a picked sub-stage, its start date is used. Otherwise
                    // the earliest-ordered stage of the tab's phase supplies the start, and a
                    // missing date gives "Start date is not set".
                    var start = (CurrentTabPhase == ChallengePhases.Vote ? _selectedVoteSubStage : null)?.StartDate ?? stages.FirstOrDefault()?.StartDate;
                    return start.HasValue ? $"Starts on {start.Value.ToString(DateFormat)}" : "Start date is not set";
                }
                // For a finished tab, the picked vote sub-stage's end date is used, else the end
                // date of the last-ordered stage of the phase.
                var end = (CurrentTabPhase == ChallengePhases.Vote ? _selectedVoteSubStage : null)?.EndDate ?? stages.LastOrDefault()?.EndDate;
                return end.HasValue ? $"Ended on {end.Value.ToString(DateFormat)}" : "End date is not set";
            }
        }

        /// <summary>
        /// The full-screen message covers both the on-hold and the closed state; on hold takes
        /// precedence in OverlayMessage.
        /// </summary>
        public bool NeedToShowBigMessage => ChallengeHeader != null && (ChallengeHeader.IsOnHold || ChallengeHeader.IsClosed);

        public string OverlayMessage
        {
            get
            {
                if (ChallengeHeader == null)
                {
                    return string.Empty;
                }
                if (ChallengeHeader.IsOnHold)
                {
                    return "This project is on hold. You can contribute again when it is resumed.";
                }
                return ChallengeHeader.IsClosed ? "This project is closed." : string.Empty;
            }
        }

        /// <summary>
        /// Depends on the challenge's current stage, not on the tab shown, and needs at least one
        /// voted idea. A null vote info or null count makes the comparison false.
        /// </summary>
        public bool IsVoteLabelVisible => ChallengeHeader?.Stage == ChallengePhases.Vote && ChallengeVoteInfo?.VotedIdeasCount > 0;

        public string VotedLabelText
        {
            get
            {
                if (!IsVoteLabelVisible)
                {
                    return string.Empty;
                }
                // Single voting shows a bare label because only one idea can be voted.
                if (ChallengeVoteInfo.VotingType == VotingTypes.SingleVoting)
                {
                    return "VOTED";
                }
                // When no maximum is set, every idea counts as available. For example, 2 voted
                // ideas, MaxIdeasCount null and 5 ideas give "2/5 VOTED".
                var maxIdeasForVoted = ChallengeVoteInfo.MaxIdeasCount ?? ChallengeVoteInfo.IdeasCount;
                return $"{ChallengeVoteInfo.VotedIdeasCount}/{maxIdeasForVoted} VOTED";
            }
        }

        /// <summary>
        /// True when vote results exist (voting completed, or the challenge moved past Vote) and
        /// another tab is shown; OpenVoteResults then switches to the Vote tab, whose cells show them.
        /// </summary>
        public bool IsViewResultsVisible => ChallengeHeader != null
            && CurrentTabPhase != ChallengePhases.Vote
            && ChallengeHeader.Stages.Any(s => s.Phase == ChallengePhases.Vote)
            && (ChallengeHeader.Stage == ChallengePhases.Experiment
                || (ChallengeHeader.Stage == ChallengePhases.Vote && ChallengeVoteInfo?.VotingCompleted == true));

        /// <summary>
        /// Shown only after loading ends without error, with a header present and no items in the
        /// shown tab.
        /// </summary>
        public bool ShowZeroState => !IsInitialLoading && EverythingIsOk && ChallengeHeader != null && ChallengeItemDetails.Count == 0;

        public string ZeroStateTitle
        {
            get
            {
                // A future stage gets a "not started" title instead of "no items".
                if (IsHiddenStageEnabled)
                {
                    return $"{PhaseName(CurrentTabPhase)} has not started yet";
                }
                return CurrentTabPhase == ChallengePhases.Learn ? "No posts yet" : "No ideas yet";
            }
        }

        public string ZeroStateDescription
        {
            get
            {
                // The Learn tab holds posts and every other tab holds ideas, which matches what
                // LoadItemsAsync requests for each phase.
                var items = CurrentTabPhase == ChallengePhases.Learn ? "posts" : "ideas";
                if (IsHiddenStageEnabled)
                {
                    return $"The {items} will appear here when it starts";
                }
                // The invitation to add is shown only when the add button is shown too, since both
                // read CanAddItems.
                return CanAddItems ? $"Be the first to add {items} here" : $"The {items} of {PhaseName(CurrentTabPhase)} will appear here";
            }
        }

        /// <summary>
        /// Adding needs an open, not-on-hold challenge, write access, the Learn or Ideate tab
        /// showing the active stage, and no stage of that phase where the user's own access is
        /// read-only. NavigateToAddItemAsync checks this again before opening an add screen.
        /// </summary>
        private bool CanAddItems => ChallengeHeader != null
            && !ChallengeHeader.IsClosed
            && !ChallengeHeader.IsOnHold
            && ChallengeHeader.AccessLevel > ChallengeAccessLevel.ReadOnly
            && (CurrentTabPhase == ChallengePhases.Learn || CurrentTabPhase == ChallengePhases.Ideate)
            && IsSelectedPhaseActive
            && !TabStages().Any(s => s.UserAccessLevel == ChallengeAccessLevel.ReadOnly);

        #endregion

        #region Lifecycle

        public override void Prepare(ChallengeDetailNavigationParameter parameter)
        {
            // Runs before Initialize, so the id, the published idea and the refresh key are all
            // set when the first load starts.
            base.Prepare(parameter);
            ChallengeId = parameter.ChallengeID;
            // A missing published idea is replaced by an empty one, so later code can read and
            // fill ParentChallenge without null checks.
            _publishedIdea = parameter.PublishedIdea ?? new IdeaExtendedDetails();
            _dataRefreshKey = $"#challengeDetails#_{ChallengeId}";
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Subscribing before the load lets a sub-stage choice or a draft save be received as
            // soon as the view exists. A sub-stage message is ignored until a header is present.
            _tokenVoteSubStageSelected = _messenger.Subscribe<VoteSubStageSelectedMessage>(OnVoteSubStageSelected);
            _tokenIdeaSavedAsDraft = _messenger.Subscribe<UpdateDraftsTabForNewIdea>(OnIdeaSavedAsDraft);
            _refreshDataService.OnSystemWakeUp += SystemWakesUpHandler;

            // Keeps the zero state hidden until the first load finishes.
            IsInitialLoading = true;
            await LoadChallengeAsync(true);
            IsInitialLoading = false;
        }

        /// <summary>
        /// Records a page view for the tab shown on every appearance and refreshes the unread
        /// badge. Failures are only logged, since this method is async void and nothing awaits it.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            try
            {
                // The phase is sent as its numeric value.
                await _pageViewsRecorder.RecordPageView(ChallengeId.ToString(), (short)CurrentTabPhase, PageType.S1ProjectDetails);
                await UpdateUnreadMessagesAsync();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            // A view destroyed without finishing keeps its subscriptions and wake-up handler, so a
            // recreated view keeps working with this view model.
            if (!viewFinishing)
            {
                return;
            }
            if (_tokenVoteSubStageSelected != null)
            {
                _messenger.Unsubscribe<VoteSubStageSelectedMessage>(_tokenVoteSubStageSelected);
                _tokenVoteSubStageSelected = null;
            }
            if (_tokenIdeaSavedAsDraft != null)
            {
                _messenger.Unsubscribe<UpdateDraftsTabForNewIdea>(_tokenIdeaSavedAsDraft);
                _tokenIdeaSavedAsDraft = null;
            }
            // Detaches from the refresh service's event, which would otherwise keep calling back
            // into this view model.
            _refreshDataService.OnSystemWakeUp -= SystemWakesUpHandler;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Every read of a command property builds a new command instance.
        /// </summary>
        public IMvxCommand BackCommand => new MvxCommand(async () => { await _navigationService.Close(this); });

        public IMvxCommand RefreshChallengeCommand => new MvxCommand(async () =>
        {
            // The zero state stays hidden while the refresh runs.
            IsInitialLoading = true;
            await RefreshChallengeAsync(null);
            IsInitialLoading = false;
        });

        public ICommand LoadMoreCommand => new MvxCommand(async () =>
        {
            // Skips the request when the server reported no more pages, a page is already loading,
            // the tab is reloading, or no header is known.
            if (!_hasMoreItemsToLoad || _isLoadingMore || IsInitialLoading || ChallengeHeader == null)
            {
                return;
            }
            _isLoadingMore = true;
            // Passing false makes LoadItemsAsync append at the current offset instead of starting
            // over.
            await LoadItemsAsync(false);
            _isLoadingMore = false;
        });

        public IMvxCommand<SortType> ApplyFilter => new MvxCommand<SortType>(sortType =>
        {
            // Any value other than Popular maps to MostRecent.
            var sort = sortType == SortType.Popular ? ProjectRecentPopularFilter.MostPopular : ProjectRecentPopularFilter.MostRecent;
            // Choosing the sort already active does not reload.
            if (sort == ActiveIdeaSuggestionsSortType)
            {
                return;
            }
            ActiveIdeaSuggestionsSortType = sort;
            // Stores the choice in the shared context, so a new instance of this screen starts
            // with the same sort.
            _filterAndSortContext.FilterIdeaSuggestionsRecentOrPopular = sort;
            ReloadTab();
        });

        public ICommand ShowMoreChallengeDetailsCommand => new MvxCommand(async () =>
        {
            if (ChallengeHeader == null)
            {
                return;
            }
            // Passes the loaded header and vote info on, so the details screen does not fetch them
            // again.
            await _navigationService.Navigate<ChallengeMoreDetailsViewModel, Tuple<Guid, ChallengeHeaderDetailsModel, ChallengeVoteInfo>>(
                new Tuple<Guid, ChallengeHeaderDetailsModel, ChallengeVoteInfo>(ChallengeId, ChallengeHeader, ChallengeVoteInfo));
        });

        public ICommand OpenVoteResults => new MvxCommand(() =>
        {
            if (IsViewResultsVisible)
            {
                // Setting the property goes through its setter, which reloads the list for the
                // Vote tab.
                CurrentTabPhase = ChallengePhases.Vote;
            }
        });

        public ICommand ClosePhaseStateMessage => new MvxCommand(() =>
        {
            // The banner of this phase stays hidden for as long as this view model lives.
            _closedPhaseMessages.Add(CurrentTabPhase);
            RaisePropertyChanged(() => IsPhaseStateMessageHidden);
        });

        public ICommand JoinToChatCommand => new MvxCommand(async () =>
        {
            if (!CanJoinToChat)
            {
                return;
            }
            if (!_connectivityService.IsConnectedToInternet)
            {
                _dialogService.ShowNoConnection();
                return;
            }
            // Passes the current time, along with the published idea holding ParentChallenge, the
            // header and the vote info.
            await _navigationService.Navigate<ChallengeChatViewModel, Tuple<Guid, IdeaExtendedDetails, DateTimeOffset, ChallengeHeaderDetailsModel, ChallengeVoteInfo>>(
                new Tuple<Guid, IdeaExtendedDetails, DateTimeOffset, ChallengeHeaderDetailsModel, ChallengeVoteInfo>(
                    ChallengeId, _publishedIdea, DateTimeOffset.Now, ChallengeHeader, ChallengeVoteInfo));
        });

        public ICommand JoinToChallengeCommand => new MvxCommand(async () =>
        {
            if (!CanJoinToChallenge)
            {
                return;
            }

            // Only the role text changes the confirmation message; the join call is the same for
            // both.
            var isVp = _userContext.Roles?.Any(r => r == "VPofInnovations") == true;
            var message = isVp
                ? "You will be able to manage the challenge on web and receive the related emails and notifications."
                : "You will be able to contribute to this challenge, manage it on web, and receive the related emails and notifications.";

            if (!await _dialogService.ConfirmAsync(message, "Join Challenge", "Join", "Cancel"))
            {
                return;
            }

            // The loading indicator is hidden before the success message, and the refresh runs
            // afterwards. The refresh recomputes CanJoinToChallenge, CanJoinToChat and CanAddItems
            // for the new access level.
            _dialogService.ShowLoading();
            try
            {
                await _challengeService.JoinChallenge(ChallengeId);
                _dialogService.HideLoading();
                _dialogService.SuccesfullMessage(" Successfully joined!");
                await RefreshChallengeAsync(null);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                _dialogService.HideLoading();
                _dialogService.ShowAlert("Join Challenge", "You could not join the challenge. Please try again.");
            }
        });

        public IMvxCommand ShowAddIdeaInfoViewCommand => new MvxCommand(async () =>
        {
            // The item type follows the tab: a post on Learn, a draft idea otherwise.
            await NavigateToAddItemAsync(CreateNewItem(ChallengeId), null);
        });

        #endregion

        #region Public methods

        /// <summary>
        /// Reloads the header, the vote info and the first page of the shown tab, then calls the
        /// callback (cells use it to end their loading state).
        /// </summary>
        public async Task RefreshChallengeAsync(Action callback)
        {
            // Without an id there is nothing to load, but the callback still runs so a waiting
            // cell can end its loading state.
            if (ChallengeId != Guid.Empty)
            {
                await LoadChallengeAsync(false);
            }
            // Invoked after the load, whether or not it succeeded, since LoadChallengeAsync
            // catches its own errors.
            callback?.Invoke();
        }

        /// <summary>
        /// Deletes the idea or post on the server and removes its cell from the list.
        /// </summary>
        public async void DeleteChallengeItem(GenericChallengeItem item, ChallengeItemCellViewModel cell)
        {
            // Runs as async void from cells; every failure is handled inside, because nothing
            // awaits it.
            if (item == null)
            {
                return;
            }
            if (!_connectivityService.IsConnectedToInternet)
            {
                _dialogService.ShowNoConnection();
                return;
            }

            _dialogService.ShowLoading();
            try
            {
                // Posts are deleted through the post service and receive the whole object; ideas
                // are deleted by id through the idea service.
                if (item is SuggestionDetails suggestion)
                {
                    await _challengeSuggestionService.DeleteItemAsync(suggestion);
                }
                else
                {
                    await _challengeIdeaService.DeleteItemAsync(item.Id);
                }

                // The passed cell is used only if it is still in the list; otherwise the cell is
                // looked up by the item's id. A cell that is already gone is simply not removed.
                var existing = cell != null && ChallengeItemDetails.Contains(cell)
                    ? cell
                    : ChallengeItemDetails.FirstOrDefault(c => c.ChallengeItem?.Id == item.Id);
                if (existing != null)
                {
                    ChallengeItemDetails.Remove(existing);
                }

                // The analytics provider comes from the base class and may be null.
                _analyticProvider?.Log("Challenge item deleted", new Dictionary<string, string>
                {
                    { "Challenge Id", item.ChallengeId.ToString() },
                    { "Challenge item Id", item.Id.ToString() }
                });
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                _dialogService.ShowAlert("Deletion error", "The item could not be deleted. Please try again.");
            }
            finally
            {
                // Runs after both success and failure, so the loading indicator never stays up.
                _dialogService.HideLoading();
            }
        }

        /// <summary>
        /// Receives a picked or captured file from the view: a cover goes on a new post, anything
        /// else becomes its first attachment; then the add screen of the shown tab opens.
        /// </summary>
        public async void SetFileData(FileParams fileData)
        {
            // Without a header the add screen's rules cannot be checked, so the file is dropped.
            if (fileData == null || ChallengeHeader == null)
            {
                return;
            }

            // Uses the challenge id of the item the view prepared, if it has one, otherwise this
            // challenge.
            var challengeId = NewIdeaOrSuggestionItem != null && NewIdeaOrSuggestionItem.ChallengeId != Guid.Empty
                ? NewIdeaOrSuggestionItem.ChallengeId
                : ChallengeId;
            // Cleared at once, so a later file pick cannot reuse a stale item.
            NewIdeaOrSuggestionItem = null;

            var item = CreateNewItem(challengeId);
            AttachmentCellViewModel attachment = null;
            // A cover becomes the item's media. Any other role becomes an attachment cell created
            // for the new item's id and phase, and the attachment count goes up by one.
            if (fileData.FileRole == FileTypeRoles.Cover)
            {
                item.MediaFileParams = fileData;
            }
            else
            {
                attachment = AttachmentsHelper.CreateNewAttacment(item.Id.ToString(), CurrentTabPhase, fileData);
                item.AttachmentsCount++;
            }

            // CanAddItems is checked inside, so a file picked while adding is not allowed is
            // ignored.
            await NavigateToAddItemAsync(item, attachment);
        }

        #endregion

        #region Loading

        private async Task LoadChallengeAsync(bool selectInitialTab)
        {
            try
            {
                // A null header marks the screen as failed and leaves the previous header and
                // items in place.
                var header = await _challengeService.GetChallngeHeaderById(ChallengeId);
                if (header == null)
                {
                    EverythingIsOk = false;
                    return;
                }
                // Guarantees a stage list, so the Any, Where and OrderBy calls below and in the
                // computed properties never see null.
                header.Stages ??= new List<ChallengeStageMenuModel>();

                // The tab is chosen again on the first load, and also when a refresh no longer
                // lists the shown phase among the stages.
                if (selectInitialTab || !header.Stages.Any(s => s.Phase == _currentTabPhase))
                {
                    _currentTabPhase = InitialPhase(header);
                }
                // A picked vote sub-stage that disappeared from the header is dropped, so
                // SubStageIdFor falls back to the active one.
                if (_selectedVoteSubStage != null && !header.Stages.Any(s => s.Id == _selectedVoteSubStage.Id))
                {
                    _selectedVoteSubStage = null;
                }

                // Set only after the tab and sub-stage are settled, so the flags it announces use
                // the final values.
                ChallengeHeader = header;
                // Filled only once, from the first header; later refreshes do not update this
                // copy, which new ideas inherit.
                if (_publishedIdea.ParentChallenge == null)
                {
                    _publishedIdea.ParentChallenge = CreateParentChallenge(header);
                }

                // Templates and vote info are loaded before the items because LoadItemsAsync
                // copies both onto each idea.
                IdeaTemplates = await LoadIdeaTemplatesAsync();
                await LoadVoteInfoAsync();
                // Announces the tab, because the field may have been changed directly above
                // without notification.
                await RaisePropertyChanged(() => CurrentTabPhase);

                if (!_isHeaderLoaded)
                {
                    _isHeaderLoaded = true;
                    OnHeaderLoaded?.Invoke(header);
                }

                // Always a reset load, so a refresh replaces the list with the first page.
                await LoadItemsAsync(true);
                await UpdateUnreadMessagesAsync();
                if (_dataRefreshKey != null)
                {
                    // Records the refresh time only after a load that did not throw, which feeds
                    // ShouldRefreshDataFromServer on wake-up.
                    _refreshDataService.UpdateRefreshTime(_dataRefreshKey);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                EverythingIsOk = false;
            }
            // Runs after success and failure, so the flags reflect whatever header is now set.
            RaiseStateChanged();
        }

        /// <summary>
        /// Started without being awaited from the tab setter, ApplyFilter and the sub-stage
        /// handler; errors are logged here.
        /// </summary>
        private async void ReloadTab()
        {
            IsInitialLoading = true;
            // Clears the old tab's items at once, so they are not shown under the new tab while
            // the request runs.
            ChallengeItemDetails.Clear();
            try
            {
                // Vote info is reloaded first because it depends on the tab and sub-stage and is
                // copied onto Vote ideas.
                await LoadVoteInfoAsync();
                await LoadItemsAsync(true);
                await _pageViewsRecorder.RecordPageView(ChallengeId.ToString(), (short)CurrentTabPhase, PageType.S1ProjectDetails);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
            IsInitialLoading = false;
            RaiseStateChanged();
        }

        /// <summary>
        /// Loads one page of the shown tab: the first page (reset) replaces the list, later pages
        /// are inserted in the current sort order, skipping items the list already holds. A result
        /// that arrives after the tab or sort changed is dropped.
        /// </summary>
        private async Task LoadItemsAsync(bool reset)
        {
            // Reads the header once, so a header replaced during the await does not mix with this
            // request.
            var header = ChallengeHeader;
            if (header == null)
            {
                return;
            }

            if (reset)
            {
                // Invalidates any page still in flight and restarts paging from offset 0.
                _loadVersion++;
                _loadedFromServerCount = 0;
                _hasMoreItemsToLoad = true;
            }
            // Snapshots the version, tab, sort and offset, and compares them again after the
            // await.
            var version = _loadVersion;
            var phase = CurrentTabPhase;
            var sort = ActiveIdeaSuggestionsSortType;
            var start = _loadedFromServerCount;

            try
            {
                var items = new List<GenericChallengeItem>();
                var hasNext = false;

                // The Learn tab loads posts; Ideate, Vote and Experiment load ideas of the
                // matching sub-stage. Any other phase requests nothing, which leaves an empty list
                // and no further pages.
                if (phase == ChallengePhases.Learn)
                {
                    var result = await _challengeSuggestionService.GetItemsAsync(ChallengeId, sort, start, DefaultPageSize);
                    items.AddRange(result?.Items ?? Enumerable.Empty<SuggestionDetails>());
                    hasNext = result?.HasNext ?? false;
                }
                else if (phase == ChallengePhases.Ideate || phase == ChallengePhases.Vote || phase == ChallengePhases.Experiment)
                {
                    var subStageId = SubStageIdFor(phase);
                    var result = await _challengeIdeaService.GetItemsAsync(ChallengeId, subStageId, sort, phase, start, DefaultPageSize);
                    foreach (var idea in result?.Items ?? Enumerable.Empty<IdeaExtendedDetails>())
                    {
                        // Each idea is stamped with the phase it was loaded under and the
                        // challenge's templates, so cells and detail screens need no other
                        // lookups.
                        idea.IdeaPhase = phase;
                        idea.ChallengeIdeaTemplates = IdeaTemplates;
                        // Counts only the metric templates.
                        idea.TemplateMetricsCount = IdeaTemplates.Count(t => t.DataType == IdeaTemplateDataTypes.Metric);
                        // Ideas without a parent challenge take the one built from the header.
                        idea.ParentChallenge ??= _publishedIdea.ParentChallenge;
                        // Ideas the server returned without a sub-stage get the one they were
                        // requested for.
                        if (idea.SubStageId == Guid.Empty)
                        {
                            idea.SubStageId = subStageId;
                        }
                        if (phase == ChallengePhases.Vote)
                        {
                            // Vote ideas without their own vote info share the screen's vote info.
                            idea.VoteInfo ??= ChallengeVoteInfo;
                        }
                        items.Add(idea);
                    }
                    hasNext = result?.HasNext ?? false;
                }

                // Example: the user switches from Ideate to Vote while an Ideate page is loading;
                // that page returns with a different phase and version and is dropped. A load-more
                // page racing a reset is dropped by the version check.
                if (version != _loadVersion || phase != CurrentTabPhase || sort != ActiveIdeaSuggestionsSortType)
                {
                    return;
                }

                // Counts every returned item, including duplicates skipped below, so the offset
                // follows the server's paging rather than the list size.
                _loadedFromServerCount += items.Count;
                _hasMoreItemsToLoad = hasNext;

                foreach (var item in items)
                {
                    item.Attachments ??= new List<Attachment>();
                    // Items without a challenge id take this challenge's id, which
                    // DeleteChallengeItem and the add screens rely on.
                    item.ChallengeId = item.ChallengeId == Guid.Empty ? ChallengeId : item.ChallengeId;
                }

                if (reset)
                {
                    // Clears again, because the list may have changed while the request was
                    // running.
                    ChallengeItemDetails.Clear();
                    ChallengeItemDetails.AddRange(items.Select(CreateCell));
                }
                else
                {
                    // Later pages go through an insert strategy that matches the sort, so the list
                    // keeps its order even if items shifted on the server between pages.
                    IInsertSortedChallengeItemStrategy strategy = sort == ProjectRecentPopularFilter.MostPopular
                        ? new InsertMostPopularChallengeItemStrategy()
                        : new InsertMostRecentChallengeItemStrategy();
                    // Skips items whose id is already listed, for example one the user just added
                    // or one that moved to a later page.
                    foreach (var item in items.Where(i => !ChallengeItemDetails.Any(c => c.ChallengeItem?.Id == i.Id)))
                    {
                        strategy.InsertSorted(ChallengeItemDetails, CreateCell(item));
                    }
                }

                // Clears a previous failure state once a page loads.
                EverythingIsOk = true;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                // The list is left as it was; the flag keeps the zero state hidden.
                EverythingIsOk = false;
            }
        }

        private ChallengeItemCellViewModel CreateCell(GenericChallengeItem item)
        {
            // Cells get this view model, so they can call RefreshChallengeAsync and
            // DeleteChallengeItem and read the header and tab.
            var cell = ChallengeItemCellViewModel.Create(this, _navigationService, item);
            // Marked loaded because the item already holds server data.
            cell.IsLoaded = true;
            return cell;
        }

        private async Task LoadVoteInfoAsync()
        {
            var header = ChallengeHeader;
            // Vote info is needed only when the challenge is in its Vote stage (for the voted
            // label) or the Vote tab is shown; otherwise it is cleared.
            if (header == null || (header.Stage != ChallengePhases.Vote && CurrentTabPhase != ChallengePhases.Vote))
            {
                ChallengeVoteInfo = null;
                return;
            }

            try
            {
                var subStageId = SubStageIdFor(ChallengePhases.Vote);
                // With no Vote sub-stage an empty info is used without a request. An empty info is
                // also used for a null result, so cells and labels read defaults rather than null.
                ChallengeVoteInfo = subStageId == Guid.Empty
                    ? new ChallengeVoteInfo()
                    : await _votingService.GetVotingInfo(ChallengeId, subStageId) ?? new ChallengeVoteInfo();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                // A failed request leaves empty vote info rather than the previous one.
                ChallengeVoteInfo = new ChallengeVoteInfo();
            }
        }

        private async Task<List<IdeaTemplateBasicModel>> LoadIdeaTemplatesAsync()
        {
            try
            {
                // A null result or a failure both give an empty list, so the template count and
                // new ideas never see null.
                return await _challengeService.GetIdeaTemplates(ChallengeId) ?? new List<IdeaTemplateBasicModel>();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                return new List<IdeaTemplateBasicModel>();
            }
        }

        private async Task UpdateUnreadMessagesAsync()
        {
            // Skips the request for users without chat access; the badge flags then keep their
            // previous values.
            if (!CanJoinToChat || ChallengeId == Guid.Empty)
            {
                return;
            }
            try
            {
                _unreadMessagesCount = await _chatService.GetUnreadMessageCountAsync(ChallengeId);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                // A failed request resets the badge to zero.
                _unreadMessagesCount = 0;
            }
            // The counter is a plain field, so both badge properties are announced by hand.
            await RaisePropertyChanged(() => UnreadMessagesCount);
            await RaisePropertyChanged(() => IsExistsUnreadMessages);
        }

        #endregion

        #region Helpers

        private async Task NavigateToAddItemAsync(GenericChallengeItem item, AttachmentCellViewModel attachment)
        {
            // Checked here as well, because SetFileData and the add command reach this method
            // without checking first.
            if (!CanAddItems)
            {
                return;
            }

            // Opens the window in which a draft-saved message counts, and clears any leftover
            // value from before.
            _isAddingItem = true;
            _ideaSavedAsDraft = false;
            try
            {
                if (item is SuggestionDetails suggestion)
                {
                    // The add screen receives the live list and this view model, so it can insert
                    // the new cell and call back. Posts have no draft handling.
                    await _navigationService.Navigate<AddSuggestionViewModel, Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, SuggestionDetails, ChallengePhases, AttachmentCellViewModel>>(
                        new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, SuggestionDetails, ChallengePhases, AttachmentCellViewModel>(
                            item.ChallengeId, ChallengeItemDetails, this, suggestion, CurrentTabPhase, attachment));
                }
                else
                {
                    // The idea screen is awaited for an int result, so this line returns only when
                    // that screen closes; only then is the draft flag read.
                    await _navigationService.Navigate<AddIdeaViewModel, Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, IdeaExtendedDetails, ChallengePhases, AttachmentCellViewModel>, int>(
                        new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, IdeaExtendedDetails, ChallengePhases, AttachmentCellViewModel>(
                            item.ChallengeId, ChallengeItemDetails, this, (IdeaExtendedDetails)item, CurrentTabPhase, attachment));

                    if (_ideaSavedAsDraft)
                    {
                        OnDroidNavigate?.Invoke("DraftIdeas");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
            // The window closes after success and failure alike.
            _isAddingItem = false;
            _ideaSavedAsDraft = false;
        }

        private GenericChallengeItem CreateNewItem(Guid challengeId)
        {
            // Learn creates a post. Every other tab creates a draft idea in that phase with the
            // current templates.
            if (CurrentTabPhase == ChallengePhases.Learn)
            {
                return new SuggestionDetails
                {
                    ChallengeId = challengeId
                };
            }

            return new IdeaExtendedDetails
            {
                ChallengeId = challengeId,
                Status = IdeaStatuses.Draft,
                IdeaPhase = CurrentTabPhase,
                ChallengeIdeaTemplates = IdeaTemplates
            };
        }

        private ChallengePhases InitialPhase(ChallengeHeaderDetailsModel header)
        {
            // The phase requested by the published idea wins when the header has a stage for it.
            var requested = _publishedIdea?.IdeaPhase ?? ChallengePhases.None;
            if (requested != ChallengePhases.None && header.Stages.Any(s => s.Phase == requested))
            {
                return requested;
            }
            // Otherwise the challenge's current stage is used. With no current stage and at least
            // one stage listed, the lowest-ordered stage is used; with no stages at all, None is
            // returned.
            if (header.Stage != ChallengePhases.None || !header.Stages.Any())
            {
                return header.Stage;
            }
            return header.Stages.OrderBy(s => s.Order).First().Phase;
        }

        private ChallengeListItemModel CreateParentChallenge(ChallengeHeaderDetailsModel header)
        {
            // Builds the list-item form of the challenge that add screens and new ideas read as
            // their parent.
            return new ChallengeListItemModel
            {
                Id = ChallengeId,
                Name = header.Name,
                Description = header.Description,
                Phase = header.Stage,
                ImgUrl = header.ImgUrl,
                DaysToPhaseEnd = header.DaysToPhaseEnd,
                IsClosed = header.IsClosed,
                IsUrgent = header.IsUrgent,
                IsOnHold = header.IsOnHold,
                IsPublic = header.IsPublic,
                IsExternal = header.IsExternal,
                AccessLevel = header.AccessLevel,
                IsSelfJoined = header.IsParticipantSelfJoined
            };
        }

        private List<ChallengeStageMenuModel> TabStages()
        {
            // Stages of the shown phase sorted by Order; an empty list when no header or stages
            // are known.
            return ChallengeHeader?.Stages?
                .Where(s => s.Phase == CurrentTabPhase)
                .OrderBy(s => s.Order)
                .ToList() ?? new List<ChallengeStageMenuModel>();
        }

        /// <summary>
        /// The sub-stage whose items a phase shows: the vote sub-stage picked in the tab bar, else
        /// the active one, else the last (past phase) or first (future phase) of that phase.
        /// </summary>
        private Guid SubStageIdFor(ChallengePhases phase)
        {
            // Callers check that ChallengeHeader is set before calling this.
            var header = ChallengeHeader;
            if (phase == ChallengePhases.Vote && _selectedVoteSubStage != null)
            {
                return _selectedVoteSubStage.Id;
            }
            var stages = header.Stages.Where(s => s.Phase == phase).OrderBy(s => s.Order).ToList();
            // The challenge's active sub-stage wins when it belongs to this phase.
            if (stages.Any(s => s.Id == header.ActiveSubStageId))
            {
                return header.ActiveSubStageId;
            }
            // The code treats a lower enum value as an earlier phase. For a phase before the
            // current stage, the last sub-stage is used (its final results); for the current or a
            // later one, the first. Empty gives Guid.Empty.
            var stage = phase < header.Stage ? stages.LastOrDefault() : stages.FirstOrDefault();
            return stage?.Id ?? Guid.Empty;
        }

        /// <summary>
        /// -1 when the shown tab is a finished stage, 0 when it is the active one, 1 when it has not
        /// started yet.
        /// </summary>
        private int TabStageState()
        {
            // Returns 0 without a header, so the banner and hidden-stage flags stay off before
            // loading.
            var header = ChallengeHeader;
            if (header == null)
            {
                return 0;
            }
            if (CurrentTabPhase != header.Stage)
            {
                // Depends on the enum values of ChallengePhases following the stage order.
                return CurrentTabPhase < header.Stage ? -1 : 1;
            }
            // Within the Vote stage, a picked sub-stage other than the active one is past if its
            // Order is lower and future if higher. It counts as past when the active sub-stage is
            // not in the list.
            if (CurrentTabPhase == ChallengePhases.Vote && _selectedVoteSubStage != null && _selectedVoteSubStage.Id != header.ActiveSubStageId)
            {
                var active = header.Stages?.FirstOrDefault(s => s.Id == header.ActiveSubStageId);
                return active == null || _selectedVoteSubStage.Order < active.Order ? -1 : 1;
            }
            return 0;
        }

        private string PhaseName(ChallengePhases phase)
        {
            // Falls back to the enum name when the naming service is absent or returns nothing.
            var name = _namingService?.GetChallengePhaseName(phase);
            return string.IsNullOrEmpty(name) ? phase.ToString() : name;
        }

        private void RaiseStateChanged()
        {
            // Every computed flag that reads the header, the tab, the vote info or the item count
            // is announced here, because none of them has its own backing field. A new flag of
            // that kind needs a line here too.
            RaisePropertyChanged(() => IsSelectedPhaseActive);
            RaisePropertyChanged(() => IsHiddenStageEnabled);
            RaisePropertyChanged(() => CanFilterIdeas);
            RaisePropertyChanged(() => CanJoinToChallenge);
            RaisePropertyChanged(() => CanJoinToChat);
            RaisePropertyChanged(() => IsExistsUnreadMessages);
            RaisePropertyChanged(() => IsAddPostButtonHidden);
            RaisePropertyChanged(() => IsPhaseStateMessageHidden);
            RaisePropertyChanged(() => PhaseStateMessageTitle);
            RaisePropertyChanged(() => PhaseStateMessageDescription);
            RaisePropertyChanged(() => NeedToShowBigMessage);
            RaisePropertyChanged(() => OverlayMessage);
            RaisePropertyChanged(() => IsVoteLabelVisible);
            RaisePropertyChanged(() => VotedLabelText);
            RaisePropertyChanged(() => IsViewResultsVisible);
            RaisePropertyChanged(() => ShowZeroState);
            RaisePropertyChanged(() => ZeroStateTitle);
            RaisePropertyChanged(() => ZeroStateDescription);
        }

        #endregion

        #region Message handlers

        private void OnVoteSubStageSelected(VoteSubStageSelectedMessage message)
        {
            // Ignores sub-stages that are not among the loaded header's stages, including every
            // message that arrives before the first header.
            if (message?.SelectedSubStage == null || ChallengeHeader == null
                || !ChallengeHeader.Stages.Any(s => s.Id == message.SelectedSubStage.Id))
            {
                return;
            }
            _selectedVoteSubStage = message.SelectedSubStage;
            // Outside the Vote tab the choice is only stored, and it applies the next time the
            // Vote tab loads.
            if (CurrentTabPhase == ChallengePhases.Vote && _isHeaderLoaded)
            {
                ReloadTab();
            }
        }

        private void OnIdeaSavedAsDraft(UpdateDraftsTabForNewIdea message)
        {
            // Draft messages that arrive while no add screen was opened from here are ignored.
            if (_isAddingItem)
            {
                _ideaSavedAsDraft = true;
            }
        }

        private async void SystemWakesUpHandler()
        {
            // Refreshes after wake-up only on a Wi-Fi connection and only when the refresh service
            // says the data for this key is due.
            if (_connectivityService.IsConnectedAndWiFi && _refreshDataService.ShouldRefreshDataFromServer(_dataRefreshKey))
            {
                await RefreshChallengeAsync(null);
            }
        }

        #endregion
    }
}
