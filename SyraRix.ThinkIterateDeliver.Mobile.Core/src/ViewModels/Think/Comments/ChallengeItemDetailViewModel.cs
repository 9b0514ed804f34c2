/*
 * Backs the detail screen for one challenge item: a suggestion when the tab phase is Learn,
 * otherwise an idea. Prepare unpacks a seven-part tuple, loads the challenge header onto the
 * parent details view model if it is missing, and picks the item subtype by phase. From that item
 * it derives visibility flags, the HTML description, template metrics, vote results and attachment
 * cells. Most display properties read and write straight through to the item object that was
 * passed in. Commands handle likes, comments, voting, the full-screen cover, and editing or
 * deleting through navigation or the parent view model. ViewAppearing rebuilds derived state on
 * each return to the screen, and ViewDestroy detaches the progress handler that Prepare attaches.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.LikesDislikes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Suggestion;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Comments
{
    /// <summary>
    /// Tuple parameter order: Item1 the item, Item2 the cover image file service, Item3 the tab
    /// phase, Item4 fallback base64 cover content, Item5 linked idea cells, Item6 the parent
    /// details view model, Item7 the list cell that opened this screen.
    /// </summary>
    public class ChallengeItemDetailViewModel : BaseViewModel<Tuple<GenericChallengeItem, IImageFileService, ChallengePhases, string, List<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, ChallengeItemCellViewModel>>
    {
        readonly IChallengeIdeaCoverService _challengeIdeaCoverService;
        readonly IUserProfileService _userProfileService;
        readonly IUserContext _userContext;
        readonly IDialogService _userDialogs;
        readonly IConnectivityService _connectivityService;
        readonly IRefreshDataService _refreshDataService;
        readonly IVotingService _votingService;
        readonly IOpinionService _opinionService;
        readonly INamingService _namingService;
        readonly ICommonAttacmentService _ideaSuggectionAttacmentService;
        readonly IDevice _device;

        /// <summary>
        /// Not injected; resolved from the IoC container only when the header is missing in Prepare
        /// or idea templates must be fetched in EditChallengeItem.
        /// </summary>
        IChallengeService challengeService;
        /// <summary>
        /// Resolved from the container in Prepare rather than taken through the constructor.
        /// </summary>
        IMvxMessenger _messenger;

        /// <summary>
        /// Comes from the caller in Prepare, which subscribes SetProgress to its progress event;
        /// ViewDestroy removes that subscription.
        /// </summary>
        IImageFileService _coverImageFileService;
        IMvxNavigationService _navigationService;
        GenericChallengeItem _challengeItem;
        ChallengePhases _currentTabPhase;
        bool _isIdea;
        bool _isMetricsContainerVisible;
        bool _isMetricsCollectionVisible;
        bool _isMetricsMissedInfoVisible;
        bool _isBtnAddMissedMetricsVisible;
        string titleMissedMetricsInfo;
        string messageMissedMetricsInfo;
        bool isAddMissedMetricsInfoVisible;
        bool _isFeedBackLabelHidden;
        bool _isLoadedVotingCriterias;
        bool _isOpeningVoting;
        public bool _isRefreshingVotingResults;
        public bool _shouldShowViewMore;
        public string _formatedDescription;
        string _coverImageBase64;
        string _avarage;
        string _voteResultsWithTotal;
        UserHoverInfoModel CurrentUser;
        /// <summary>
        /// Like and dislike baselines with the current user's own reaction removed, computed in
        /// Prepare. The like and dislike commands show either the baseline or the baseline plus
        /// one, so repeated toggles cannot drift the count.
        /// </summary>
        int _initialLikesCount;
        int _initialiDislikesCount;
        bool _everythingIsOk;
        bool _isVoted;
        /// <summary>
        /// Lets ViewAppearing skip the first appearance, because Prepare has already filled
        /// everything at that point.
        /// </summary>
        bool _isFirstAppearing;
        float _downloadingProgress;
        bool _isDownloadingImage;
        bool _isBusyImageLoading;
        /// <summary>
        /// Set while a like or dislike request is being awaited, so taps made during that time are
        /// ignored.
        /// </summary>
        bool _isLikeBlockLocked;
        /// <summary>
        /// Fallback cover content supplied by the caller, used by ReloadData when cached cover
        /// content is empty.
        /// </summary>
        string _base64FromParameters;
        /// <summary>
        /// Cells of ideas linked to this one; null or empty hides the linked-idea container and
        /// disables ShowLinkedIdeasCommand.
        /// </summary>
        List<ChallengeItemCellViewModel> _linkedIdeas;
        ChallengeDetailsViewModel _challengeDetailsViewModel;
        /// <summary>
        /// Handed back to the parent in DeleteChallengeItem, so the parent can remove the matching
        /// list cell along with the item.
        /// </summary>
        ChallengeItemCellViewModel _challengeItemCellViewModel;

        /// <summary>
        /// Read only in Prepare when LikeDislikeCommentIdeaContainerHidden is computed. When true
        /// it keeps the container shown even on read-only items. Setting it after Prepare has run
        /// does not recompute the flag.
        /// </summary>
        public bool NeedJoinToChallengeIfNotContributor { get; set; }

        /// <summary>
        /// Raised after the voting screen reports a vote or a removed vote, once IsVoted and the
        /// vote totals have been updated.
        /// </summary>
        public event Action OnVotingResultsUpdated;
        /// <summary>
        /// Raised at the end of every FillAttachment call, even when no new cell was added.
        /// </summary>
        public event Action OnAttachmentsUpdated;
        /// <summary>
        /// Raised after template metrics are rebuilt and on every later appearance, so the view can
        /// re-read and re-lay out its lists.
        /// </summary>
        public event Action OnInvalidateCollections;

        public ExtendedObservableCollection<AttachmentCellViewModel> Attachments { get; set; }

        /// <summary>
        /// Auto-property with no change notification. FillTemplateMetrix swaps in a new collection
        /// instead of clearing the old one, so the view learns of it through
        /// OnInvalidateCollections or the RaisePropertyChanged call in ViewAppearing.
        /// </summary>
        public ExtendedObservableCollection<IdeaTemplateAnswerModel> IdeaTemplateMetrics { get; set; }

        public IList<ChallengeVotingCriteria> Criterias { get; set; }

        public ChallengeItemDetailViewModel(
            IMvxNavigationService navigationService,
            IUserContext userContext,
            IUserProfileService userProfileService,
            IDialogService userDialogs,
            IConnectivityService connectivityService,
            IRefreshDataService refreshDataService,
            IVotingService votingService,
            IOpinionService opinionService,
            IChallengeIdeaCoverService challengeIdeaCoverService,
            INamingService namingService,
            ICommonAttacmentService ideaSuggectionAttacmentService,
            IDevice device)
                : base(navigationService)
        {
            _navigationService = navigationService;
            _userContext = userContext;
            _userProfileService = userProfileService;
            _userDialogs = userDialogs;
            _connectivityService = connectivityService;
            _challengeIdeaCoverService = challengeIdeaCoverService;
            _refreshDataService = refreshDataService;
            _ideaSuggectionAttacmentService = ideaSuggectionAttacmentService;
            _votingService = votingService;
            _opinionService = opinionService;
            _namingService = namingService;
            _device = device;

            // EverythingIsOk starts true; nothing in this class sets it afterwards.
            EverythingIsOk = true;
            _isFirstAppearing = true;

            // Both collections exist before Prepare runs, so FillAttachment and the metric lookups
            // never meet a null collection.
            Attachments = new ExtendedObservableCollection<AttachmentCellViewModel>();
            IdeaTemplateMetrics = new ExtendedObservableCollection<IdeaTemplateAnswerModel>();
        }

        /// <summary>
        /// Async void, so its caller cannot await it. All statements after the header fetch run
        /// only once that fetch completes.
        /// </summary>
        public async override void Prepare(Tuple<GenericChallengeItem, IImageFileService, ChallengePhases, string, List<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, ChallengeItemCellViewModel> parameter)
        {
            base.Prepare(parameter);
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _challengeDetailsViewModel = parameter.Item6;
            _challengeItemCellViewModel = parameter.Item7;

            // The fetched header is stored on the parent, so the later reads here in
            // AllowedForVoting, IsVotingResultsLoaded, UpdateVotesAmount and SetEditButton see it,
            // and so do other users of the parent.
            if(_challengeDetailsViewModel.ChallengeHeader == null)
            {
                challengeService = Mvx.IoCProvider.Resolve<IChallengeService>();
                _challengeDetailsViewModel.ChallengeHeader = await challengeService.GetChallngeHeaderById(parameter.Item1.ChallengeId);
            }

            // The phase alone decides the subtype. An `as` cast that does not match leaves
            // ChallengeItem null.
            if(parameter.Item3 == ChallengePhases.Learn)
            {
                ChallengeItem = parameter.Item1 as SuggestionDetails;
                // Hidden only when NeedJoinToChallengeIfNotContributor is false and the item is
                // read-only. A Guid always converts to a non-empty string, so the string test only
                // checks that the cast produced an item; a null cast leaves the container shown.
                LikeDislikeCommentIdeaContainerHidden = !NeedJoinToChallengeIfNotContributor
                                                     && (!string.IsNullOrEmpty((ChallengeItem as SuggestionDetails)?.ChallengeId.ToString())
                                                         && (ChallengeItem as SuggestionDetails)?.AccessLevel == ChallengeAccessLevel.ReadOnly);
                // The feedback label is always hidden for suggestions.
                IsFeedBackLabelHidden = true;
                // Suggestions show their raw description. Ideas get FormatedDescription from
                // AppendAnswersToDescriptions, which runs inside FillTemplateMetrix on the next
                // line.
                FormatedDescription = ChallengeItem.Description;
            }
            else
            {
                ChallengeItem = parameter.Item1 as IdeaExtendedDetails;
                IdeaExtendedDetails ideaExtendedDetails = ChallengeItem as IdeaExtendedDetails;

                LikeDislikeCommentIdeaContainerHidden = !NeedJoinToChallengeIfNotContributor
                                                     && (!string.IsNullOrEmpty(ideaExtendedDetails?.ChallengeId.ToString())
                                                         && ideaExtendedDetails?.AccessLevel == ChallengeAccessLevel.ReadOnly);
                FillTemplateMetrix();
                // The label is hidden when the idea reports HasFeedback. If the cast gave null,
                // the `?? false` leaves the label shown.
                IsFeedBackLabelHidden = !string.IsNullOrEmpty(ChallengeItem?.ChallengeId.ToString()) && ((ChallengeItem as IdeaExtendedDetails)?.HasFeedback ?? false);
                FillVoteResults();
                // A missing VotingData or UserVoted value counts as already voted, so the button
                // reads "View/change vote".
                IsVoted = ideaExtendedDetails.VotingData?.UserVoted ?? true;
            }

            FillAttachment();

            // An item whose access level is still the enum default inherits the challenge header's
            // access level.
            if(ChallengeItem.AccessLevel == default(ChallengeAccessLevel))
            {
                ChallengeItem.AccessLevel = _challengeDetailsViewModel.ChallengeHeader.AccessLevel;
            }

            // For example, with LikesCount 5 and Liked true the like baseline is 4, so SendLike
            // shows 4 when unliked and 5 when liked.
            _initialiDislikesCount = ChallengeItem.Disliked ? ChallengeItem.DislikesCount - 1 : ChallengeItem.DislikesCount;
            _initialLikesCount = ChallengeItem.Liked ? ChallengeItem.LikesCount - 1 : ChallengeItem.LikesCount;
            _coverImageFileService = parameter.Item2;
            CurrentTabPhase = parameter.Item3;
            _base64FromParameters = parameter.Item4;
            _linkedIdeas = parameter.Item5;
            // Must stay paired with the removal in ViewDestroy, or the service keeps calling into
            // this view model.
            _coverImageFileService.ProgressChangedEventHandler += SetProgress;
            // Computed once here; the auto-property raises no notification, so later changes to
            // the item do not update it.
            IsEditPostButtonHidden = SetEditButton();
        }

        /// <summary>
        /// Re-raised by the IsVoted setter.
        /// </summary>
        public string TitleVoteButton => IsVoted ? "View/change vote" : "Vote for Idea";

        /// <summary>
        /// Shown outside the Learn tab when this is a parent idea with at least one linked idea
        /// cell.
        /// </summary>
        public bool IsLinkedIdeaContainerVisible => CurrentTabPhase != ChallengePhases.Learn && IsParrentIdea && _linkedIdeas != null && _linkedIdeas.Count > 0;

        /// <summary>
        /// On the first appearance it only clears the flag. Later appearances follow returns from
        /// edit, comment or voting screens, so text properties are re-raised and the derived
        /// collections and results are rebuilt from the item's current state.
        /// </summary>
        public override async void ViewAppearing()
        {
            base.ViewAppearing();
            if(_isFirstAppearing == false)
            {
                RaisePropertyChanged(() => Title);
                RaisePropertyChanged(() => FormatedDescription);
                RaisePropertyChanged(() => CommentsCount);
                RaisePropertyChanged(() => IdeaTemplateMetrics);
                // Vote results are refreshed only while the parent challenge is in its Vote phase.
                if(ChallengeItem?.ParentChallenge?.Phase == ChallengePhases.Vote)
                {
                    FillVoteResults();
                }

                if(ChallengeItem != null)
                {
                    // Clearing is needed because FillAttachment only adds ids it has not seen;
                    // without it, attachments removed during editing would stay on screen.
                    Attachments.Clear();
                    FillAttachment();
                }

                if(ChallengeItem != null)
                {
                    FillTemplateMetrix();
                }

                // Lets the view re-read the rebuilt collections.
                OnInvalidateCollections?.Invoke();

            }
            else
            {
                // Flips true to false, so every later appearance takes the refresh branch.
                _isFirstAppearing = !_isFirstAppearing;
            }
        }

        public GenericChallengeItem ChallengeItem
        {
            get => _challengeItem;
            // Set only in Prepare; the private setter keeps the item fixed for the life of the
            // screen.
            private set => SetProperty(ref _challengeItem, value);
        }

        public bool IsIdea
        {
            get
            {
                // Decided by the item's runtime type; the _isIdea field plays no part.
                return ChallengeItem is IdeaExtendedDetails;
            }
        }

        public bool IsSelectedPhaseActive
        {
            get
            {
                // True when the tab being viewed matches the parent challenge's current phase.
                return CurrentTabPhase == ChallengeItem.ParentChallenge.Phase;
            }
        }

        public ChallengePhases CurrentTabPhase
        {
            get => _currentTabPhase;
            set => SetProperty(ref _currentTabPhase, value);
        }

        /// <summary>
        /// Wraps each attachment model in a non-editable cell and skips ids already present, so the
        /// repeated calls from Prepare, ReloadData and ViewAppearing add only new entries. For
        /// example, with cells A and B present and the item holding A, B and C, only C is added.
        /// </summary>
        private void FillAttachment()
        {
            if(IsIdea)
            {
                foreach(var item in (ChallengeItem as IdeaExtendedDetails).Attachments)
                {
                    if(!Attachments.Select(x => x.Attachment).Where(x => x.Id == item.Id).Any())
                    {
                        var attachmentViewModel = AttachmentCellViewModel.Create(item);
                        attachmentViewModel.IsEditMode = false;
                        Attachments.Add(attachmentViewModel);
                    }
                }
            }
            else
            {
                // Anything that is not an idea is treated as a suggestion here.
                foreach(var item in (ChallengeItem as SuggestionDetails).Attachments)
                {
                    if(!Attachments.Select(x => x.Attachment).Where(x => x.Id == item.Id).Any())
                    {
                        var attachmentViewModel = AttachmentCellViewModel.Create(item);
                        attachmentViewModel.IsEditMode = false;
                        Attachments.Add(attachmentViewModel);
                    }
                }
            }

            OnAttachmentsUpdated?.Invoke();
        }

        /// <summary>
        /// Loads the current user's profile for the signed-in UID, then refreshes vote results for
        /// ideas and appends any new attachments.
        /// </summary>
        private async Task ReloadData()
        {
            if(_coverImageFileService.HasImagePathValid(ChallengeItem.CoverUrl))
            {
                BaseChallengeItemCover coverLocalData = null;

                if(coverLocalData != null)
                {
                    CoverImageBase64 = !string.IsNullOrEmpty(coverLocalData.Content) ? coverLocalData.Content : _base64FromParameters;
                    RaisePropertyChanged(() => CoverUrl);
                }
            }

            CurrentUser = await _userProfileService.GetUserInfoAsync(_userContext.UID);

            if(ChallengeItem is IdeaExtendedDetails)
            {
                FillVoteResults();
            }

            FillAttachment();
        }

        public bool IsMetricsContainerVisible
        {
            get => _isMetricsContainerVisible;
            set
            {
                SetProperty(ref _isMetricsContainerVisible, value);
            }
        }

        public bool IsMetricsCollectionVisible
        {
            get => _isMetricsCollectionVisible;
            set
            {
                SetProperty(ref _isMetricsCollectionVisible, value);
            }
        }

        public bool IsMetricsMissedInfoVisible
        {
            get => _isMetricsMissedInfoVisible;
            set
            {
                SetProperty(ref _isMetricsMissedInfoVisible, value);
            }
        }

        public bool IsBtnAddMissedMetricsVisible
        {
            get => _isBtnAddMissedMetricsVisible;
            set
            {
                SetProperty(ref _isBtnAddMissedMetricsVisible, value);
            }
        }

        public string TitleMissedMetricsInfo
        {
            get => titleMissedMetricsInfo;
            set
            {
                SetProperty(ref titleMissedMetricsInfo, value);
            }
        }

        public string MessageMissedMetricsInfo
        {
            get => messageMissedMetricsInfo;
            set
            {
                SetProperty(ref messageMissedMetricsInfo, value);
            }
        }

        public bool IsAddMissedMetricsInfoVisible
        {
            get => isAddMissedMetricsInfoVisible;
            set
            {
                SetProperty(ref isAddMissedMetricsInfoVisible, value);
            }
        }

        /// <summary>
        /// Applies only to ideas outside the Learn phase; for any other item the metrics, flags and
        /// FormatedDescription keep their previous values.
        /// </summary>
        void FillTemplateMetrix()
        {
            if((ChallengeItem is IdeaExtendedDetails ideaExtendedDetails) && ideaExtendedDetails.IdeaPhase != ChallengePhases.Learn)
            {
                // Expected number of metrics, compared below with the number of metric answers
                // that actually hold a value.
                var metricsCounter = ideaExtendedDetails.TemplateMetricsCount;

                var hasTemplateMetrics = ideaExtendedDetails.ChallengeIdeaTemplates != null
                    && ideaExtendedDetails.ChallengeIdeaTemplates.Any();

                // Keeps only metric answers with a value. A null TemplateAnswers gives null here,
                // which becomes an empty collection further down.
                var metrics = ideaExtendedDetails.TemplateAnswers?.Where(x => x.Question.DataType == IdeaTemplateDataTypes.Metric && x.MetricValue != null).ToList();
                // Rebuilds FormatedDescription on every call, so edits to the description or
                // answers show after ViewAppearing.
                AppendAnswersToDescriptions(ideaExtendedDetails);

                // Only the creator of a New, unlinked idea gets the button. A missing header
                // counts as not closed, because the test is `!= true`.
                IsBtnAddMissedMetricsVisible = ideaExtendedDetails.Status == IdeaStatuses.New &&
                    ideaExtendedDetails.CreatorDetails.Id.ToString() == _userContext.UID &&
                    _challengeDetailsViewModel.ChallengeHeader?.IsClosed != true && !ideaExtendedDetails.IsLinkedIdea;

                IdeaTemplateMetrics = new ExtendedObservableCollection<IdeaTemplateAnswerModel>(metrics ?? new List<IdeaTemplateAnswerModel>());
                // The container depends on the challenge having idea templates, not on whether any
                // metrics were answered.
                IsMetricsContainerVisible = hasTemplateMetrics;
                IsMetricsCollectionVisible = IdeaTemplateMetrics.Any(x => x.Question.DataType == IdeaTemplateDataTypes.Metric);
                // Visible whenever the answered count differs from the expected count; for
                // example, 2 answered of 3 expected shows the notice, and 3 of 3 hides it.
                IsMetricsMissedInfoVisible = IdeaTemplateMetrics.Count == metricsCounter ? false : true;
                TitleMissedMetricsInfo = SetupTitleForMissingMetrics(ideaExtendedDetails);
                MessageMissedMetricsInfo = SetupMessageForMissingMetrics(ideaExtendedDetails);
                // Extra prompt for the creator during Ideate while fewer metrics are answered than
                // expected; for example, 1 of 3 answered shows it.
                IsAddMissedMetricsInfoVisible = IdeaTemplateMetrics.Count >= 0 && IdeaTemplateMetrics.Count < metricsCounter && ideaExtendedDetails.IdeaPhase == ChallengePhases.Ideate && ideaExtendedDetails.CreatorDetails.Id.ToString().Equals(_userContext.UID);
                OnInvalidateCollections?.Invoke();
            }
        }
        /// <summary>
        /// Builds the HTML description: the plain description first, then one paragraph per
        /// answered text question, with a bold question name and the answer below it.
        /// </summary>
        void AppendAnswersToDescriptions(IdeaExtendedDetails idea)
        {
            var answers = idea.TemplateAnswers?.Where(x => x.Question.DataType == IdeaTemplateDataTypes.Question && x.QuestionValue != null).ToList();
            var formatedDescription = new System.Text.StringBuilder();
            // On Android the description is appended as is; other platforms get a trailing line
            // break before the answers.
            if(_device.OS is OS.Android)
            {
                formatedDescription.Append(Description);
            }
            else
            {
                formatedDescription.Append(Description + "<br>");
            }

            if(answers != null)
            {
                foreach(var a in answers)
                {
                    // Question names and answers are HTML-encoded, so characters such as < and &
                    // in user text show literally instead of being read as tags.
                    var htmlString = "<p><strong>" + WebUtility.HtmlEncode(a.Question.Name) + "</strong><br>" + WebUtility.HtmlEncode(a.QuestionValue) + "<br></p>";

                    // AppendLine also adds a newline, which HTML rendering treats as plain
                    // whitespace between paragraphs.
                    formatedDescription.AppendLine(htmlString);
                }
            }
            FormatedDescription = formatedDescription.ToString();
        }
        /// <summary>
        /// Three outcomes: the creator of an Ideate idea with some metrics sees "incomplete"; no
        /// metrics gives "missed"; everyone else with some metrics sees "Some metrics are missed".
        /// </summary>
        string SetupTitleForMissingMetrics(IdeaExtendedDetails idea)
        {
            if(IdeaTemplateMetrics.Any() && idea.IdeaPhase == ChallengePhases.Ideate)
            {
                if(idea.CreatorDetails.Id.ToString().Equals(_userContext.UID))
                    return "Metrics are incomplete";
            }

            if(!IdeaTemplateMetrics.Any())
                return "Metrics are missed";

            return "Some metrics are missed";
        }

        /// <summary>
        /// Order matters: the creator-with-metrics case is tested first, then the
        /// creator-without-metrics case, and every other combination falls through to the chart
        /// notice.
        /// </summary>
        string SetupMessageForMissingMetrics(IdeaExtendedDetails idea)
        {
            if(IdeaTemplateMetrics.Any() && idea.IdeaPhase == ChallengePhases.Ideate)
            {
                if(idea.CreatorDetails.Id.ToString().Equals(_userContext.UID))
                    return "Add all necessary info to present your idea correctly.";
            }

            if(!IdeaTemplateMetrics.Any())
            {
                if(idea.CreatorDetails.Id.ToString().Equals(_userContext.UID))
                    return "Add idea metrics whenever convenient, otherwise, this idea will not be displayed on metrics chart.";
            }

            return "This idea can’t be displayed on chart.";
        }
        
        /// <summary>
        /// For ideas, opens the add-idea screen on the current idea; for any other item, opens
        /// add-suggestion with a new empty SuggestionDetails. No list of cells is passed, unlike
        /// EditChallengeItem. Each read of this property builds a new command.
        /// </summary>
        public ICommand EditOrAddMetricsCommand => new MvxCommand(async () =>
        {
            if(ChallengeItem is IdeaExtendedDetails)
            {
                var tupleData = new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, IdeaExtendedDetails, ChallengePhases, AttachmentCellViewModel>
                (
                    ChallengeItem.ChallengeId,
                    null,
                    _challengeDetailsViewModel,
                    ChallengeItem as IdeaExtendedDetails,
                    CurrentTabPhase,
                    null
                );

                await _navigationService.Navigate<AddIdeaViewModel, Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, IdeaExtendedDetails, ChallengePhases, AttachmentCellViewModel>>(tupleData);
            }
            else
            {
                var tupleData = new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, SuggestionDetails, ChallengePhases, AttachmentCellViewModel>
                (
                    ChallengeItem.ChallengeId,
                    null,
                    _challengeDetailsViewModel,
                    new SuggestionDetails(),
                    CurrentTabPhase,
                    null
                );

                await _navigationService.Navigate<AddSuggestionViewModel, Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, SuggestionDetails, ChallengePhases, AttachmentCellViewModel>>(tupleData);
            }
        });

        public bool IsFeedBackLabelHidden
        {
            get => _isFeedBackLabelHidden;
            set => SetProperty(ref _isFeedBackLabelHidden, value);
        }

        public bool IsLoadedVotingCriterias
        {
            get => _isLoadedVotingCriterias;
            set => SetProperty(ref _isLoadedVotingCriterias, value);
        }

        public bool IsOpeningVoting
        {
            get => _isOpeningVoting;
            set => SetProperty(ref _isOpeningVoting, value);
        }

        public bool IsRefreshingVotingResults
        {
            get => _isRefreshingVotingResults;
            private set => SetProperty(ref _isRefreshingVotingResults, value);
        }

        /// <summary>
        /// Set in OpenCoverIntoFullScreen from the item's original cover URL.
        /// </summary>
        public string OriginalCoverUrl { get; set; }

        public bool ShouldShowViewMore
        {
            get => _shouldShowViewMore;
            private set => SetProperty(ref _shouldShowViewMore, value);
        }

        /// <summary>
        /// Pass-through to the item's creator details; writes change the item object itself, not a
        /// copy held by this view model.
        /// </summary>
        public string AvatarUrl
        {
            get => ChallengeItem.CreatorDetails.ProfileImageUrl;
            private set
            {
                ChallengeItem.CreatorDetails.ProfileImageUrl = value;
                RaisePropertyChanged(() => AvatarUrl);
            }
        }

        /// <summary>
        /// The middle name is left out when it is null or empty, so there is no double space.
        /// </summary>
        public string Author
        {
            get => string.IsNullOrEmpty(ChallengeItem.CreatorDetails.MiddleName) ?
                $"{ChallengeItem.CreatorDetails.FirstName} {ChallengeItem.CreatorDetails.LastName}" :
                $"{ChallengeItem.CreatorDetails.FirstName} {ChallengeItem.CreatorDetails.MiddleName} {ChallengeItem.CreatorDetails.LastName}";
            private set
            {
                if(string.IsNullOrEmpty(ChallengeItem.CreatorDetails.MiddleName))
                    Author = $"{ChallengeItem.CreatorDetails.FirstName} {ChallengeItem.CreatorDetails.LastName}";
                else
                    Author = $"{ChallengeItem.CreatorDetails.FirstName} {ChallengeItem.CreatorDetails.MiddleName} {ChallengeItem.CreatorDetails.LastName}";
                RaisePropertyChanged(() => Author);
            }
        }

        /// <summary>
        /// The creator's id as a string, compared elsewhere with the signed-in UID.
        /// </summary>
        public string UserId
        {
            get => ChallengeItem.CreatorDetails.Id.ToString();
            private set
            {
                UserId = ChallengeItem.CreatorDetails.Id.ToString();
                RaisePropertyChanged(() => Author);
            }
        }

        public string CreatedDate
        {
            get => ChallengeItem.CreatedAtRelativeInfo;
            // The private setter throws NotSupportedException, so the value can only be read from
            // the item.
            private set => throw new NotSupportedException();
        }

        public string Title
        {
            get => ChallengeItem.Title;
            private set
            {
                ChallengeItem.Title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        public string Description
        {
            get => ChallengeItem.Description;
            private set
            {
                ChallengeItem.Description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        /// <summary>
        /// HTML text for ideas, built by AppendAnswersToDescriptions; for suggestions it holds the
        /// raw description.
        /// </summary>
        public string FormatedDescription
        {
            get => _formatedDescription;
            private set
            {
                _formatedDescription = value;
                RaisePropertyChanged(() => FormatedDescription);
            }
        }

        /// <summary>
        /// Suggestions read their own CoverUrl; every other item is cast to IdeaExtendedDetails.
        /// </summary>
        public string CoverUrl
        {
            get => ChallengeItem is SuggestionDetails
                    ? (ChallengeItem as SuggestionDetails).CoverUrl
                    : (ChallengeItem as IdeaExtendedDetails).CoverUrl;
            private set
            {
                if(ChallengeItem is SuggestionDetails)
                {
                    (ChallengeItem as SuggestionDetails).CoverUrl = value;
                }
                else
                {
                    (ChallengeItem as IdeaExtendedDetails).CoverUrl = value;
                }

                RaisePropertyChanged(() => CoverUrl);
            }
        }

        /// <summary>
        /// Cover content as base64, set from cached cover data or from the caller's fallback in
        /// ReloadData.
        /// </summary>
        public string CoverImageBase64
        {
            get => _coverImageBase64;
            set
            {
                SetProperty(ref _coverImageBase64, value);
            }
        }

        public string Position
        {
            get => ChallengeItem.CreatorDetails.JobTitle;
            private set
            {
                ChallengeItem.CreatorDetails.JobTitle = value;
                RaisePropertyChanged(() => Position);
            }
        }

        public string OriginalCoverLocalFilePath { get; set; }

        /// <summary>
        /// Likes, dislikes and comments read and write the item's own counters, which the like and
        /// dislike commands overwrite.
        /// </summary>
        public int LikesCount
        {
            get => ChallengeItem.LikesCount;
            private set
            {
                ChallengeItem.LikesCount = value;
                RaisePropertyChanged(() => LikesCount);
            }
        }

        public int DislikesCount
        {
            get => ChallengeItem.DislikesCount;
            private set
            {
                ChallengeItem.DislikesCount = value;
                RaisePropertyChanged(() => DislikesCount);
            }
        }

        public int CommentsCount
        {
            get => ChallengeItem.CommentsCount;
            private set
            {
                ChallengeItem.CommentsCount = value;
                RaisePropertyChanged(() => CommentsCount);
            }
        }

        /// <summary>
        /// Also raises LikeText, since that label is derived from this flag.
        /// </summary>
        public bool IsPostLiked
        {
            get => ChallengeItem.Liked;
            private set
            {
                ChallengeItem.Liked = value;
                RaisePropertyChanged(() => IsPostLiked);
                RaisePropertyChanged(() => LikeText);
            }
        }

        /// <summary>
        /// Also raises DislikeText, which is derived from this flag.
        /// </summary>
        public bool IsPostDisiked
        {
            get => ChallengeItem.Disliked;
            private set
            {
                ChallengeItem.Disliked = value;
                RaisePropertyChanged(() => IsPostDisiked);
                RaisePropertyChanged(() => DislikeText);
            }
        }

        /// <summary>
        /// Also raises IsVotingResultsLoaded, so the results area updates when UpdateVotesAmount
        /// fills in the average.
        /// </summary>
        public string Avarage
        {
            get => _avarage;

            set
            {
                SetProperty(ref _avarage, value);
                RaisePropertyChanged(() => IsVotingResultsLoaded);
            }
        }

        public string VoteResultsWithTotal
        {
            get => _voteResultsWithTotal;
            set => SetProperty(ref _voteResultsWithTotal, value);
        }

        /// <summary>
        /// For ideas shown on the Ideate or Vote tab, the label is hidden once the status is
        /// Deliver, Iterate or Workshop. In every other case it is shown.
        /// </summary>
        public bool IsIdeaStatusLabelHidden
        {
            get
            {

                if(ChallengeItem is IdeaExtendedDetails)
                {
                    if(!string.IsNullOrEmpty((ChallengeItem as IdeaExtendedDetails)?.ChallengeId.ToString()))
                    {
                        if(CurrentTabPhase == ChallengePhases.Ideate || CurrentTabPhase == ChallengePhases.Vote)
                        {
                            return (ChallengeItem as IdeaDetails).Status == IdeaStatuses.Deliver
                                || (ChallengeItem as IdeaDetails).Status == IdeaStatuses.Iterate
                                || (ChallengeItem as IdeaDetails).Status == IdeaStatuses.Workshop;
                        }
                    }

                    return false;
                }

                return false;
            }
        }

        /// <summary>
        /// Converts the idea's status to ChallengeIdeaStatus by its numeric value, names it through
        /// IdeaStatusToString, and upper-cases the result.
        /// </summary>
        public string IdeaStatusText
        {
            get
            {
                if(ChallengeItem != null)
                {
                    var status = IdeaStatusToString((ChallengeIdeaStatus)(ChallengeItem as IdeaExtendedDetails).Status);
                    return status.ToUpper();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Stage names come from the naming service, so the labels follow its configured wording.
        /// </summary>
        public string IdeaIterateLabelText => _namingService.IterateStageName.ToUpper();

        public string IdeaDeliverLabelText => _namingService.DeliverStageName.ToUpper();

        public ChallengeIdeaStatus IdeaStatus => (ChallengeIdeaStatus)(ChallengeItem as IdeaExtendedDetails).Status;

        public string LikeText
        {
            get
            {
                if(!IsPostLiked)
                {
                    return "Like";
                }

                return "Liked";
            }
        }

        public string DislikeText
        {
            get
            {
                if(!IsPostDisiked)
                {
                    return "Dislike";
                }

                return "Disliked";
            }
        }

        public bool EverythingIsOk
        {
            get => _everythingIsOk;
            set => SetProperty(ref _everythingIsOk, value);
        }

        /// <summary>
        /// Notifies the properties that depend on the vote state: voting permission, the results
        /// visibility and the button title.
        /// </summary>
        public bool IsVoted
        {
            get => _isVoted;
            set
            {
                SetProperty(ref _isVoted, value);
                RaisePropertyChanged(() => AllowedForVoting);
                RaisePropertyChanged(() => IsVotingResultsLoaded);
                RaisePropertyChanged(() => TitleVoteButton);
            }
        }

        public bool IsEditPostButtonHidden { get; set; }

        /// <summary>
        /// Voting is refused for suggestions, missing voting data, read-only access, the Experiment
        /// stage or idea phase, a closed header, linked ideas, missing vote info, or a closed
        /// parent challenge. Past those checks, it is allowed when the idea is not New and voting
        /// is still open.
        /// </summary>
        public bool AllowedForVoting
        {
            get
            {
                if(ChallengeItem is SuggestionDetails)
                    return false;

                var challengeItem = ChallengeItem as IdeaExtendedDetails;
                if(challengeItem == null || challengeItem.VotingData == null || (challengeItem.AccessLevel == ChallengeAccessLevel.ReadOnly || _challengeDetailsViewModel.ChallengeHeader.Stage == ChallengePhases.Experiment || challengeItem.IdeaPhase == ChallengePhases.Experiment || _challengeDetailsViewModel.ChallengeHeader.IsClosed == true))
                {
                    return false;
                }

                if(challengeItem.IsLinkedIdea)
                {
                    return false;
                }

                if(challengeItem.VotingData == null)
                {
                    return false;
                }

                if(challengeItem.VoteInfo == null || ChallengeItem.ParentChallenge?.IsClosed == true)
                {
                    return false;
                }

                return challengeItem.VoteInfo != null && challengeItem.Status != IdeaStatuses.New && !challengeItem.VoteInfo.VotingCompleted;
            }
        }

        /// <summary>
        /// Set once in Prepare from access level and NeedJoinToChallengeIfNotContributor.
        /// </summary>
        public bool LikeDislikeCommentIdeaContainerHidden { get; private set; }

        public float DownloadingProgress
        {
            get => _downloadingProgress;
            private set => SetProperty(ref _downloadingProgress, value);
        }

        public bool IsDownloadingImage
        {
            get => _isDownloadingImage;
            set => SetProperty(ref _isDownloadingImage, value);
        }

        public bool IsBusyImageLoading
        {
            get => _isBusyImageLoading;
            set => SetProperty(ref _isBusyImageLoading, value);
        }

        /// <summary>
        /// Shown only for ideas in the Vote phase. Results count as loaded when voting is completed
        /// or the header stage is Experiment. Single voting that is not yet completed returns false
        /// even when the stage is Experiment.
        /// </summary>
        public bool IsVotingResultsLoaded
        {
            get
            {
                if(ChallengeItem is SuggestionDetails)
                {
                    return false;
                }
                else if(ChallengeItem is IdeaExtendedDetails)
                {
                    if(!((IdeaExtendedDetails)ChallengeItem).IdeaPhase
                        .Equals(ChallengePhases.Vote))
                    {
                        return false;
                    }

                    var model = ChallengeItem as IdeaExtendedDetails;
                    var isVotingCompleted = model != null && (model.VoteInfo?.VotingCompleted == true ||
                        _challengeDetailsViewModel.ChallengeHeader.Stage == ChallengePhases.Experiment);

                    if (model.VoteInfo?.VotingType  == VotingTypes.SingleVoting
                        && !model.VoteInfo.VotingCompleted)
                    {
                        return false;
                    }

                    return isVotingCompleted;
                }

                return false;
            }
        }

        /// <summary>
        /// The argument comes from the binding and is passed on as the second tuple element.
        /// </summary>
        public ICommand ShowCommentsCommand => new MvxCommand<bool>(async (arg) =>
        {
            // Marks the item as in a closed challenge before navigating, so the comments screen
            // gets the flag through the item. This command only ever sets the flag to true.
            if(_challengeDetailsViewModel.ChallengeHeader.IsClosed)
            {
                ChallengeItem.IsParentChallengeClosed = true;
            }

            if(ChallengeItem != null)
            {
                // Linked ideas are treated the same as a closed challenge for commenting.
                if((ChallengeItem as IdeaExtendedDetails)?.IsLinkedIdea == true)
                {
                    ChallengeItem.IsParentChallengeClosed = true;
                }
            }

            var tupleData = new Tuple<GenericChallengeItem, bool, ChallengePhases, string, string, bool>
            (
                ChallengeItem,
                arg,
                CurrentTabPhase,
                null,
                null,
                false
            );
            await _navigationService.Navigate<CommentsViewModel, Tuple<GenericChallengeItem, bool, ChallengePhases, string, string, bool>>(tupleData);
        });

        /// <summary>
        /// Hidden on the active tab during Experiment when the idea has already produced a
        /// workshop, a deliver project or an iterate project.
        /// </summary>
        public bool IsIdeaStatusViewHidden => IsSelectedPhaseActive && ChallengeItem.ParentChallenge.Phase == ChallengePhases.Experiment
                                                                    && (IsExisstsWorkshopFromIdea || IsExisstsDeliverProjectFromIdea || IsExisstsIterateProjectFromIdea);

        /// <summary>
        /// Either reason hides the whole status container.
        /// </summary>
        public bool IsIdeaStatusContainerHidden => IsIdeaStatusViewHidden || IsIdeaStatusLabelHidden;

        /// <summary>
        /// Each of these three checks looks for one status among the idea's ExtraStatuses;
        /// suggestions always give false.
        /// </summary>
        public bool IsExisstsDeliverProjectFromIdea
        {
            get
            {
                if(ChallengeItem is IdeaExtendedDetails)
                {
                    return (ChallengeItem as IdeaDetails).ExtraStatuses.Where(i => i == IdeaStatuses.Deliver).Any();
                }

                return false;
            }
        }

        public bool IsExisstsIterateProjectFromIdea
        {
            get
            {
                if(ChallengeItem is IdeaExtendedDetails)
                {
                    return (ChallengeItem as IdeaDetails).ExtraStatuses.Where(i => i == IdeaStatuses.Iterate).Any();
                }

                return false;
            }
        }

        public bool IsExisstsWorkshopFromIdea
        {
            get
            {
                if(ChallengeItem is IdeaExtendedDetails)
                {
                    return (ChallengeItem as IdeaDetails).ExtraStatuses.Where(i => i == IdeaStatuses.Workshop).Any();
                }

                return false;
            }
        }

        /// <summary>
        /// Prefers the count of linked cells handed in by the caller and falls back to the idea's
        /// LinkedIdeaIds. For example, 1 gives "1 Linked idea" and 3 gives "3 Linked ideas". With
        /// neither source it returns an empty string.
        /// </summary>
        public string LinkedIdeaFormated
        {
            get
            {
                string linkedIdeasInfo = string.Empty;
                if(_linkedIdeas != null && _linkedIdeas.Any())
                {
                    linkedIdeasInfo = _linkedIdeas?.Count == 1 ? string.Format("{0} Linked idea", _linkedIdeas?.Count) : string.Format("{0} Linked ideas", _linkedIdeas?.Count);
                }
                else if(ChallengeItem is IdeaExtendedDetails)
                {
                    if((ChallengeItem as IdeaExtendedDetails)?.LinkedIdeaIds != null && (ChallengeItem as IdeaExtendedDetails).LinkedIdeaIds.Any())
                    {
                        var linkedIdeaCount = (ChallengeItem as IdeaExtendedDetails).LinkedIdeaIds.Count();
                        linkedIdeasInfo = linkedIdeaCount == 1 ? string.Format("{0} Linked idea", linkedIdeaCount) : string.Format("{0} Linked ideas", linkedIdeaCount);
                    }
                }

                return linkedIdeasInfo;
            }
        }

        /// <summary>
        /// True outside the Learn tab for an idea that has at least one linked idea cell.
        /// </summary>
        public bool IsParrentIdea
        {
            get
            {
                if(ChallengeItem is SuggestionDetails)
                {
                    return false;
                }

                if(CurrentTabPhase != ChallengePhases.Learn)
                {
                    if(!string.IsNullOrEmpty((ChallengeItem as IdeaExtendedDetails)?.ChallengeId.ToString()))
                    {
                       return _linkedIdeas != null && _linkedIdeas.Count > 0;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Ignored in a closed challenge or on a linked idea. Counters update before the request:
        /// any dislike is cleared back to its baseline, then the like toggles between baseline and
        /// baseline plus one. For example, with a baseline of 4 and no like, the count becomes 5.
        /// </summary>
        public ICommand SendLike => new MvxCommand(async () =>
        {
            if(_challengeDetailsViewModel.ChallengeHeader.IsClosed)
            {
                return;
            }

            if(ChallengeItem != null)
            {
                if((ChallengeItem as IdeaExtendedDetails)?.IsLinkedIdea == true)
                {
                    return;
                }
            }

            if(!_isLikeBlockLocked)
            {
                _isLikeBlockLocked = true;

                IsPostDisiked = false;
                DislikesCount = _initialiDislikesCount;

                if(IsPostLiked)
                {
                    IsPostLiked = false;
                    LikesCount = _initialLikesCount;
                }
                else
                {
                    IsPostLiked = true;
                    LikesCount = _initialLikesCount + 1;
                }

                // The service receives the item with its flags and counters already updated.
                await _opinionService.SendLike(ChallengeItem);

                _isLikeBlockLocked = false;
            }
        });

        /// <summary>
        /// Mirror of SendLike: clears any like back to its baseline, then toggles the dislike
        /// against its own baseline.
        /// </summary>
        public ICommand SendDislike => new MvxCommand(async () =>
        {
            if(_challengeDetailsViewModel.ChallengeHeader.IsClosed)
            {
                return;
            }

            if(ChallengeItem != null)
            {
                if((ChallengeItem as IdeaExtendedDetails)?.IsLinkedIdea == true)
                {
                    return;
                }
            }

            if(!_isLikeBlockLocked)
            {
                _isLikeBlockLocked = true;

                IsPostLiked = false;
                LikesCount = _initialLikesCount;

                if(IsPostDisiked)
                {
                    IsPostDisiked = false;
                    DislikesCount = _initialiDislikesCount;
                }
                else
                {
                    IsPostDisiked = true;
                    DislikesCount = _initialiDislikesCount + 1;
                }

                await _opinionService.SendDislike(ChallengeItem);

                _isLikeBlockLocked = false;
            }
        });

        /// <summary>
        /// IsBusyImageLoading drops taps while one request is running. The cached file is keyed by
        /// the item id plus the cover's UpdatedAt text. A cached file is opened directly; otherwise
        /// the original is downloaded if online and then opened.
        /// </summary>
        public ICommand OpenCoverIntoFullScreen => new MvxCommand(async () =>
        {
            if(!IsBusyImageLoading)
            {
                IsBusyImageLoading = true;

                var coverLocalData = new BaseChallengeItemCover();
                var sUrl = new ChallengeSuggestionCover();

                sUrl.OriginalUrl = ChallengeItem.CoverUrl;

                // The Learn tab reads the suggestion's original cover URL; every other tab reads
                // the idea's.
                if(CurrentTabPhase == ChallengePhases.Learn)
                {
                    coverLocalData.OriginalUrl = (ChallengeItem as SuggestionDetails).OriginalCoverUrl;
                }
                else
                {
                    coverLocalData.OriginalUrl = (ChallengeItem as IdeaExtendedDetails).OriginalCoverUrl;
                }

                // Spaces and slashes become underscores so the timestamp text can be part of a
                // file name.
                var dateTime = coverLocalData.UpdatedAt.ToString().Replace(' ', '_').Replace('/', '_');

                if(!string.IsNullOrEmpty(coverLocalData.Content))
                {
                    _coverImageFileService.SaveImageFromBase64(ChallengeItem.Id.ToString(), dateTime, coverLocalData.Content);
                }

                OriginalCoverUrl = coverLocalData.OriginalUrl;

                if(!string.IsNullOrEmpty(OriginalCoverUrl))
                {
                    if(_coverImageFileService.IsFileExists(ChallengeItem.Id.ToString(), dateTime))
                    {
                        _coverImageFileService.OpenCoverForChallengeItem(ChallengeItem.Id.ToString(), dateTime);
                    }
                    else
                    {
                        if(_connectivityService.IsConnectedToInternet)
                        {
                            var url = OriginalCoverUrl;

                            // Shows the download state right away; SetProgress updates the same
                            // flag as progress events arrive.
                            IsDownloadingImage = true;
                            var coverLocalFilePath = await _coverImageFileService.DownloadCoverWithProgress(url, ChallengeItem.Id.ToString(), dateTime, true);

                            OriginalCoverLocalFilePath = coverLocalFilePath;

                            IsDownloadingImage = false;

                            _coverImageFileService.OpenCoverForChallengeItem(OriginalCoverLocalFilePath);
                        }
                        else
                        {
                            // Offline with no cached file, the user gets the no-connection dialog
                            // and no image opens.
                            _userDialogs.ShowNoConnection();
                        }
                    }
                }
                else
                {
                    // With no original URL, only an already cached file can be shown; otherwise
                    // nothing happens.
                    if(_coverImageFileService.IsFileExists(ChallengeItem.Id.ToString(), dateTime))
                    {
                        _coverImageFileService.OpenCoverForChallengeItem(ChallengeItem.Id.ToString(), dateTime);
                    }
                }

                IsBusyImageLoading = false;
            }
        });

        /// <summary>
        /// IsOpeningVoting blocks a second tap. The command needs an internet connection and a
        /// reachable app service before it opens the voting screen, and it waits for that screen's
        /// integer result.
        /// </summary>
        public ICommand OpenVote => new MvxCommand(async () =>
        {
            if(IsOpeningVoting)
            {
                return;
            }

            IsOpeningVoting = true;
            var connection = _connectivityService.IsConnectedToInternet;

            if(connection)
            {
                // Reachability is only probed when the device reports a connection, which saves a
                // request while offline.
                connection = await _connectivityService.IsAppServiceReachable();
            }

            if(connection)
            {
                var result = await _navigationService.Navigate<VotingViewModel, IdeaExtendedDetails, int>(ChallengeItem as IdeaExtendedDetails);
                switch(result)
                {
                    case (int)VotingResult.Cancel:
                        break;
                    // Voted and VoteRemoved both update IsVoted, recompute the totals and raise
                    // OnVotingResultsUpdated. Cancel and unknown results change nothing.
                    case (int)VotingResult.Voted:
                        IsVoted = true;
                        UpdateVotesAmount();
                        OnVotingResultsUpdated?.Invoke();
                        break;
                    case (int)VotingResult.VoteRemoved:
                        IsVoted = false;
                        UpdateVotesAmount();
                        OnVotingResultsUpdated?.Invoke();
                        break;
                    default:
                        break;
                }
            }
            else
            {
                _userDialogs.ShowNoConnection();
            }

            IsOpeningVoting = false;
        });

        /// <summary>
        /// Navigates only when at least one linked idea cell is present.
        /// </summary>
        public ICommand ShowLinkedIdeasCommand => new MvxCommand(async () =>
        {
            if(_linkedIdeas?.Count > 0)
            {
                await _navigationService.Navigate<LinkedIdeasViewModel, List<ChallengeItemCellViewModel>>(_linkedIdeas);
            }
        });

        public ICommand OpenVoteResults => new MvxCommand(async () =>
        {
            await _navigationService.Navigate<VotingResultsViewModel, IdeaExtendedDetails>(ChallengeItem as IdeaExtendedDetails);
        });

        /// <summary>
        /// Kept as a separate entry point used by Prepare, ViewAppearing and ReloadData; it only
        /// delegates.
        /// </summary>
        void FillVoteResults()
        {
            UpdateVotesAmount();
        }

        /// <summary>
        /// Fills results only when vote info exists and voting is completed or the header stage is
        /// Experiment; otherwise the previous values stay. An average of exactly 0 shows "0", and
        /// other values get one decimal, so 3.46 shows as "3.5". Missing statistics make the chain
        /// null.
        /// </summary>
        void UpdateVotesAmount()
        {
            var idea = ChallengeItem as IdeaExtendedDetails;
            if(idea.VoteInfo != null)
            {
                if(idea.VoteInfo.VotingCompleted || _challengeDetailsViewModel.ChallengeHeader.Stage == ChallengePhases.Experiment)
                {
                    var averageVote = idea.VotingData?.VotingStatistics?.AverageVotesValue == 0 ?
                        "0" : idea.VotingData?.VotingStatistics?.AverageVotesValue.ToString("0.0");

                    Avarage = averageVote;
                    // For example, 7 votes among 20 users gives "7 out of 20 Voted".
                    VoteResultsWithTotal = string.Format("{0} out of {1} Voted", idea.VotingData?.VotingStatistics?.IdeaVotesCount, idea.VotersCount?.AllUsersCount);
                }

            }
        }

        /// <summary>
        /// The handler is removed only when the view is finishing; a non-finishing destroy keeps
        /// the subscription.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            if(viewFinishing && _coverImageFileService != null)
            {
                _coverImageFileService.ProgressChangedEventHandler -= SetProgress;
            }

            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// Turns the percentage into a 0–1 fraction, so 45 becomes 0.45. The downloading flag turns
        /// on as soon as progress is above zero.
        /// </summary>
        void SetProgress(object sender, ProgressChangedEventArgs e)
        {
            DownloadingProgress = e.ProgressValue / 100f;
            IsDownloadingImage = DownloadingProgress > 0;
        }

        /// <summary>
        /// Four statuses take their display names from the naming service; any other status falls
        /// back to the enum name of the idea's own status.
        /// </summary>
        string IdeaStatusToString(ChallengeIdeaStatus status)
        {
            switch(status)
            {
                case ChallengeIdeaStatus.Deliver:
                    return _namingService.DeliverStageName;
                case ChallengeIdeaStatus.Experiment:
                    return _namingService.ExperimentPhaseName;
                case ChallengeIdeaStatus.Iterate:
                    return _namingService.IterateStageName;
                case ChallengeIdeaStatus.Vote:
                    return _namingService.VotePhaseName;
                default:
                    return (ChallengeItem as IdeaExtendedDetails).Status.ToString();
            }
        }

        /// <summary>
        /// Closes this screen through the navigation service.
        /// </summary>
        public ICommand BackCommand => new MvxCommand(async () =>
        {
            await _navigationService.Close(this);
        });

        /// <summary>
        /// The creator gets Edit and Delete, with Delete as the destructive second option; other
        /// users get only Delete, at index 0.
        /// </summary>
        public ICommand OpenEditDialog => new MvxCommand(() =>
        {
            var options = new Dictionary<string, Action>();
            if(ChallengeItem.CreatorDetails.Id.ToString().Equals(_userContext.UID))
            {
                options.Add("Edit", EditChallengeItem);
                options.Add("Delete", DeleteChallengeItem);
                _userDialogs.ActionSheet(options, destructiveIndex: 1);
            }
            else
            {
                options.Add("Delete", DeleteChallengeItem);
                _userDialogs.ActionSheet(options, destructiveIndex: 0);
            }
        });

        /// <summary>
        /// Branches on the parent's current tab phase, not on this screen's. The parent's item list
        /// is passed so the edit screen can update it.
        /// </summary>
        public async void EditChallengeItem()
        {
            if(_challengeDetailsViewModel.CurrentTabPhase == ChallengePhases.Learn)
            {
                var tupleData = new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, SuggestionDetails, ChallengePhases, AttachmentCellViewModel>
                (
                    ChallengeItem.ChallengeId,
                    _challengeDetailsViewModel.ChallengeItemDetails,
                    _challengeDetailsViewModel,
                    (SuggestionDetails)ChallengeItem,
                    _challengeDetailsViewModel.CurrentTabPhase,
                    null
                );

                await _navigationService.Navigate<AddSuggestionViewModel, Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, SuggestionDetails, ChallengePhases, AttachmentCellViewModel>>(tupleData);
            }
            else
            {
                // Missing idea templates are fetched and stored on the item before navigating, so
                // the edit screen has them and later edits skip the fetch.
                if((ChallengeItem as IdeaExtendedDetails).ChallengeIdeaTemplates == null)
                {
                    if(challengeService == null)
                    {
                        challengeService = Mvx.IoCProvider.Resolve<IChallengeService>();
                    }

                    var ideaTemplate = await challengeService.GetIdeaTemplates((ChallengeItem as IdeaExtendedDetails).ChallengeId);
                    (ChallengeItem as IdeaExtendedDetails).ChallengeIdeaTemplates = ideaTemplate;
                }

                var tupleData = new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, IdeaExtendedDetails, ChallengePhases, AttachmentCellViewModel>
                (
                    ChallengeItem.ChallengeId,
                    _challengeDetailsViewModel.ChallengeItemDetails,
                    _challengeDetailsViewModel,
                    (IdeaExtendedDetails)ChallengeItem,
                    _challengeDetailsViewModel.CurrentTabPhase,
                    null
                );

                await _navigationService.Navigate<AddIdeaViewModel, Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, IdeaExtendedDetails, ChallengePhases, AttachmentCellViewModel>>(tupleData);
            }
        }

        /// <summary>
        /// An idea with linked ideas cannot be deleted and gets an alert instead. Otherwise, after
        /// confirmation, the parent removes the item and its cell, and this screen closes.
        /// </summary>
        public async void DeleteChallengeItem()
        {
            if(ChallengeItem is IdeaExtendedDetails)
            {
                if((ChallengeItem as IdeaExtendedDetails)?.LinkedIdeaIds != null && (ChallengeItem as IdeaExtendedDetails).LinkedIdeaIds.Any())
                {
                    _userDialogs.ShowAlert("Deletion error", "You cannot delete this idea because it has other ideas linked to it.");
                    return;
                }    
            }
            var itemType = ChallengeItem is IdeaExtendedDetails ? "Delete Idea" : "Delete Post";
            if(await _userDialogs.ConfirmAsync("This post will be no longer available.", itemType, "Delete", "Cancel"))
            {
                _challengeDetailsViewModel.DeleteChallengeItem(ChallengeItem, _challengeItemCellViewModel);
                await _navigationService.Close(this);
            }
        }

        /// <summary>
        /// Returns true to hide the edit button. For example, a New idea in Ideate, viewed by its
        /// creator in an open challenge with contributor access, returns false and the button
        /// shows.
        /// </summary>
        bool SetEditButton()
        {
            IdeaExtendedDetails idea = ChallengeItem as IdeaExtendedDetails;
            SuggestionDetails suugestion = ChallengeItem as SuggestionDetails;
            var isIdea = idea != null;

            if(_challengeDetailsViewModel.CurrentTabPhase != ChallengePhases.Ideate
                && _challengeDetailsViewModel.CurrentTabPhase != ChallengePhases.Learn
                && ChallengeItem is SuggestionDetails && idea?.Status == IdeaStatuses.New)
            {
                return true;
            }

            if(isIdea)
            {
                // Ideas in Vote or Experiment status, and linked ideas, cannot be edited.
                if(idea.Status != IdeaStatuses.None)
                {
                    if(idea.Status == IdeaStatuses.Vote || idea.Status == IdeaStatuses.Experiment || idea.IsLinkedIdea)
                    {
                        return true;
                    }
                }

                // Also hidden for a contributor who is not the creator, in a closed challenge, for
                // read-only access, or once the idea has left the Ideate phase.
                if((idea.AccessLevel == ChallengeAccessLevel.Contributor && !idea.CreatorDetails.Id.ToString() .Equals(_userContext.UID))
                    || (_challengeDetailsViewModel.ChallengeHeader != null && _challengeDetailsViewModel.ChallengeHeader.IsClosed == true)
                    || (idea.AccessLevel == ChallengeAccessLevel.ReadOnly || idea.IdeaPhase != ChallengePhases.Ideate))
                {
                    return true;
                }
            }
            else
            {
                // Suggestions follow the same creator, closed-challenge and read-only rules; a
                // missing header counts as not closed.
                if((suugestion.AccessLevel == ChallengeAccessLevel.Contributor && !suugestion.CreatorDetails.Id.ToString().Equals(_userContext.UID))
                    || _challengeDetailsViewModel.ChallengeHeader?.IsClosed == true || suugestion.AccessLevel == ChallengeAccessLevel.ReadOnly)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
