/*
 * Builds the list-cell state for one challenge idea or suggestion, shown inside a challenge
 * details screen. The constructor removes duplicate attachments and records like/dislike
 * baselines. It also derives the vote, feedback and linked-idea labels from the item and from the
 * parent ChallengeDetailsViewModel. Most visibility getters read live parent state (current tab
 * phase, header stages, access levels, vote info), so their results change as the parent changes.
 * Commands apply like/dislike changes locally before sending them to the opinion service, and open
 * linked ideas, details, comments and voting screens. Linked ideas are fetched one by one and
 * wrapped in new cells through the static Create factory. The counter field and the parent's
 * IsNavigationToCommentViewModelBusy flag keep overlapping taps from starting a second navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.LikesDislikes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Suggestion;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Votes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Votes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using IDialogService = SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.IDialogService;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think
{
    /// <summary>
    /// AllowedForVoting, IsEditPostButtonHidden, IsIdeaStatusLabelHidden, Prepare and the commands
    /// read the parent view model without a null check, so those members need a non-null parent;
    /// only a few getters such as IsShowVoteResults and IsPinnedStatusVisible return false when it
    /// is missing.
    /// </summary>
    public class ChallengeItemCellViewModel : BaseChallengeItemViewModel
    {
        /// <summary>
        /// Backing field for the overridden ChallengeItem; LikesCount, DislikesCount, IsPostLiked,
        /// IsPostDisliked, AvatarUrl and Position all read and write straight through to this
        /// object.
        /// </summary>
        private GenericChallengeItem _challengeItem;

        private readonly IOpinionService _opinionService;
        private readonly INamingService _namingService;
        /// <summary>
        /// Taken from the IoC container in the constructor rather than from a constructor
        /// parameter.
        /// </summary>
        private readonly IVotingService _votingService;

        /// <summary>
        /// Like total without the current user's own like, e.g. 5 likes with UserLiked true gives
        /// 4; SendLike sets LikesCount to this value or to this value plus one, so a toggle never
        /// counts the user twice.
        /// </summary>
        private int _initialLikesCount;
        /// <summary>
        /// Dislike total without the current user's own dislike, computed like the likes baseline
        /// and used the same way by SendDislike.
        /// </summary>
        private int _initialiDislikesCount;

        /// <summary>
        /// Parent details view model; also exposed as ParentViewModel and passed on to linked-idea
        /// cells and the detail screen.
        /// </summary>
        public ChallengeDetailsViewModel _challengeDetailViewModel;

        /// <summary>
        /// Cells for linked ideas, filled by LoadLinkedIdeas; starts as an empty list so Count and
        /// Clear can be called without a null check.
        /// </summary>
        private List<ChallengeItemCellViewModel> _linkedIdeas;
        /// <summary>
        /// Re-entry guard shared by ShowLinkedIdeasCommand and ShowChallengeItemDetailCommand: it
        /// is 1 while either is running, so a second tap returns at once.
        /// </summary>
        private int counter;

        /// <summary>
        /// Compared by Order against _selectedSubStage in AllowedForVoting and IsShowVoteResults;
        /// whenever _selectedSubStage is non-null this must be non-null too, because its Order is
        /// read without a check.
        /// </summary>
        private ChallengeStageMenuModel _challengeSubStage;
        private ChallengeStageMenuModel _selectedSubStage;

        /// <summary>
        /// Each read returns a new command that does nothing.
        /// </summary>
        public ICommand EmptyCommand => new MvxCommand(() => { });

        /// <summary>
        /// Lets the detail navigation tuple carry this cell, so the detail screen can work with the
        /// cell that opened it.
        /// </summary>
        private ChallengeItemCellViewModel Self => this;

        /// <summary>
        /// Used only by the constructor to build the de-duplicated attachment list.
        /// </summary>
        private List<Attachment> tempAttachmentList;

        public ChallengeItemCellViewModel(
            IMvxNavigationService navigationService,
            ChallengeDetailsViewModel challengeDetailViewModel,
            GenericChallengeItem challengeIdea,
            IOpinionService opinionService,
            IChallengeSuggestionService challengeSuggestionService,
            INamingService namingService,
            IUserDialogs userDialogs,
            IChallengeIdeaService challengeIdeaService,
            IChallengeIdeaCoverService challengeIdeaCoverService,
            IChallengeSuggestionCoverService challengeSuggestionCoverService,
            IImageFileService coverImageFileService,
            IUserContext userContext,
            IConnectivityService connectivityService,
            IDialogService dialogService)
            : base(
            navigationService,
            userDialogs,
            challengeIdea,
            challengeIdeaService,
            challengeIdeaCoverService,
            challengeSuggestionCoverService,
            coverImageFileService,
            userContext,
            connectivityService,
            dialogService)
        {
            // Keeps the first attachment with each Id, in order: Ids A, B, A, C become A, B, C.
            // The passed item's Attachments list is replaced, so the caller's object changes too.
            // Attachments must not be null.
            if (challengeIdea.Attachments.Count > 0)
            {
                if (tempAttachmentList == null)
                {
                    tempAttachmentList = new List<Attachment>();
                }
                tempAttachmentList.Add(challengeIdea.Attachments[0]);

                for (int i = 1; i < challengeIdea.Attachments.Count; i++)
                {
                    // Scans every kept Id for each new attachment, so the work grows with the
                    // square of the attachment count.
                    if (!tempAttachmentList.Select(x => x.Id).Where(x => x == challengeIdea.Attachments[i].Id).Any())
                    {
                        tempAttachmentList.Add(challengeIdea.Attachments[i]);
                    }
                }
                challengeIdea.Attachments = tempAttachmentList;
            }
            _challengeDetailViewModel = challengeDetailViewModel;
            // The item is assigned before the opinion block below, because the LikesCount and
            // IsPostLiked setters write into ChallengeItem.
            ChallengeItem = challengeIdea;
            // _idea is assigned here only when the item carries extended idea details.
            if (ChallengeItem is IdeaExtendedDetails ideaDetails)
            {
                _idea = ChallengeItem as IdeaExtendedDetails;
            }

            _opinionService = opinionService;
            if (_idea != null)
            {
                if (_idea is IdeaExtendedDetails ideaExtended)
                {
                    var suggestionDetails = ChallengeItem as IdeaDetails;
                    // When UserOpinion is null, the baselines stay 0 and the item keeps its
                    // existing counts.
                    if (suggestionDetails.UserOpinion != null)
                    {
                        // Removes the user's own dislike from the baseline: DislikesCount 3 with
                        // UserDisliked true gives 2, and with UserDisliked false it stays 3.
                        _initialiDislikesCount = suggestionDetails.UserOpinion?.UserDisliked ?? false
                                ? suggestionDetails.UserOpinion.DislikesCount - 1
                                : suggestionDetails.UserOpinion.DislikesCount;
                        _initialLikesCount = suggestionDetails.UserOpinion?.UserLiked ?? false
                                ? suggestionDetails.UserOpinion.LikesCount - 1
                                : suggestionDetails.UserOpinion.LikesCount;
                        // Copies the opinion totals and the user's flags onto the item itself,
                        // where the like/dislike bindings read them.
                        LikesCount = suggestionDetails.UserOpinion.LikesCount;
                        DislikesCount = suggestionDetails.UserOpinion.DislikesCount;
                        IsPostLiked = suggestionDetails.UserOpinion.UserLiked;
                        IsPostDisliked = suggestionDetails.UserOpinion.UserDisliked;
                    }
                }
                else
                {
                    // On this path UserOpinion is read without a null check, so it must be
                    // present.
                    var suggestionDetails = ChallengeItem as SuggestionDetails;
                    _initialiDislikesCount = suggestionDetails.UserOpinion.UserDisliked
                            ? suggestionDetails.UserOpinion.DislikesCount - 1
                            : suggestionDetails.UserOpinion.DislikesCount;
                    _initialLikesCount = suggestionDetails.UserOpinion.UserLiked
                            ? suggestionDetails.UserOpinion.LikesCount - 1
                            : suggestionDetails.UserOpinion.LikesCount;
                    LikesCount = suggestionDetails.UserOpinion.LikesCount;
                    DislikesCount = suggestionDetails.UserOpinion.DislikesCount;
                    IsPostLiked = suggestionDetails.UserOpinion.UserLiked;
                    IsPostDisliked = suggestionDetails.UserOpinion.UserDisliked;
                }
            }

            // Hides the like/dislike/comment container when any header stage for the current tab
            // phase gives the user ReadOnly access; with no parent, the field stays false.
            if (_challengeDetailViewModel != null)
                if (_challengeDetailViewModel.ChallengeHeader.Stages.Where(x => x.Phase == _challengeDetailViewModel.CurrentTabPhase && x.UserAccessLevel == ChallengeAccessLevel.ReadOnly).Any())
                {
                    LikeDislikeCommentIdeaContainerHidden = true;
                }
                else
                {
                    LikeDislikeCommentIdeaContainerHidden = false;
                }

            _namingService = namingService;
            _votingService = MvvmCross.Mvx.IoCProvider.Resolve<IVotingService>();

            // Starts with an empty list so LoadLinkedIdeas and IsLinkedIdeaContainerVisible can
            // read Count before anything is loaded.
            LinkedIdeas = new List<ChallengeItemCellViewModel>();
            // The handler captures this cell and runs on every connectivity change reported by the
            // service.
            _connectivityService.ConnectionTypeChangedEventHandler += async (sender, e) =>
            {
                // When Wi-Fi or cellular is up but there is no internet, the handler waits for
                // internet before it checks the offline-vote state.
                if (e.ConnectionType.Any(x => x == ConnectivityType.WiFi || x == ConnectivityType.Cellular)
                && e.IsConnectedToInternet == false)
                {
                    await _connectivityService.WaitWhileWifiInternetConnectionWillBeAvailable();
                }

                // A vote cast while offline triggers one refresh of the parent challenge once
                // internet returns; IsLoaded stays false until the refresh callback sets it back
                // to true.
                if (HasVotedButNoConnection && _connectivityService.IsConnectedToInternet)
                {
                    IsLoaded = false;
                    _challengeDetailViewModel.RefreshChallengeAsync(() => IsLoaded = true);
                }

                // The flag is updated only after the check above, so the event that restores
                // internet still sees the old true value and starts the refresh.
                HasVotedButNoConnection = IsVoted && !_connectivityService.IsConnectedToInternet;
            };

            // The inner condition and the value assigned to IsVoted are the same three tests, so
            // IsVoted is always true inside this block.
            if (_challengeDetailViewModel?.ChallengeVoteInfo != null)
            {
                if (
                   _challengeDetailViewModel.ChallengeVoteInfo.VotingCompleted
                   || _challengeDetailViewModel.ChallengeHeader.IsClosed
                   || _challengeDetailViewModel.ChallengeHeader.Stage == ChallengePhases.Experiment
                   )
                {
                    IsVoted = _challengeDetailViewModel.ChallengeVoteInfo.VotingCompleted
                               || _challengeDetailViewModel.ChallengeHeader.IsClosed
                               || _challengeDetailViewModel.ChallengeHeader.Stage == ChallengePhases.Experiment;
                    if (_idea != null
                        && (_idea as IdeaExtendedDetails).VotingData != null)
                    {
                        // Formats the average with one decimal using the current culture, e.g.
                        // 3.46 becomes "3.5"; some cultures use a comma as the separator.
                        Avarage = (_idea as IdeaExtendedDetails).VotingData.VotingStatistics.AverageVotesValue.ToString("0.0");
                        // With IsVoted true here, the text comes from the counts, e.g. 7 idea
                        // votes and 20 users give "7 out of 20 Voted".
                        VoteResultsWithTotal = IsVoted ? $"{(_idea as IdeaExtendedDetails).VotingData.VotingStatistics.IdeaVotesCount} out of {(_idea as IdeaExtendedDetails).VotersCount.AllUsersCount} Voted" : "0 out of 0 Voted";
                    }
                }
            }
            // The feedback label is shown only for an extended idea whose HasFeedback is true;
            // every other case hides it.
            if (IsIdea)
            {
                if (_idea is IdeaExtendedDetails)
                {
                    // One linked Id gives "1 Linked idea" and three give "3 Linked ideas"; a null
                    // LinkedIdeaIds makes the count null, which interpolates as empty text, giving
                    // " Linked ideas".
                    LinkedIdeaFormated = LinkedIdeaFormated = (_idea as IdeaExtendedDetails)?.LinkedIdeaIds?.Count() == 1 ? $"1 Linked idea" : $"{(_idea as IdeaExtendedDetails)?.LinkedIdeaIds?.Count()} Linked ideas";
                    IsFeedBackLabelHidden = (_idea as IdeaExtendedDetails).HasFeedback ? false : true;
                }
                else
                {
                    IsFeedBackLabelHidden = true;
                }
            }
            else
            {
                IsFeedBackLabelHidden = true;
            }
        }

        public event Action OnVotingResultsLoaded;

        /// <summary>
        /// The setter also raises AllowedForVoting, because that value depends on the item's idea
        /// status.
        /// </summary>
        public override GenericChallengeItem ChallengeItem
        {
            get => _challengeItem;
            protected set
            {
                SetProperty(ref _challengeItem, value);
                RaisePropertyChanged(() => AllowedForVoting);
            }
        }

        public ChallengeDetailsViewModel ParentViewModel => _challengeDetailViewModel;

        /// <summary>
        /// Filters the idea's template answers to Metric questions on every read, returning a new
        /// list each time; an answer with a null Question is dropped, and any exception while
        /// filtering yields an empty list.
        /// </summary>
        public List<IdeaTemplateAnswerModel> TemplateMetrics
        {
            get
            {
                var item = _idea as IdeaExtendedDetails;
                try
                {
                    if (item != null)
                        if (item.TemplateAnswers != null && item.TemplateAnswers.Any())
                            return item.TemplateAnswers.Where(x => x.Question?.DataType == IdeaTemplateDataTypes.Metric).ToList();
                }
                catch (Exception)
                {
                }
                return new List<IdeaTemplateAnswerModel>();
            }
        }

        public List<ChallengeItemCellViewModel> LinkedIdeas
        {
            get => _linkedIdeas;

            set => SetProperty(ref _linkedIdeas, value);
        }

        public string _linkedIdeaFormated;
        public string LinkedIdeaFormated
        {
            get => _linkedIdeaFormated;

            set => SetProperty(ref _linkedIdeaFormated, value);
        }

        /// <summary>
        /// The idea cast is read only when no linked cells are loaded, and then _idea must be an
        /// extended idea. Any tab other than Learn makes this true through the last operand.
        /// </summary>
        public bool IsParrentIdea => LinkedIdeas?.Count > 0
                    || (_idea as IdeaExtendedDetails).DoLinkedIdeaMatchSearch
                    || _challengeDetailViewModel.CurrentTabPhase != ChallengePhases.Learn;

        /// <summary>
        /// Besides returning visibility, this getter updates LinkedIdeaFormated from the linked Ids
        /// while no linked cells are loaded, so reading it can raise a property change.
        /// </summary>
        public bool IsLinkedIdeaContainerVisible
        {
            get
            {
                if (_challengeDetailViewModel == null)
                {
                    return false;
                }

                if (_challengeDetailViewModel.CurrentTabPhase != ChallengePhases.Learn && _idea is IdeaExtendedDetails)
                {
                    var linkedIdeaIds = (Idea as IdeaExtendedDetails)?.LinkedIdeaIds;
                    if (LinkedIdeas?.Count == 0)
                    {
                        if (linkedIdeaIds != null && linkedIdeaIds.Any())
                        {
                            var linkedCount = linkedIdeaIds.Count();
                            LinkedIdeaFormated = linkedCount == 1 ? $"{linkedCount} Linked idea" : $"{linkedCount} Linked ideas";
                        }
                    }

                    // Control reaches here only when the tab is not Learn, so IsParrentIdea is
                    // true. Visibility then means either loaded linked cells exist or the idea
                    // lists at least one linked Id.
                    if (IsParrentIdea)
                    {
                        if (LinkedIdeas == null || LinkedIdeas.Count <= 0)
                        {
                            return linkedIdeaIds != null && linkedIdeaIds.Any();
                        }
                        return true;
                    }
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Changing the vote state also refreshes the three values derived from it: voting
        /// permission, result visibility and the vote button title.
        /// </summary>
        public bool IsVoted
        {
            get => _isVoted;
            set
            {
                SetProperty(ref _isVoted, value);
                RaisePropertyChanged(() => AllowedForVoting);
                RaisePropertyChanged(() => IsShowVoteResults);
                RaisePropertyChanged(() => TitleVoteButton);
            }
        }

        private bool _isVoted;

        /// <summary>
        /// True when the user has voted while the device has no internet; the connectivity handler
        /// uses it to refresh once a connection returns.
        /// </summary>
        public bool HasVotedButNoConnection
        {
            get => _hasVotedButNoConnection;
            set => SetProperty(ref _hasVotedButNoConnection, value);
        }

        private bool _hasVotedButNoConnection;

        /// <summary>
        /// Checks run in order and the first match wins: a missing header, a read-only, inactive or
        /// closed challenge, or a selected sub-stage earlier than the current one each give false.
        /// Otherwise voting is allowed only in the Vote stage for a non-New idea while voting is
        /// still open.
        /// </summary>
        public bool AllowedForVoting
        {
            get
            {
                if (_challengeDetailViewModel.ChallengeHeader == null)
                {
                    return false;
                }
                if (_challengeDetailViewModel.ChallengeHeader.AccessLevel == ChallengeAccessLevel.ReadOnly ||
                    !_challengeDetailViewModel.IsSelectedPhaseActive ||
                    _challengeDetailViewModel.ChallengeHeader.IsClosed)
                {
                    return false;
                }
                else if (_selectedSubStage != null && (_challengeDetailViewModel.ChallengeHeader.Stage == ChallengePhases.Vote) && _selectedSubStage.Order < _challengeSubStage.Order)
                {
                    return false;
                }
                else if (_challengeDetailViewModel.ChallengeHeader.Stage == ChallengePhases.Vote && (_idea as IdeaExtendedDetails).Status != IdeaStatuses.New &&
                         !_challengeDetailViewModel.ChallengeVoteInfo.VotingCompleted)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Results show only on the Vote tab or when the challenge itself is in the Vote stage. The
        /// Vote tab of a challenge already in Experiment, and a selected sub-stage earlier than the
        /// current one, show them outright. Otherwise an extended idea needs the Vote tab plus
        /// completed voting.
        /// </summary>
        public bool IsShowVoteResults
        {
            get
            {
                if (_challengeDetailViewModel == null )
                {
                    return false;
                }

                var isCurrentPhasePhaseVote = _challengeDetailViewModel.CurrentTabPhase == ChallengePhases.Vote;


                if (!isCurrentPhasePhaseVote && _challengeDetailViewModel.ChallengeHeader.Stage != ChallengePhases.Vote)
                {
                    return false;
                }

                if (isCurrentPhasePhaseVote && _challengeDetailViewModel.ChallengeHeader.Stage == ChallengePhases.Experiment)
                {
                    return true;
                }

                if (_selectedSubStage != null && _selectedSubStage.Order < _challengeSubStage.Order )
                {
                    return true;
                }

                if (_idea is IdeaExtendedDetails)
                {
                    // For single voting, an open vote keeps the results hidden, so the outcome
                    // still depends on VotingCompleted being true.
                    var showVoteResult = isCurrentPhasePhaseVote && _challengeDetailViewModel.ChallengeVoteInfo?.VotingCompleted == true;
                    if (_challengeDetailViewModel.ChallengeVoteInfo?.VotingType == VotingTypes.SingleVoting)
                    {
                        if (_challengeDetailViewModel.ChallengeVoteInfo?.VotingCompleted == false)
                        {
                            showVoteResult = false;
                        }
                    }
                    return showVoteResult;
                }
                return false;
            }
        }

        /// <summary>
        /// "View/change vote" appears once the user's vote is recorded on the item's VotingData; a
        /// suggestion, or an idea without voting data, gets "Vote for Idea".
        /// </summary>
        public string TitleVoteButton
        {
            get
            {
                var item = _idea as IdeaExtendedDetails;
                if (item?.VotingData != null && item.VotingData.UserVoted)
                {
                    return "View/change vote";
                }
                else
                {
                    return "Vote for Idea";
                }
            }
        }

        /// <summary>
        /// Average vote value as text with one decimal, set in the constructor.
        /// </summary>
        public string Avarage
        {
            get => _avarage;

            set => SetProperty(ref _avarage, value);
        }

        private string _avarage;

        /// <summary>
        /// Voted-count text such as "7 out of 20 Voted", set in the constructor.
        /// </summary>
        public string VoteResultsWithTotal
        {
            get => _voteResultsWithTotal;

            set => SetProperty(ref _voteResultsWithTotal, value);
        }

        private string _voteResultsWithTotal;

        public bool IsFeedBackLabelHidden
        {
            get => _isFeedBackLabelHidden;

            set => SetProperty(ref _isFeedBackLabelHidden, value);
        }

        private bool _isFeedBackLabelHidden;

        /// <summary>
        /// True while VoteForIdeaCommand is checking connectivity and the voting screen is open.
        /// </summary>
        public bool IsOpeningVoting { get => _isOpeningVoting; set => SetProperty(ref _isOpeningVoting, value); }

        private bool _isOpeningVoting;

        /// <summary>
        /// Reads and writes the creator's profile image URL on the item and raises a change so the
        /// avatar rebinds.
        /// </summary>
        public string AvatarUrl
        {
            get => ChallengeItem.CreatorDetails.ProfileImageUrl;
            set
            {
                ChallengeItem.CreatorDetails.ProfileImageUrl = value;
                RaisePropertyChanged(() => AvatarUrl);
            }
        }

        /// <summary>
        /// Returns the same value as UserId: the creator's Id as text.
        /// </summary>
        public string IdeaCreatorId => ChallengeItem.CreatorDetails.Id.ToString();

        public string CreatedBy => ChallengeItem.CreatorDetails.FullName;

        public string UserId => ChallengeItem.CreatorDetails.Id.ToString();

        /// <summary>
        /// On any tab other than Learn, the label is hidden unless the idea status's numeric value
        /// equals the tab phase's numeric value minus one. On the Learn tab it is always shown.
        /// </summary>
        public bool IsIdeaStatusLabelHidden
        {
            get
            {
                if (_challengeDetailViewModel.CurrentTabPhase != ChallengePhases.Learn &&
                  (short)_challengeDetailViewModel.CurrentTabPhase - 1 != (short)IdeaStatus)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Uppercased status name; a suggestion maps to IdeaStatuses.None, which falls through to
        /// the enum name and shows "NONE".
        /// </summary>
        public string IdeaStatusText
        {
            get
            {
                if (_idea == null)
                {
                    return string.Empty;
                }

                return _idea is SuggestionDetails ? IdeaStatusToString(IdeaStatuses.None).ToUpper()
                   : IdeaStatusToString((_idea as IdeaExtendedDetails).Status).ToUpper();
            }
        }

        /// <summary>
        /// Deliver, Experiment, Iterate and Vote use the configurable names from the naming
        /// service; every other status uses its enum name, e.g. New gives "New".
        /// </summary>
        private string IdeaStatusToString(IdeaStatuses status)
        {
            switch (status)
            {
                case IdeaStatuses.Deliver:
                    return _namingService.DeliverStageName;
                case IdeaStatuses.Experiment:
                    return _namingService.ExperimentPhaseName;
                case IdeaStatuses.Iterate:
                    return _namingService.IterateStageName;
                case IdeaStatuses.Vote:
                    return _namingService.VotePhaseName;
                default:
                    return status.ToString();
            }
        }

        /// <summary>
        /// Pinned status shows only outside the Vote and Experiment tabs, and only for pinned
        /// items.
        /// </summary>
        public bool IsPinnedStatusVisible
        {
            get
            {
                if (_challengeDetailViewModel == null)
                {
                    return false;
                }
                return _challengeDetailViewModel.CurrentTabPhase != ChallengePhases.Vote
                       && _challengeDetailViewModel.CurrentTabPhase != ChallengePhases.Experiment
                         && ChallengeItem.IsPinned;
            }
        }

        public string IdeaIterateLabelText => _namingService.IterateStageName.ToUpper();

        public string IdeaDeliverLabelText => _namingService.DeliverStageName.ToUpper();

        /// <summary>
        /// Job title of the item's creator; the private setter writes it back to the creator
        /// details and raises a change.
        /// </summary>
        public string Position
        {
            get => ChallengeItem.CreatorDetails.JobTitle;
            private set
            {
                ChallengeItem.CreatorDetails.JobTitle = value;
                RaisePropertyChanged(() => Position);
            }
        }

        /// <summary>
        /// Writes straight to the item with no change notification; SendLike and SendDislike raise
        /// the changes themselves after updating.
        /// </summary>
        public int LikesCount
        {
            get => ChallengeItem.LikesCount;

            set => ChallengeItem.LikesCount = value;
        }

        public int DislikesCount
        {
            get => ChallengeItem.DislikesCount;

            set => ChallengeItem.DislikesCount = value;
        }

        /// <summary>
        /// Unlike the like/dislike counters, this setter raises its own change notification.
        /// </summary>
        public int CommentsCount
        {
            get => ChallengeItem.CommentsCount;

            private set
            {
                ChallengeItem.CommentsCount = value;
                RaisePropertyChanged(() => CommentsCount);
            }
        }

        public bool IsPostLiked
        {
            get => ChallengeItem.Liked;

            set => ChallengeItem.Liked = value;
        }

        public bool IsPostDisliked
        {
            get => ChallengeItem.Disliked;

            set => ChallengeItem.Disliked = value;
        }

        /// <summary>
        /// A suggestion reports None; any other item is cast directly, which throws
        /// InvalidCastException if it is not an extended idea.
        /// </summary>
        public IdeaStatuses IdeaStatus
        {
            get
            {
                return ChallengeItem is SuggestionDetails
                        ? IdeaStatuses.None
                        : ((IdeaExtendedDetails)ChallengeItem).Status;
            }
        }

        /// <summary>
        /// Decides edit-button visibility through ordered checks where the first return wins.
        /// Closed challenges, linked ideas and non-New ideas on the Ideate tab hide it. Learn and
        /// Ideate tabs show it to a creator with Contributor stage access or to anyone with Full
        /// stage access. Otherwise read-only stages, non-creators, Vote/Experiment statuses and
        /// tabs other than Ideate or Learn hide it.
        /// </summary>
        public bool IsEditPostButtonHidden
        {
            get
            {
                if (_challengeDetailViewModel.ChallengeHeader.IsClosed)
                {
                    return true;
                }

                if (ChallengeItem is IdeaExtendedDetails ideaExtend && ideaExtend.IsLinkedIdea)
                {
                    return true;
                }

                // The cast is not null-checked, so an item on the Ideate tab must be an extended
                // idea.
                if (_challengeDetailViewModel.CurrentTabPhase == ChallengePhases.Ideate && ((ChallengeItem as IdeaExtendedDetails).Status != IdeaStatuses.New))
                {
                    return true;
                }

                if (_challengeDetailViewModel.ChallengeHeader == null)
                    return true;

                // Because && binds tighter than ||, this reads as (Contributor stage access and
                // the user created the item) or Full stage access.
                if (
                    _challengeDetailViewModel != null &&
                        _challengeDetailViewModel.ChallengeHeader.Stages
                                .Where(x => x.Phase == _challengeDetailViewModel.CurrentTabPhase && x.UserAccessLevel == ChallengeAccessLevel.Contributor)
                                .Any() &&
                      ChallengeItem.CreatorDetails.Id.ToString().Equals(_userContext.UID) ||
                      _challengeDetailViewModel.ChallengeHeader.Stages
                                .Where(x => x.Phase == _challengeDetailViewModel.CurrentTabPhase && x.UserAccessLevel == ChallengeAccessLevel.Full)
                                .Any())
                {
                    if (_challengeDetailViewModel.CurrentTabPhase == ChallengePhases.Learn || _challengeDetailViewModel.CurrentTabPhase == ChallengePhases.Ideate)
                    {
                        return false;
                    }
                }
                // From here on, a user who did not create the item, or who has a read-only stage
                // for this tab, gets the button hidden.
                if (_challengeDetailViewModel.ChallengeHeader.Stages.Where(x => x.Phase == _challengeDetailViewModel.CurrentTabPhase &&
                         x.UserAccessLevel == ChallengeAccessLevel.ReadOnly).Any() ||
                         !ChallengeItem.CreatorDetails.Id.ToString().Equals(_userContext.UID))
                {
                    return true;
                }

                // Ideas already in Vote or Experiment cannot be edited.
                if (IdeaStatus != IdeaStatuses.None)
                {
                    if (IdeaStatus == IdeaStatuses.Vote || IdeaStatus == IdeaStatuses.Experiment)
                    {
                        return true;
                    }

                }
                if (_challengeDetailViewModel.ChallengeHeader.AccessLevel == ChallengeAccessLevel.ReadOnly ||
                    _challengeDetailViewModel.ChallengeHeader.IsClosed)
                    return true;

                // Only the Ideate and Learn tabs allow editing past this point.
                if (!(_challengeDetailViewModel.CurrentTabPhase == ChallengePhases.Ideate ||
                     _challengeDetailViewModel.CurrentTabPhase == ChallengePhases.Learn))
                {
                    return true;
                }
                // Creator or Full header access shows the button.
                if (ChallengeItem.CreatorDetails.Id.ToString().Equals(_userContext.UID) ||
                       (_challengeDetailViewModel.ChallengeHeader.AccessLevel == ChallengeAccessLevel.Contributor &&
                   ChallengeItem.CreatorDetails.Id.ToString().Equals(_userContext.UID) || _challengeDetailViewModel.ChallengeHeader.AccessLevel == ChallengeAccessLevel.Full))
                {
                    return false;
                }
                if (_idea is IdeaExtendedDetails)
                {
                    if (ChallengeItem.CreatorDetails.Id.ToString() == _userContext.UID &&
                        (_challengeDetailViewModel.CurrentTabPhase == ChallengePhases.Learn ||
                        (_idea as IdeaDetails).Status == IdeaStatuses.New || _challengeDetailViewModel.CurrentTabPhase == ChallengePhases.Learn))
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Set while a like or dislike request is in progress; it also blocks the detail and
        /// comments navigation, so a tap during a send does nothing.
        /// </summary>
        public bool IsLikesDislikesLocked { get; set; }

        public bool LikeDislikeCommentIdeaContainerHidden
        {
            get => _likeDislikeCommentIdeaContainerHidden;

            set => SetProperty(ref _likeDislikeCommentIdeaContainerHidden, value);
        }

        /// <summary>
        /// Shows the missing-metrics warning for an idea in Ideate or Vote whose challenge has
        /// templates but no metric answer with a value; without template definitions it returns
        /// false.
        /// </summary>
        public bool IsTemplateMetricsWarningVisible
        {
            get
            {
                var item = _idea as IdeaExtendedDetails;
                if (item?.ChallengeIdeaTemplates == null)
                    return false;
                if (item != null)
                {
                    if (item.IdeaPhase == ChallengePhases.Ideate ||
                        item.IdeaPhase == ChallengePhases.Vote)
                    {
                        if (item.ChallengeIdeaTemplates.Any())
                        {
                            // Every template answer must have a non-null Question here, because it
                            // is read directly.
                            return !item.TemplateAnswers.Any(ita => ita.Question.DataType == IdeaTemplateDataTypes.Metric && ita.MetricValue != null);
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Shows when an idea in Ideate or Vote has at least one metric answer with a value;
        /// ChallengeIdeaTemplates is read without a null check, so it must be set for ideas in
        /// those phases.
        /// </summary>
        public bool IsTemplateMetricsDataVisible
        {
            get
            {
                var item = _idea as IdeaExtendedDetails;
                if (item != null)
                {
                    if (item.IdeaPhase == ChallengePhases.Ideate ||
                        item.IdeaPhase == ChallengePhases.Vote)
                    {
                        if (item.ChallengeIdeaTemplates.Any())
                        {
                            return item.TemplateAnswers.Any(ita => ita.Question.DataType == IdeaTemplateDataTypes.Metric && ita.MetricValue != null);
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Based on the challenge's metric template definitions, not on the answers: any Metric
        /// template in Ideate or Vote makes this true.
        /// </summary>
        public bool IsTemplateMetricsVisible
        {
            get
            {
                var item = _idea as IdeaExtendedDetails;
                if (item != null)
                {
                    if (item.IdeaPhase == ChallengePhases.Ideate ||
                        item.IdeaPhase == ChallengePhases.Vote)
                    {
                        return item.ChallengeIdeaTemplates.Any(x => x.DataType == IdeaTemplateDataTypes.Metric);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Counts every metric answer, including those without a value: two metric answers with one
        /// empty value give true here but false in IsSecondTemplateMetricsContainerVisible.
        /// </summary>
        public bool IsSecondTemplateMetricsVisible
        {
            get
            {
                if (TemplateMetrics == null || !TemplateMetrics.Any())
                {
                    return false;
                }

                return TemplateMetrics.Count >= 2;
            }
        }

        /// <summary>
        /// True only when exactly one metric answer has a value.
        /// </summary>
        public bool IsSingleTemplateMetricsVisible
        {
            get
            {
                if (TemplateMetrics != null && TemplateMetrics.Any())
                {
                    var tItems = TemplateMetrics.Where(tm => tm.Question.DataType == IdeaTemplateDataTypes.Metric && tm.MetricValue != null).ToList();
                    return tItems.Count == 1;
                }
                return false;
            }
        }

        /// <summary>
        /// True with three or more valued metric answers; it pairs with CountMoreMetrics, which
        /// shows how many are beyond the first two.
        /// </summary>
        public bool IsCountTemplateMetricsVisible
        {
            get
            {
                if (TemplateMetrics != null && TemplateMetrics.Any())
                {
                    var tItems = TemplateMetrics.Where(tm => tm.Question.DataType == IdeaTemplateDataTypes.Metric && tm.MetricValue != null).ToList();
                    return tItems.Count > 2;
                }
                return false;
            }
        }

        /// <summary>
        /// True when fewer metrics are answered than the challenge defines, e.g. 3 metric templates
        /// and 2 valued answers.
        /// </summary>
        public bool IsTemplateMetricsInfoVisible
        {
            get
            {
                if (TemplateMetrics != null && TemplateMetrics.Any())
                {
                    var tmItems = (_idea as IdeaExtendedDetails).ChallengeIdeaTemplates.Where(tm => tm.DataType == IdeaTemplateDataTypes.Metric).ToList();
                    var tItems = TemplateMetrics.Where(tm => tm.Question.DataType == IdeaTemplateDataTypes.Metric && tm.MetricValue != null).ToList();
                    return tItems.Count < tmItems.Count;
                }
                return false;
            }
        }

        /// <summary>
        /// First metric answer that has a value, or null when none has one.
        /// </summary>
        public IdeaTemplateAnswerModel FirstTemplateMetrics
        {
            get
            {
                if (TemplateMetrics == null || !TemplateMetrics.Any())
                {
                    return null;
                }

                return TemplateMetrics.FirstOrDefault(tm => tm.Question.DataType == IdeaTemplateDataTypes.Metric && tm.MetricValue != null);
            }
        }

        public string FirstTemplateMetricValue
        {
            get
            {
                if (FirstTemplateMetrics == null)
                {
                    return string.Empty;
                }
                // Safe to read Value here, because FirstTemplateMetrics only returns answers with
                // a non-null MetricValue.
                return FirstTemplateMetrics.MetricValue.Value.ToString();
            }
        }

        /// <summary>
        /// Second metric answer with a value, picked by index 1 after filtering; null when fewer
        /// than two exist.
        /// </summary>
        public IdeaTemplateAnswerModel SecondTemplateMetrics
        {
            get
            {
                if (TemplateMetrics != null && TemplateMetrics.Any())
                {
                    var tItems = TemplateMetrics.Where(tm => tm.Question.DataType == IdeaTemplateDataTypes.Metric && tm.MetricValue != null).ToList();
                    if (tItems.Count < 2)
                    {
                        return null;
                    }
                    return tItems[1];
                }
                return null;
            }
        }

        public bool IsSecondTemplateMetricsContainerVisible
        {
            get
            {
                if (TemplateMetrics != null && TemplateMetrics.Any())
                {
                    var tItems = TemplateMetrics.Where(tm => tm.Question.DataType == IdeaTemplateDataTypes.Metric && tm.MetricValue != null).ToList();
                    return tItems.Count >= 2;
                }
                return false;
            }
        }

        public string SecondTemplateMetricValue
        {
            get
            {
                if (SecondTemplateMetrics == null)
                {
                    return string.Empty;
                }
                return SecondTemplateMetrics.MetricValue.Value.ToString();
            }
        }

        /// <summary>
        /// Number of valued metric answers beyond the first two, e.g. 5 gives "+3"; it is meant for
        /// use with IsCountTemplateMetricsVisible, since fewer than two give a negative count such
        /// as "+-1".
        /// </summary>
        public string CountMoreMetrics
        {
            get
            {
                if (TemplateMetrics != null && TemplateMetrics.Any())
                {
                    var tItems = TemplateMetrics.Where(tm => tm.Question.DataType == IdeaTemplateDataTypes.Metric && tm.MetricValue != null).ToList();
                    return $"+{tItems.Count() - 2}";
                }
                return "0";
            }
        }

        /// <summary>
        /// Builds a cell by resolving every dependency from the MvvmCross IoC container;
        /// LoadLinkedIdeas uses it to wrap each fetched linked idea.
        /// </summary>
        public static ChallengeItemCellViewModel Create(ChallengeDetailsViewModel challengeDetailViewModel, IMvxNavigationService navigationService,
                                                    GenericChallengeItem challengeIdea)
        {
            var userDialogs = MvvmCross.Mvx.IoCProvider.Resolve<IUserDialogs>();
            var linkedChallengeIdeaService = MvvmCross.Mvx.IoCProvider.Resolve<IChallengeIdeaService>();
            var challengeSuggestionService = MvvmCross.Mvx.IoCProvider.Resolve<IChallengeSuggestionService>();
            var userContext = MvvmCross.Mvx.IoCProvider.Resolve<IUserContext>();
            var connectivityService = MvvmCross.Mvx.IoCProvider.Resolve<IConnectivityService>();
            var dialogService = MvvmCross.Mvx.IoCProvider.Resolve<IDialogService>();
            var opinionService = MvvmCross.Mvx.IoCProvider.Resolve<IOpinionService>();
            var challengeSuggestionCoverService = MvvmCross.Mvx.IoCProvider.Resolve<IChallengeSuggestionCoverService>();
            var challengeIdeaCoverService = MvvmCross.Mvx.IoCProvider.Resolve<IChallengeIdeaCoverService>();
            var coverImageFileService = MvvmCross.Mvx.IoCProvider.Resolve<IImageFileService>();
            var namingService = MvvmCross.Mvx.IoCProvider.Resolve<INamingService>();
            var votingService = MvvmCross.Mvx.IoCProvider.Resolve<IVotingService>();

            return new ChallengeItemCellViewModel(navigationService, challengeDetailViewModel, challengeIdea,
                                                        opinionService, challengeSuggestionService, namingService, userDialogs,
                                                        linkedChallengeIdeaService, challengeIdeaCoverService, challengeSuggestionCoverService,
                                                        coverImageFileService, userContext, connectivityService, dialogService);
        }

        /// <summary>
        /// Needs ChallengeVoteInfo to be non-null. When voting is complete, it marks the cell as
        /// voted and requests the voter count.
        /// </summary>
        public override async void Prepare()
        {
            base.Prepare();
            if (_challengeDetailViewModel.ChallengeVoteInfo.VotingCompleted)
            {
                IsVoted = _challengeDetailViewModel.ChallengeVoteInfo.VotingCompleted;
                await UpdateVotesAmount();
            }
        }

        /// <summary>
        /// Each read returns a new command. The counter guard lets only one load-and-navigate run
        /// at a time. The parent busy flag is set during navigation so other cells skip their
        /// detail and comments navigation.
        /// </summary>
        public ICommand ShowLinkedIdeasCommand => new MvxCommand(async () =>
        {
            if (counter != 0)
            {
                return;
            }
            counter++;
            await LoadLinkedIdeas();
            // Navigation happens only when at least one linked idea loaded; the counter resets
            // either way.
            if(LinkedIdeas?.Count > 0)
            {
                _challengeDetailViewModel.IsNavigationToCommentViewModelBusy = true;
                await _navigationService.Navigate<LinkedIdeasViewModel, List<ChallengeItemCellViewModel>>(LinkedIdeas);
                _challengeDetailViewModel.IsNavigationToCommentViewModelBusy = false;
            }

            counter = 0;
        });

        /// <summary>
        /// Loads linked ideas before navigating so the detail screen receives the current linked
        /// cells along with the item, phase, cover image, parent and this cell.
        /// </summary>
        public ICommand ShowChallengeItemDetailCommand => new MvxCommand(async () =>
        {
            if (counter != 0)
            {
                return;
            }
            counter++;
            await LoadLinkedIdeas();
            // Skipped while a like/dislike is in progress or another cell's navigation holds the
            // parent busy flag; the counter still resets afterwards.
            if (!IsLikesDislikesLocked && !_challengeDetailViewModel.IsNavigationToCommentViewModelBusy)
            {
                _challengeDetailViewModel.IsNavigationToCommentViewModelBusy = true;
                await _navigationService.Navigate<Comments.ChallengeItemDetailViewModel, System.Tuple<GenericChallengeItem,
                    IImageFileService, ChallengePhases, string, List<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, ChallengeItemCellViewModel>>
                    (new Tuple<GenericChallengeItem, IImageFileService, ChallengePhases, string, List<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, ChallengeItemCellViewModel>(
                    ChallengeItem, _coverImageFileService, _challengeDetailViewModel.CurrentTabPhase, CoverImageBase64, LinkedIdeas, _challengeDetailViewModel, Self));
                _challengeDetailViewModel.IsNavigationToCommentViewModelBusy = false;
            }
            counter = 0;
        });

        /// <summary>
        /// Marks the item as belonging to a closed challenge before navigating; navigation is
        /// skipped while a like/dislike is in progress, while another navigation is busy, or when
        /// the header access is ReadOnly.
        /// </summary>
        public ICommand ShowCommentsCommand => new MvxCommand(async () =>
        {
            if (_challengeDetailViewModel.ChallengeHeader.IsClosed)
                ChallengeItem.IsParentChallengeClosed = true;
            if (!IsLikesDislikesLocked && !_challengeDetailViewModel.IsNavigationToCommentViewModelBusy && _challengeDetailViewModel.ChallengeHeader.AccessLevel != ChallengeAccessLevel.ReadOnly)
            {
                _challengeDetailViewModel.IsNavigationToCommentViewModelBusy = true;
                await _navigationService.Navigate<CommentsViewModel, System.Tuple<GenericChallengeItem, bool, ChallengePhases,
                    string, string, bool>>(new Tuple<GenericChallengeItem, bool, ChallengePhases, string, string, bool>
                    (ChallengeItem, true, _challengeDetailViewModel.CurrentTabPhase, null, null, false));
                _challengeDetailViewModel.IsNavigationToCommentViewModelBusy = false;
            }
        });

        /// <summary>
        /// Updates the counts locally before sending: baseline likes 4 and dislikes 2 with the post
        /// disliked gives liked, 5 likes and 2 dislikes. Tapping again returns to 4 likes. Changes
        /// are raised by hand because the setters do not notify.
        /// </summary>
        public ICommand SendLike => new MvxCommand(async () =>
        {
            if (ChallengeItem != null)
            {
                // Linked ideas and closed challenges ignore likes.
                if (ChallengeItem is IdeaExtendedDetails ideExSend && ideExSend.IsLinkedIdea)
                {
                    return;
                }
            }

            if (_challengeDetailViewModel.ChallengeHeader.IsClosed)
            {
                return;
            }

            if (!IsLikesDislikesLocked)
            {
                IsLikesDislikesLocked = true;

                IsPostDisliked = false;
                DislikesCount = _initialiDislikesCount;

                if (IsPostLiked)
                {
                    IsPostLiked = false;
                    LikesCount = _initialLikesCount;
                }
                else
                {
                    IsPostLiked = true;
                    LikesCount = _initialLikesCount + 1;
                }
                RaisePropertyChanged(() => IsPostLiked);
                RaisePropertyChanged(() => LikesCount);
                RaisePropertyChanged(() => IsPostDisliked);
                RaisePropertyChanged(() => DislikesCount);

                // The lock is released only after the opinion service call completes, so taps
                // during the request are ignored.
                await _opinionService.SendLike(ChallengeItem);

                IsLikesDislikesLocked = false;
            }
        });

        /// <summary>
        /// Checks internet, then whether the app service is reachable, before opening the voting
        /// screen. Without a connection it shows the no-connection alert. IsOpeningVoting covers
        /// the whole attempt.
        /// </summary>
        public ICommand VoteForIdeaCommand => new MvxCommand(async () =>
        {
            IsOpeningVoting = true;
            var isConnected = _connectivityService.IsConnectedToInternet;
            if (isConnected)
            {
                isConnected = await _connectivityService.IsAppServiceReachable();
            }
            if (isConnected)
            {
                int result;
                // Listens for ClearVotingMessage only while the voting screen is open; disposing
                // the token ends the subscription when navigation returns.
                using (MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ClearVotingMessage>(ClearVotingResults))
                {
                    result = await _navigationService.Navigate<VotingViewModel, IdeaExtendedDetails, int>(ChallengeItem as IdeaExtendedDetails);
                }
                // Only a result of 1 marks the idea as voted and refreshes; 0 and any other value
                // leave the state unchanged.
                if (result != 0)
                {
                    if (result == 1)
                    {
                        IsVoted = true;
                        UpdateAndReturn();
                    }
                }
            }
            else
            {
                _alertService.ShowNoConnection();
            }
            IsOpeningVoting = false;
        });

        /// <summary>
        /// Handles a cleared vote from the voting screen: it resets the user's vote flag on the
        /// idea's VotingData and refreshes like a new vote does.
        /// </summary>
        private void ClearVotingResults(ClearVotingMessage message)
        {
            if (message != null)
            {
                (_idea as IdeaExtendedDetails).VotingData.UserVoted = false;
                IsVoted = false;
                UpdateAndReturn();
            }
        }

        /// <summary>
        /// Starts the voter-count request without awaiting it, recomputes the offline-vote flag,
        /// and refreshes the parent challenge; IsLoaded stays false until the refresh callback
        /// runs.
        /// </summary>
        private void UpdateAndReturn()
        {
            UpdateVotesAmount();
            IsLoaded = false;
            HasVotedButNoConnection = IsVoted && !_connectivityService.IsConnectedToInternet;
            _challengeDetailViewModel.RefreshChallengeAsync(() => IsLoaded = true);
        }

        /// <summary>
        /// Opens the voting results screen for this cell's idea.
        /// </summary>
        public ICommand OpenVoteResults => new MvxCommand(async () =>
        {
            await _navigationService.Navigate<VotingResultsViewModel, IdeaExtendedDetails>(Idea as IdeaExtendedDetails);
        });

        /// <summary>
        /// Mirror of SendLike: clears any like back to its baseline and toggles the dislike, e.g.
        /// baseline dislikes 2 becomes 3 on the first tap and 2 on the next.
        /// </summary>
        public ICommand SendDislike => new MvxCommand(async () =>
        {
            if (ChallengeItem != null)
            {
                if (ChallengeItem is IdeaExtendedDetails ideExSend && ideExSend.IsLinkedIdea)
                {
                    return;
                }
            }

            if (_challengeDetailViewModel.ChallengeHeader.IsClosed)
            {
                return;
            }

            if (!IsLikesDislikesLocked)
            {
                IsLikesDislikesLocked = true;

                IsPostLiked = false;
                LikesCount = _initialLikesCount;

                if (IsPostDisliked)
                {
                    IsPostDisliked = false;
                    DislikesCount = _initialiDislikesCount;
                }
                else
                {
                    IsPostDisliked = true;
                    DislikesCount = _initialiDislikesCount + 1;
                }
                RaisePropertyChanged(() => IsPostDisliked);
                RaisePropertyChanged(() => DislikesCount);
                RaisePropertyChanged(() => IsPostLiked);
                RaisePropertyChanged(() => LikesCount);

                await _opinionService.SendDislike(ChallengeItem);
                IsLikesDislikesLocked = false;
            }
        });

        private bool _likeDislikeCommentIdeaContainerHidden;

        /// <summary>
        /// True only when the selected phase is active, the idea's status is Experiment, and the
        /// idea has a deliver project, an iterate project or an active workshop.
        /// </summary>
        public bool IsIdeaStatusViewHidden => (_challengeDetailViewModel.IsSelectedPhaseActive
                    ? (_idea as IdeaExtendedDetails)?.Status == IdeaStatuses.Experiment : false)
                    && IsExisstsOutcomeItemFromIdea;

        /// <summary>
        /// Every status view is hidden for pinned items, or when either the status view or the
        /// status label is hidden.
        /// </summary>
        public bool IsAllStatusViewHidden => ChallengeItem.IsPinned || IsIdeaStatusViewHidden || IsIdeaStatusLabelHidden;

        private bool IsExisstsOutcomeItemFromIdea =>
            IsExisstsDeliverProjectFromIdea || IsExisstsIterateProjectFromIdea || IsExisstsWorkshopFromIdea;

        public bool IsExisstsDeliverProjectFromIdea => ((_idea as IdeaExtendedDetails))?.HasDeliverProject == true;

        public bool IsExisstsIterateProjectFromIdea => ((_idea as IdeaExtendedDetails))?.HasIterateProject == true;

        public bool IsExisstsWorkshopFromIdea => ((_idea as IdeaExtendedDetails))?.HasActiveWorkshop == true;

        /// <summary>
        /// Same test as IsExisstsOutcomeItemFromIdea, exposed publicly for binding.
        /// </summary>
        public bool IsIdeaStatusesContainerVisible => IsExisstsWorkshopFromIdea ||
                        IsExisstsIterateProjectFromIdea || IsExisstsDeliverProjectFromIdea;

        public bool IsExistsFeedbackToIdea => (_idea as IdeaExtendedDetails)?.HasFeedback ?? false;

        /// <summary>
        /// Clears the existing cells, fetches the challenge's idea templates once, then fetches
        /// each linked idea in turn. Each fetched idea is given the templates, this idea's phase
        /// and the linked flag, so likes, dislikes and editing are blocked on it. The same list
        /// instance is refilled rather than replaced.
        /// </summary>
        private async Task LoadLinkedIdeas()
        {
            if (_idea is IdeaExtendedDetails)
            {
                List<Guid> linkedIdeas = (_idea as IdeaExtendedDetails)?.LinkedIdeaIds;
                if (LinkedIdeas.Count > 0)
                {
                    LinkedIdeas.Clear();
                }
                if (linkedIdeas?.Count > 0)
                {
                    var ideaTemplates = await MvvmCross.Mvx.IoCProvider.Resolve<IChallengeService>().GetIdeaTemplates(_challengeDetailViewModel.ChallengeId);
                    foreach (var linkedIdeaId in linkedIdeas)
                    {
                        // Each linked idea is awaited before the next is requested, so the total
                        // load time grows with the number of linked ideas.
                        IdeaExtendedDetails newIdea = await _challengeIdeaService.GetItemAsync(linkedIdeaId, _challengeDetailViewModel.CurrentTabPhase);
                        newIdea.ChallengeIdeaTemplates = ideaTemplates;
                        newIdea.IdeaPhase = (_idea as IdeaExtendedDetails).IdeaPhase;
                        newIdea.IsLinkedIdea = true;
                        var newIdeaCell = Create(_challengeDetailViewModel, _navigationService, newIdea);
                        LinkedIdeas.Add(newIdeaCell);
                    }
                }
            }
        }

        /// <summary>
        /// Raises the creator name and job title after user details change elsewhere.
        /// </summary>
        public void RefreshUserInfo()
        {
            RaisePropertyChanged(() => CreatedBy);
            RaisePropertyChanged(() => Position);
        }

        /// <summary>
        /// Raises the avatar, user Id and name so the creator header rebinds.
        /// </summary>
        public void RefreshAvatar()
        {
            RaisePropertyChanged(() => AvatarUrl);
            RaisePropertyChanged(() => UserId);
            RaisePropertyChanged(() => CreatedBy);
        }

        /// <summary>
        /// Asks the voting service for voter counts for this idea's challenge and sub-stage; _idea
        /// must be an extended idea, because SubStageId is read through the cast.
        /// </summary>
        public async Task<VotersCountModel> UpdateVotesAmount()
        {
            var item = (_idea as IdeaExtendedDetails);
            return await _votingService.GetVotersCount(_idea.ChallengeId, item.SubStageId);
        }

        public string WarningInfoIcomPath => "metrics_info.svg";

        public string LinkeIdeaIconPath => "linked_grey.svg";
    }
}
