/*
 * A feed-cell view model for one activity entry. The constructor deserializes the entry's
 * AdditionalData JSON into one of two shapes, chosen by notification type. Bindable getters then
 * derive an icon, which also sets NewsCategory, plus a sentence with the entity name's character
 * offset and the author details. Initialize resolves the assignee name that three assignment
 * messages embed. ProcessEntityNavigation turns a tapped id into a project id, loads that
 * project's header into a fresh ChallengeDetailsViewModel, and routes to a challenge, idea,
 * suggestion, chat or comments screen. The helpers share challengeHeader, projectId, itemPhase and
 * _isNeedForNextStage, and the last two are set only when NotificationTypeInfoData is read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.LikesDislikes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.NavigationParameters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.News;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Votes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Comments;
using static SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.DeepLinkingService;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.News
{
    /// <summary>
    /// Created directly through its constructor with the feed entry, the current user id and
    /// services; Prepare can later replace NewsDetails. Most getters dereference
    /// NewsDetails.CreatorDetails with no null check, so an entry and its creator must be present
    /// before any binding reads them.
    /// </summary>
    public class ActivityItemCellViewModel : MvxViewModel<NewsDetails>
    {
        private readonly IMvxNavigationService _navigationService;
        /// <summary>
        /// Refilled by LoadLinkedIdeas each time an idea is opened, and handed by reference to the
        /// item detail screen, so that screen sees the same list instance this cell keeps.
        /// </summary>
        public List<ChallengeItemCellViewModel> LinkedIdeas = new List<ChallengeItemCellViewModel>();
        private readonly INamingService _namingService;
        private bool _isBusy;
        /// <summary>
        /// Resolved as a field initializer, which runs before the constructor body, so IUserContext
        /// must already be registered in the container when any cell is created.
        /// </summary>
        private readonly IUserContext _userContext = Mvx.IoCProvider.Resolve<IUserContext>();
        /// <summary>
        /// Holds "you" or the assignee's full name after Initialize finishes for the three
        /// assignment types. Until then it is an empty string, and the assignment message built
        /// from it has no name in that slot.
        /// </summary>
        private string youOrOtherPerson = "";
        /// <summary>
        /// Compared only by Author; IsCurrentUser and UserId use _userContext.UID instead, so the
        /// two can disagree if the caller passes a different id.
        /// </summary>
        private string _currentUserId;

        private readonly IDialogService _dialogService;
        private IChallengeIdeaService _challengeIdeaService;
        private IChallengeService _challengeService;
        /// <summary>
        /// Replaced with a fresh instance by CreateViewModel on every ProcessEntityNavigation call;
        /// the navigation helpers write the loaded header into it and pass it to the item,
        /// linked-idea and comment screens.
        /// </summary>
        private ChallengeDetailsViewModel _challengeDetailsViewModel;
        private readonly IVotingService _votingService;
        /// <summary>
        /// Loaded for projectId at the start of each navigation; a null value is read by
        /// NavigateToChallenge and NavigateToIdea as content that no longer exists. Several
        /// branches overwrite it with another project's header before navigating.
        /// </summary>
        private ChallengeHeaderDetailsModel challengeHeader;
        private ChallengeVoteInfo challengeVoteInfo;
        private List<IdeaTemplateBasicModel> _ideaTemplates;
        private IMvxMessenger _messenger;
        /// <summary>
        /// Starts as Guid.Empty and is set only in ProcessEntityNavigation; when the entry carries
        /// no usable project id it keeps whatever an earlier tap left there.
        /// </summary>
        private Guid projectId;
        /// <summary>
        /// Written by ProcessNotificationType for idea-added, idea-moved, idea-summary and
        /// internal-workshop entries, and read by NavigateToChallenge to choose the phase the
        /// challenge screen opens the idea in.
        /// </summary>
        private ChallengePhases itemPhase;
        /// <summary>
        /// Set to true only for ChallengeIdeaMovedForNews and InternalWorkshopRequest while the
        /// message is built, and never set back to false. It makes NavigateToChallenge pass
        /// itemPhase along.
        /// </summary>
        private bool _isNeedForNextStage = false;
        /// <summary>
        /// Guards the chat navigation: non-zero while a chat screen push is being awaited, so a
        /// second tap in that window returns early instead of opening a second chat.
        /// </summary>
        private int chatEntryCounter = 0;
        private NewsCategory _newsCategory;
        private NewsAdditionalData _additionalData;
        private NewsChallengeDateUpdated _newsChallengeDateUpdatedInfo;
        private string _iconImage;
        private string _avatarUrl;
        private NewsDetails _newsDetails;
        private string _fullMessage;
        /// <summary>
        /// A new no-op command is created on each read, giving a binding a command target that does
        /// nothing.
        /// </summary>
        public ICommand EmptyCommand => new MvxCommand(() => { });
        public NewsCategory NewsCategory
        {
            get => _newsCategory;
            set => SetProperty(ref _newsCategory, value);
        }

        public NewsAdditionalData AdditionalData
        {
            get => _additionalData;
            set => SetProperty(ref _additionalData, value);
        }

        public NewsChallengeDateUpdated NewsChallengeDateUpdatedInfo
        {
            get => _newsChallengeDateUpdatedInfo;
            set => SetProperty(ref _newsChallengeDateUpdatedInfo, value);
        }
        public string IconOvalImage
        {
            get => "news_ellipse.svg";
        }
        /// <summary>
        /// The getter ignores the backing field and recomputes from the notification type on every
        /// read. Because GetIconImage also assigns NewsCategory, the category is meaningful only
        /// after this property has been read at least once.
        /// </summary>
        public string IconImage { get => GetIconImage(); set=> SetProperty(ref _iconImage, value); }
        /// <summary>
        /// Compares the creator Guid in its default lowercase, hyphenated text form with the
        /// context UID string, so UID must use that same format to match.
        /// </summary>
        public bool IsCurrentUser => NewsDetails.CreatorDetails.Id.ToString() == _userContext.UID;

        public string UserId => _userContext.UID;

        /// <summary>
        /// Yields the URL stored by the constructor or setter, with one exception handled below.
        /// </summary>
        public string AvatarUrl {
            get
            {
                // For the creator id hard-coded here, and only on ChallengeIdeaAddedForNews
                // entries, null is returned so the view gets no URL. Any other creator, or that
                // creator on any other type, yields the stored URL.
                if(NewsDetails.CreatorDetails.Id == new Guid("53746c96-4a5d-4103-9b6f-1e87edb18ed4") && NotificationType == NotificationType.ChallengeIdeaAddedForNews)
                {
                    return null;
                }
                return _avatarUrl;
            }
            set=> SetProperty(ref _avatarUrl, value);
        }

        public NewsDetails NewsDetails
        {
            get => _newsDetails;
            private set => SetProperty(ref _newsDetails, value);
        }

        public string FullMessage
        {
            get => _fullMessage;
            private set => SetProperty(ref _fullMessage, value);
        }

        /// <summary>
        /// Returns the instance itself so a binding expression can hand the whole cell to a command
        /// or converter as a value.
        /// </summary>
        public ActivityItemCellViewModel Self => this;

        /// <summary>
        /// Uses the id passed to the constructor: "You" when it matches the creator id text,
        /// otherwise the creator's full name, which may be null.
        /// </summary>
        public string Author => NewsDetails.CreatorDetails.Id.ToString() == _currentUserId
            ? "You"
            : NewsDetails.CreatorDetails.FullName;

        public string AuthorFullName => NewsDetails.CreatorDetails.FullName;

        /// <summary>
        /// Keeps only the 24-hour clock time, for example 14:05; the date part of CreatedDate is
        /// not shown.
        /// </summary>
        public string CreatedDate => NewsDetails.CreatedDate.ToString("HH:mm");

        public string UserProfId => NewsDetails.CreatorDetails.Id.ToString();

        public NotificationType NotificationType => NewsDetails.NotificationType;

        /// <summary>
        /// Rebuilt on every read rather than cached. Each read also reassigns itemPhase and may set
        /// _isNeedForNextStage, so navigation depends on this property having been evaluated first.
        /// </summary>
        public ActivityNotificationTypeData NotificationTypeInfoData => ProcessNotificationType(NewsDetails.NotificationType);

        public NewsEntityTypes NewsEntityType => NewsDetails.EntityType;

        public UserProfileDetailsModel CreatorDetails => NewsDetails.CreatorDetails;

        /// <summary>
        /// Turns an empty URL into null, unlike AvatarUrl, which keeps an empty string as it is.
        /// </summary>
        public string ProfileImageUrl => string.IsNullOrEmpty(NewsDetails.CreatorDetails.ProfileImageUrl) ? null : NewsDetails.CreatorDetails.ProfileImageUrl;

        /// <summary>
        /// Deserializes AdditionalData into one of two shapes, so after construction at most one of
        /// AdditionalData and NewsChallengeDateUpdatedInfo is non-null. The remaining services come
        /// from the IoC container rather than from parameters.
        /// </summary>
        public ActivityItemCellViewModel(NewsDetails newsDetails, string currentUserId, IMvxNavigationService navigationService, IDialogService dialogService, INamingService namingService)
        {
            _newsDetails = newsDetails;
            // ChallengeDateUpdated entries carry a list of stage dates, a JSON shape different
            // from every other type. ProcessNotificationType reads that list through
            // _newsChallengeDateUpdatedInfo.
            if (newsDetails.NotificationType == NotificationType.ChallengeDateUpdated)
            {
                NewsChallengeDateUpdatedInfo = JsonConvert.DeserializeObject<NewsChallengeDateUpdated>(newsDetails.AdditionalData);
                AdditionalData = null;
            }
            else
            {
                AdditionalData = JsonConvert.DeserializeObject<NewsAdditionalData>(newsDetails.AdditionalData);
                NewsChallengeDateUpdatedInfo = null;
            }
            
            // Copies the raw creator URL, empty or not; the AvatarUrl getter applies its single
            // override on top of it.
            AvatarUrl = newsDetails.CreatorDetails.ProfileImageUrl;
            _currentUserId = currentUserId;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _namingService = namingService;
            _challengeIdeaService = Mvx.IoCProvider.Resolve<IChallengeIdeaService>();
            _votingService = Mvx.IoCProvider.Resolve<IVotingService>();
            _challengeService = Mvx.IoCProvider.Resolve<IChallengeService>();
        }
        /// <summary>
        /// Replaces only the entry. AdditionalData and NewsChallengeDateUpdatedInfo stay as
        /// deserialized from the constructor's entry.
        /// </summary>
        public override void Prepare(NewsDetails parameter)
        {
            NewsDetails = parameter;
        }
        /// <summary>
        /// Fills youOrOtherPerson for the three assignment types. The assignee id sits in
        /// AdditionalData.AdditionalData: "you" when it equals the current UID, otherwise the full
        /// name looked up through IUserProfileService. Any other type leaves the field empty.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            if (NotificationType == NotificationType.IterateProjectAssignedForResponsibles || NotificationType == NotificationType.DeliverProjectAssignedForNews
                || NotificationType == NotificationType.ChallengeResponsiblePeopleAssignedForNews)
            {
                if (UserId == AdditionalData?.AdditionalData)
                {
                    youOrOtherPerson = "you";
                }
                else
                {
                    var person = await Mvx.IoCProvider.Resolve<IUserProfileService>().GetUserInfoAsync(AdditionalData.AdditionalData);
                    youOrOtherPerson = person.FullName;
                }
            }
        }
        /// <summary>
        /// Maps each notification type to an icon file name and, as a side effect, to a
        /// NewsCategory. For example, ChallengeDeleted gives Negative and "news_deleted.svg", while
        /// an unlisted type falls to default with UrgentCall and an empty file name.
        /// </summary>
        private string GetIconImage()
        {
            switch (NewsDetails.NotificationType)
            {
                case NotificationType.ChallengeCreated:
                case NotificationType.ChallengeCreatedForVp:
                case NotificationType.CalendarEventCreated:
                case NotificationType.InternalWorkshopRequest:
                case NotificationType.IterateProjectCreated:
                case NotificationType.IterateProjectCreatedForVP:
                case NotificationType.IterateCreatedFromIdeaForNews:
                case NotificationType.AssumptionCreated:
                case NotificationType.ExperimentCreated:
                case NotificationType.DeliverProjectCreated:
                case NotificationType.DeliverProjectCreatedForVp:
                case NotificationType.DeliverCreatedFromIdeaForNews:
                case NotificationType.DeliverKeyResultCreated:
                case NotificationType.DeliverCreatedFromIterate:
                case NotificationType.WeeklyReportCreated:
                    // Creation events share the Positive category with the achieved, added,
                    // enabled, joined, reopened and resumed groups below.
                    NewsCategory = NewsCategory.Positive;
                    return "news_created.svg";

                // Key-result targets reached get their own icon but stay in the Positive category.
                case NotificationType.DeliverKeyResultTargetValueAchieved:
                case NotificationType.DeliverKeyResultSuccessValueAchieved:
                    NewsCategory = NewsCategory.Positive;
                    return "news_achieved.svg";

                case NotificationType.ChallengeSuggestionAdded:
                case NotificationType.ChallengeIdeaAdded:
                case NotificationType.ChallengeIdeaAddedForNews:
                case NotificationType.ChallengeIdeaFeedbackAdded:
                case NotificationType.VotingRoundAdded:
                case NotificationType.IdeaTemplateEnabledForNews:
                case NotificationType.IdeaSummaryAdded:
                case NotificationType.ExperimentArtifactAdded:
                case NotificationType.WorkshopArtifactAdded:
                case NotificationType.NotificationThatUserWasAddedToATeam:
                case NotificationType.InsightCreated:
                    NewsCategory = NewsCategory.Positive;
                    return "news_added.svg";

                // IdeaTemplateEnabled shares the enabled icon with ExternalSignUpEnabled; the
                // "ForNews" enabled variant is grouped under "added" above.
                case NotificationType.IdeaTemplateEnabled:
                case NotificationType.ExternalSignUpEnabled:
                    NewsCategory = NewsCategory.Positive;

                    return "news_enabled.svg";

                case NotificationType.JoinChallenge:
                case NotificationType.JoinChallengeForVP:
                case NotificationType.JoinOpenChallenge:
                case NotificationType.JoinIterate:
                    NewsCategory = NewsCategory.Positive;

                    return "news_joined.svg";

                case NotificationType.IterateProjectStageReopened:
                case NotificationType.IterateProjectReopened:
                case NotificationType.AssumptionReopened:
                case NotificationType.ExperimentReopened:
                case NotificationType.DeliverProjectReopened:
                case NotificationType.DeliverProjectSubstageReopened:
                case NotificationType.DeliverProjectLastSubstageReopened:
                    NewsCategory = NewsCategory.Positive;
                    return "news_reopened.svg";

                case NotificationType.ChallengeResume:
                case NotificationType.IterateProjectResumed:
                case NotificationType.DeliverProjectResumed:
                    NewsCategory = NewsCategory.Positive;
                    return "news_resumed.svg";

                // Deletions are one of only two Negative groups; the other is leaving a project.
                case NotificationType.ChallengeDeleted:
                case NotificationType.ChallengeSuggestionDeleted:
                case NotificationType.ChallengeIdeaDeletedForNews:
                case NotificationType.VotingRoundDeleted:
                case NotificationType.IterateProjectDeleted:
                case NotificationType.AssumptionDeleted:
                case NotificationType.ExperimentDeleted:
                case NotificationType.DeliverProjectDeleted:
                case NotificationType.DeliverKeyResultDeleted:
                    NewsCategory = NewsCategory.Negative;
                    return "news_deleted.svg";

                case NotificationType.LeftChallenge:
                case NotificationType.LeftOpenChallenge:
                    NewsCategory = NewsCategory.Negative;
                    return "news_left.svg";

                // Disabled templates and sign-ups are Neutral, the same category as on-hold
                // projects further down.
                case NotificationType.IdeaTemplateDisabled:
                case NotificationType.ExternalSignUpDisabledForNews:
                    NewsCategory = NewsCategory.Neutral;
                    return "news_disabled.svg";

                // Assignment events, including the three types whose wording Initialize prepares,
                // are StandardCall like the comment, close, edit, link, move, request, reset,
                // share and unlink groups.
                case NotificationType.ChallengeResponsiblePeopleAssigned:
                case NotificationType.ChallengeResponsiblePeopleAssignedForNews:
                case NotificationType.IterateProjectAssigned:
                case NotificationType.AssumptionResponsiblePeopleAssigned:
                case NotificationType.ExperimentResponsibleAssigned:
                case NotificationType.IterateProjectAssignedForResponsibles:
                case NotificationType.DeliverProjectAssigned:
                case NotificationType.DeliverProjectAssignedForNews:
                case NotificationType.DeliverKeyResultAssigned:
                case NotificationType.DeliverKeyResultAssignedForNews:
                case NotificationType.SaaSWorkshopAssigned:
                    NewsCategory = NewsCategory.StandardCall;
                    return "news_assigned.svg";

                case NotificationType.IdeaCommentAdded:
                case NotificationType.IdeaCommentAddedForNews:
                case NotificationType.IdeaSubCommentAddedForNews:
                case NotificationType.ExperimentArtifactCommentAdded:
                case NotificationType.ExperimentArtifactCommentReplyAdded:

                    NewsCategory = NewsCategory.StandardCall;
                    return "news_commented.svg";

                case NotificationType.ChallengeClosed:
                case NotificationType.IterateProjectClosed:
                case NotificationType.IterateProjectStageClosed:
                case NotificationType.AssumptionClosed:
                case NotificationType.AllAssumptionClosedForSubstage:
                case NotificationType.ExperimentClosed:
                case NotificationType.AllExperimentClosedForAssumption:
                case NotificationType.DeliverProjectClosed:
                case NotificationType.DeliverProjectSubstageClosed:
                case NotificationType.DeliverProjectLastSubstageClosed:
                case NotificationType.DeliverKeyResultClosed:
                case NotificationType.WorkshopClosed:
                    NewsCategory = NewsCategory.StandardCall;
                    return "news_closed.svg";

                // ChallengeDateUpdated lands in the edited group, the same type the constructor
                // deserializes with the date-specific JSON shape.
                case NotificationType.ChallengeDateUpdated:
                case NotificationType.ChallengeUpdateOutcomes:
                case NotificationType.IdeaTemplateEdited:
                case NotificationType.IdeaTemplateEditedForNews:
                    NewsCategory = NewsCategory.StandardCall;
                    return "news_edited.svg";

                case NotificationType.LinkChallengeIdeas:
                case NotificationType.LinkChallengeIdeasForNews:
                case NotificationType.WorkplaceLinkedToGroup:
                    NewsCategory = NewsCategory.StandardCall;
                    return "news_linked.svg";

                case NotificationType.ChallengeMoved:
                case NotificationType.MoveChallengeToThePreviousStage:
                case NotificationType.MoveIdeasToVoteStage:
                case NotificationType.ChallengeIdeaMovedToNewChallenge:
                case NotificationType.ChallengeIdeaMovedToNewChallengeForNews:
                case NotificationType.ChallengeIdeaMovedToNewChallengeForResponsible:
                case NotificationType.ChallengeIdeaMovedForNews:
                case NotificationType.ChallengeAllIdeasMovedForNews:
                case NotificationType.ChallengeVotePhaseStartWithUserIdea:
                case NotificationType.ChallengeExperimentPhaseStartWithUserIdea:
                case NotificationType.AssumptionMovedToAnotherSubstage:
                    NewsCategory = NewsCategory.StandardCall;
                    return "news_moved.svg";

                case NotificationType.XDWorkshopRequest:
                case NotificationType.SaaSCloseRequestForXDWorkshop:
                case NotificationType.MobileDemoRequested:
                case NotificationType.RequestDemoForRequestor:
                    NewsCategory = NewsCategory.StandardCall;
                    return "news_requested.svg";

                case NotificationType.VotingRoundResetForAll:
                case NotificationType.VotingRoundResetForUser:
                case NotificationType.PasswordReset:
                    NewsCategory = NewsCategory.StandardCall;
                    return "news_reset.svg";

                case NotificationType.ChallengeShared:
                case NotificationType.IterateShareStage:
                    NewsCategory = NewsCategory.StandardCall;
                    return "news_shared.svg";

                case NotificationType.UnlinkChallengeIdea:
                case NotificationType.UnlinkChallengeIdeaForNews:
                case NotificationType.WorkplaceUnlinkedFromGroup:
                    NewsCategory = NewsCategory.StandardCall;
                    return "news_unlinked.svg";

                // Announcements and reminders are the two named groups with UrgentCall, the same
                // category the default case gives unknown types.
                case NotificationType.ProjectAnnouncementAdded:
                case NotificationType.ProjectAnnouncementEdited:
                    NewsCategory = NewsCategory.UrgentCall;
                    return "news_announcement.svg";

                case NotificationType.ChallengePhaseReminder:
                case NotificationType.SendVoteReminder:
                case NotificationType.SendIdeaTemplateReminder:
                case NotificationType.SendIdeaTemplateReminderForUser:
                case NotificationType.IterateProjectStageCloseReminder:
                    NewsCategory = NewsCategory.UrgentCall;
                    return "news_reminder.svg";

                case NotificationType.ChallengePutOnHoldAutomatically:
                case NotificationType.ChallengePutOnHoldManually:
                case NotificationType.IterateProjectPutOnHold:
                case NotificationType.DeliverProjectPutOnHold:
                    NewsCategory = NewsCategory.Neutral;
                    return "news_onhold.svg";
                // Listed on its own, yet it produces the same Neutral category and icon as the
                // disabled group above.
                case NotificationType.IdeaTemplateDisabledForNews:
                    NewsCategory = NewsCategory.Neutral;
                    return "news_disabled.svg";
                // Unlisted types get an empty icon name, so the view receives no file to load for
                // them.
                default:
                    NewsCategory = NewsCategory.UrgentCall;
                    return "";
            }
        }

        /// <summary>
        /// Builds the display sentence for the entry in four steps: resolve the author and an
        /// optional explanation suffix; derive an entity type word and clickability; format any
        /// child-idea titles; then assemble the per-type message. It returns the text with the
        /// entity name's character offset and flags, and sets itemPhase and _isNeedForNextStage for
        /// a few types.
        /// </summary>
        private ActivityNotificationTypeData ProcessNotificationType(NotificationType notificationType)
        {
            var roundText = "";
            var entityTypeName = "";
            var message = "";
            var isClickable = true;
            var isDeleted = false;
            var isUnhandled = false;
            var entityNamePosition = 0;
            // "You" for the signed-in creator; otherwise the full name, or an empty string when
            // the name is null.
            var author = IsCurrentUser ? "You" : AuthorFullName ?? "";
            // Either empty or a quoted suffix: an Explanation of "budget cut" yields ` with
            // explanation "budget cut"`, appended to close, move, hold, resume, delete, leave,
            // link and reminder messages.
            var explanation = string.IsNullOrEmpty(AdditionalData?.Explanation) ? "" : " with explanation \"" + AdditionalData?.Explanation + "\"";

            // The word chosen here feeds the created, on-hold, resumed, shared and deleted
            // sentences. Only Deliver, Experiment and Iterate entries become non-clickable; Idea
            // and Suggestion keep the initial true.
            switch (NewsDetails?.EntityType)
            {
                case NewsEntityTypes.Challenge:
                    entityTypeName = "Ideate";
                    isClickable = true;
                    break;
                case NewsEntityTypes.DeliverProject:
                    entityTypeName = "Deliver";
                    isClickable = false;
                    break;
                case NewsEntityTypes.Experiment:
                    entityTypeName = "Experiment";
                    isClickable = false;
                    break;
                case NewsEntityTypes.IterateProject:
                    entityTypeName = "Iterate";
                    isClickable = false;
                    break;
                case NewsEntityTypes.Idea:
                    entityTypeName = "idea";
                    break;
                case NewsEntityTypes.Suggestion:
                    entityTypeName = "post";
                    break;
                default:
                    entityTypeName = "";
                    break;
            }

            // Joins child idea titles into a phrase for link and unlink messages. Titles A and B
            // become "ideas A, B ", and a single title C becomes "idea C "; the trailing space is
            // kept in both cases.
            var linkedIdeasText = "";
            var childIdeas = AdditionalData?.ChildIdeasInfo;
            if (childIdeas != null && childIdeas.Count > 0)
            {
                if (childIdeas.Count > 1)
                {
                    for (var index = 0; index < childIdeas.Count; index++)
                    {
                        linkedIdeasText += index == childIdeas.Count - 1
                            ? childIdeas[index].Title + " "
                            : childIdeas[index].Title + ", ";
                    }
                }
                else
                {
                    linkedIdeasText = childIdeas[0].Title + " ";
                }
                linkedIdeasText = (childIdeas.Count > 1 ? "ideas " : "idea ") + linkedIdeasText;
            }

            switch (notificationType)
            {
                // Suggestions read as "information" in the text although entityTypeName holds
                // "post" for them.
                case NotificationType.ChallengeSuggestionAdded:
                    message = author + " added new information " + AdditionalData?.EntityName + " to project " + AdditionalData?.ChallengeName;
                    // Records where the entity name starts so the view can locate it. With author
                    // "Ann" and entity "Pump" the prefix "Ann added new information " is 26
                    // characters, giving 26. EntityName must be non-null here, since
                    // string.IndexOf throws on a null argument.
                    entityNamePosition = message.IndexOf(AdditionalData?.EntityName);
                    break;
                case NotificationType.ChallengeIdeaAdded:
                case NotificationType.ChallengeIdeaAddedForNews:
                    message = author + " added new idea " + AdditionalData?.EntityName + " to project " + AdditionalData?.ChallengeName;
                    entityNamePosition = message.IndexOf(AdditionalData?.EntityName);
                    // Makes a later challenge navigation open the new idea in the Ideate phase,
                    // although only the flagged types pass it on.
                    itemPhase = ChallengePhases.Ideate;
                    break;
                case NotificationType.JoinChallenge:
                case NotificationType.JoinChallengeForVP:
                case NotificationType.JoinIterate:
                    message = author + " joined project " + AdditionalData?.EntityName;
                    break;
                case NotificationType.InsightCreated:
                    message = author + " added new insight \"" + AdditionalData?.EntityName + "\" to All insights";
                    break;
                case NotificationType.IterateCreatedFromIdeaForNews:
                    // The project name precedes the idea name in this sentence, so LastIndexOf
                    // below finds the occurrence nearest the end, which is the idea slot.
                    message = author + " created Iterate project " + AdditionalData?.ProjectName + " from " + AdditionalData?.EntityName + " idea";
                    entityNamePosition = message.LastIndexOf(AdditionalData?.EntityName);
                    break;
                case NotificationType.DeliverCreatedFromIdeaForNews:
                    message = author + " created Deliver project " + AdditionalData?.ProjectName + " from " + AdditionalData?.EntityName + " idea";
                    entityNamePosition = message.LastIndexOf(AdditionalData?.EntityName);
                    break;
                case NotificationType.ChallengeCreated:
                case NotificationType.ChallengeCreatedForVp:
                case NotificationType.IterateProjectCreated:
                case NotificationType.IterateProjectCreatedForVP:
                case NotificationType.ExperimentCreated:
                case NotificationType.DeliverProjectCreated:
                case NotificationType.DeliverProjectCreatedForVp:
                    // The non-breaking space keeps "new" and the type word together when the label
                    // wraps, for example "You created new Ideate project Alpha".
                    message = author + " created new\u00A0" + entityTypeName + " project " + AdditionalData?.EntityName;
                    break;
                case NotificationType.ChallengeClosed:
                    message = author + " closed Ideate project " + AdditionalData?.EntityName + explanation;
                    break;
                case NotificationType.DeliverProjectClosed:
                    message = author + " closed Deliver project " + AdditionalData?.EntityName + explanation;
                    break;
                case NotificationType.ExperimentClosed:
                    message = author + " closed Experiment project " + AdditionalData?.EntityName + explanation;
                    break;
                case NotificationType.IterateProjectClosed:
                    message = author + " closed Iterate project " + AdditionalData?.EntityName;
                    break;
                case NotificationType.ChallengeIdeaMovedForNews:
                    // The lifted comparison is false when either stage is missing, so " back"
                    // appears only when both phases exist and the next is numerically lower. A
                    // NextSubStage index of 2 gives ". Round 2", while an index of 0 or none gives
                    // nothing.
                    var movedBack = AdditionalData.NextSubStage?.Phase < AdditionalData.PrevSubStage?.Phase ? " back" : "";
                    roundText = AdditionalData.NextSubStage?.Index > 0 ? string.Format(". Round {0}", AdditionalData.NextSubStage?.Index) : "";
                    // Phases print as enum names, giving for example "Ann moved idea Pump to Vote.
                    // Round 2 stage in project Alpha".
                    message = string.Format("{0} moved idea {1}{2} to {3}{4} stage in project {5}",
                        author,
                        AdditionalData.IdeaTitle,
                        movedBack,
                        (ChallengePhases)AdditionalData.NextSubStage?.Phase,
                        roundText,
                        AdditionalData.ChallengeName);
                    // The target stage's phase is kept with the flag so that tapping the project
                    // later opens the idea in that stage.
                    itemPhase = (ChallengePhases)AdditionalData.NextSubStage?.Phase;
                    _isNeedForNextStage = true;
                    break;
                case NotificationType.ChallengeMoved:
                    // Without a SubStage, roundText stays empty and the nullable phase formats as
                    // an empty string, so the sentence reads "to  stage".
                    if (AdditionalData.SubStage != null)
                    {
                        roundText = AdditionalData.SubStage?.Index > 0 ? string.Format(". Round {0}", AdditionalData.SubStage?.Index) : "";
                    }
                    message = string.Format("{0} moved project {1} to {2}{3} stage{4}",
                        author,
                        AdditionalData.EntityName,
                        (ChallengePhases?)AdditionalData.SubStage?.Phase,
                        roundText,
                        explanation);
                    break;
                case NotificationType.ChallengeVotePhaseStartWithUserIdea:
                    // Same round wording as the idea-move case, but built from SubStage and naming
                    // the recipient's own idea after the stage.
                    roundText = AdditionalData.SubStage?.Index > 0 ? string.Format(". Round {0}", AdditionalData.SubStage?.Index) : "";
                    message = string.Format("{0} moved project {1} to {2}{3} stage with your idea {4}{5}",
                        author,
                        AdditionalData.ChallengeName,
                        (ChallengePhases)AdditionalData.SubStage?.Phase,
                        roundText,
                        AdditionalData.EntityName,
                        explanation);
                    break;
                case NotificationType.SendVoteReminder:
                    message = author + " reminds you to vote in project " + AdditionalData.EntityName + explanation;
                    break;
                case NotificationType.MoveChallengeToThePreviousStage:
                    roundText = AdditionalData.SubStage?.Index > 0 ? string.Format(". Round {0}", AdditionalData.SubStage?.Index) : "";
                    message = string.Format("{0}  moved back project {1} to {2}{3} stage{4}",
                        author,
                        AdditionalData.ChallengeName,
                        (ChallengePhases)AdditionalData.SubStage?.Phase,
                        roundText,
                        explanation);
                    break;
                case NotificationType.ProjectAnnouncementAdded:
                    // Type is cast to PlatformStage so the enum name, not the number, appears in
                    // the sentence.
                    message = string.Format("{0} added announcement \"{1}\" to {2} project {3}",
                        author, AdditionalData.Announcement, (PlatformStage)AdditionalData.Type, AdditionalData.EntityName);
                    break;
                case NotificationType.ProjectAnnouncementEdited:
                    message = string.Format("{0} edited announcement \"{1}\" in {2} project {3}",
                        author, AdditionalData.Announcement, (PlatformStage)AdditionalData.Type, AdditionalData.EntityName);
                    break;
                case NotificationType.ChallengePutOnHoldAutomatically:
                case NotificationType.ChallengePutOnHoldManually:
                case NotificationType.IterateProjectPutOnHold:
                case NotificationType.DeliverProjectPutOnHold:
                    // entityTypeName comes from the entity-type switch, so a challenge entry reads
                    // "put on hold Ideate project".
                    message = author + " put on hold " + entityTypeName + " project " + AdditionalData.EntityName + explanation;
                    break;
                case NotificationType.ChallengeResume:
                case NotificationType.IterateProjectResumed:
                case NotificationType.DeliverProjectResumed:
                    message = author + " resumed " + entityTypeName + " project " + AdditionalData.EntityName + explanation;
                    break;
                case NotificationType.ChallengeShared:
                case NotificationType.IterateShareStage:
                    message = author + " shared " + entityTypeName + " project " + AdditionalData.EntityName + " with you";
                    break;
                case NotificationType.ChallengeUpdateOutcomes:
                    message = author + " edited project outcomes for Ideate project " + AdditionalData.EntityName;
                    break;
                case NotificationType.ChallengeDeleted:
                    message = author + " deleted Ideate project " + AdditionalData.EntityName + explanation;
                    // IsDeleted in the result marks entries whose target was removed; the
                    // challenge, idea and suggestion deletion types set it, and so does
                    // DeliverCreatedFromIterate.
                    isDeleted = true;
                    break;
                case NotificationType.ChallengeSuggestionDeleted:
                case NotificationType.ChallengeIdeaDeletedForNews:
                    isDeleted = true;
                    // entityTypeName supplies "idea" or "post" here, matching whether an idea or a
                    // suggestion was removed.
                    message = author + " deleted " + entityTypeName + " " + AdditionalData.EntityName + " from " + AdditionalData.ChallengeName + " project";
                    entityNamePosition = message.IndexOf(AdditionalData?.EntityName);
                    break;
                case NotificationType.IdeaCommentAddedForNews:
                    // The lazy pattern strips every HTML tag: "<p>Nice <b>work</b></p>" becomes
                    // "Nice work". Comment must be non-null, since Regex.Replace throws on a null
                    // input.
                    message = author + " commented \"" + Regex.Replace(AdditionalData.Comment, "<.*?>", string.Empty)
                        + "\" on idea " + AdditionalData.IdeaName + " in project " + AdditionalData.ChallengeName;
                    break;
                case NotificationType.IdeaSubCommentAddedForNews:
                    // Both the reply and its parent comment are stripped of tags the same way.
                    message = author + " replied \"" + Regex.Replace(AdditionalData.Comment, "<.*?>", string.Empty)
                        + "\" to comment \"" + Regex.Replace(AdditionalData.ParentComment, "<.*?>", string.Empty)
                        + "\" on idea " + AdditionalData.IdeaName + " in project " + AdditionalData.ChallengeName;
                    break;
                case NotificationType.JoinOpenChallenge:
                    message = author + " joined project " + AdditionalData.EntityName;
                    break;
                case NotificationType.ChallengeAllIdeasMovedForNews:
                    // Like the single-idea move but without a back marker or idea title; the round
                    // suffix again comes from NextSubStage.Index.
                    roundText = AdditionalData.NextSubStage?.Index > 0 ? string.Format(". Round {0}", AdditionalData.NextSubStage?.Index) : "";
                    message = string.Format("{0} moved all ideas to {1}{2} stage in project {3}",
                        author,
                        (ChallengePhases)AdditionalData.NextSubStage?.Phase,
                        roundText,
                        AdditionalData.ChallengeName);
                    break;
                case NotificationType.XDWorkshopRequest:
                    message = author + " requested a workshop for idea " + AdditionalData.IdeaTitle + " in project " + AdditionalData.EntityName;
                    break;
                case NotificationType.ChallengeExperimentPhaseStartWithUserIdea:
                    // The project name comes first, so LastIndexOf below picks the idea name slot
                    // even if the two texts overlap.
                    message = author + " moved project " + AdditionalData.ChallengeName + " to Experiment stage with your idea " + AdditionalData.EntityName;
                    entityNamePosition = message.LastIndexOf(AdditionalData?.EntityName);
                    break;
                case NotificationType.ChallengeResponsiblePeopleAssignedForNews:
                case NotificationType.IterateProjectAssignedForResponsibles:
                case NotificationType.DeliverProjectAssignedForNews:
                    // Uses the name prepared by Initialize, so this sentence is complete only once
                    // Initialize has finished.
                    message = author + " assigned " + youOrOtherPerson + " as responsible person for project " + AdditionalData.EntityName;
                    break;
                case NotificationType.IterateProjectAssigned:
                    message = author + " assigned you as responsible person for project " + AdditionalData.EntityName;
                    break;
                // This type marks the result deleted and non-clickable, overriding the entity-type
                // defaults.
                case NotificationType.DeliverCreatedFromIterate:
                    message = author + " created Deliver project " + AdditionalData?.EntityName + " from Iterate project " + AdditionalData?.IterateProjectName;
                    isDeleted = true;
                    isClickable = false;
                    entityNamePosition = message.IndexOf(AdditionalData?.EntityName);
                    break;
                case NotificationType.VotingRoundResetForAll:
                case NotificationType.VotingRoundResetForUser:
                    // The round text sits before "voting": an index of 3 produces "Ann reset Round
                    // 3 of voting in project Alpha".
                    roundText = AdditionalData.SubStage?.Index > 0 ? string.Format("Round {0} of ", AdditionalData.SubStage?.Index) : "";
                    message = author + " reset " + roundText + "voting in project " + AdditionalData.EntityName;
                    entityNamePosition = message.LastIndexOf(AdditionalData?.EntityName);
                    break;
                case NotificationType.VotingRoundAdded:
                    message = author + " added new voting round(s) to project " + AdditionalData.EntityName;
                    break;
                case NotificationType.VotingRoundDeleted:
                    message = author + "  removed voting round(s) from project " + AdditionalData.EntityName;
                    break;
                case NotificationType.IdeaTemplateEnabledForNews:
                    message = author + "  added idea template to project " + AdditionalData.EntityName;
                    break;
                case NotificationType.IdeaTemplateEditedForNews:
                    message = author + " edited idea template in project " + AdditionalData.EntityName;
                    break;
                case NotificationType.IdeaTemplateDisabledForNews:
                    message = author + " removed idea template from project " + AdditionalData.EntityName;
                    break;
                case NotificationType.SendIdeaTemplateReminder:
                    message = author + " sent a reminder to update idea(s) according to the idea template in project " + AdditionalData.EntityName + explanation;
                    break;
                case NotificationType.SendIdeaTemplateReminderForUser:
                    message = author + " reminds you to update your idea " + AdditionalData.EntityName + " according to the idea template in project " + AdditionalData.ChallengeName;
                    entityNamePosition = message.IndexOf(AdditionalData?.EntityName);
                    break;
                // linkedIdeasText already ends with a space and names the linked children;
                // EntityName is the parent idea they were linked to.
                case NotificationType.LinkChallengeIdeas:
                case NotificationType.LinkChallengeIdeasForNews:
                    message = author + " linked " + linkedIdeasText + " to idea " + AdditionalData.EntityName + " in project " + AdditionalData.ChallengeName + explanation;
                    entityNamePosition = message.IndexOf(AdditionalData?.EntityName);
                    break;
                case NotificationType.UnlinkChallengeIdea:
                case NotificationType.UnlinkChallengeIdeaForNews:
                    message = author + " unlinked " + linkedIdeasText + " from idea " + AdditionalData.EntityName + " in project " + AdditionalData.ChallengeName + explanation;
                    entityNamePosition = message.IndexOf(AdditionalData?.EntityName);
                    break;
                case NotificationType.ChallengeIdeaMovedToNewChallenge:
                case NotificationType.ChallengeIdeaMovedToNewChallengeForNews:
                    // Both project names come from AdditionalData, and navigation later reloads
                    // the header for whichever one is tapped.
                    message = author + " moved idea " + AdditionalData.EntityName + " from " + AdditionalData.OldChallengeName + " to " + AdditionalData.NewChallengeName + " project";
                    entityNamePosition = message.IndexOf(AdditionalData?.EntityName);
                    break;
                // One line per stage in the list from the date-specific JSON shape; AdditionalData
                // is null for this type, so only NewsChallengeDateUpdatedInfo is read.
                case NotificationType.ChallengeDateUpdated:
                    var datesText = "";
                    var stages = _newsChallengeDateUpdatedInfo.AdditionalData.Stages;
                    for (var index = 0; index < stages.Count; index++)
                    {
                        var stage = stages[index];
                        var isLastStage = index == stages.Count - 1;
                        // Phase 0 describes the challenge as a whole; other phases name the stage,
                        // with a round suffix when RoundIndex is above zero.
                        if (stage.Phase == 0)
                        {
                            datesText += "New challenge duration: ";
                        }
                        else
                        {
                            datesText += stage.RoundIndex > 0
                                ? string.Format("New {0}. Round {1} stage duration: ", (ChallengePhases)stage.Phase, stage.RoundIndex)
                                : string.Format("New {0} stage duration: ", (ChallengePhases)stage.Phase);
                        }

                        // The quoted slashes keep "/" literal, so dates always show as
                        // month/day/year with slashes whatever the culture's date separator.
                        datesText += stage.StartDate.HasValue
                            ? stage.StartDate.Value.ToString("MM'/'dd'/'yyyy") + " - "
                            : "no start date - ";

                        if (stage.EndDate.HasValue)
                        {
                            // Every stage but the last ends with a newline, so the block has no
                            // trailing line break.
                            datesText += isLastStage
                                ? stage.EndDate.Value.ToString("MM'/'dd'/'yyyy")
                                : stage.EndDate.Value.ToString("MM'/'dd'/'yyyy") + "\n";
                        }
                        else
                        {
                            datesText += isLastStage ? "no end date" : "no end date\n";
                        }
                    }
                    // The header line ends with " \n" and the stage lines follow beneath it.
                    message = author + " edited dates in project " + NewsChallengeDateUpdatedInfo.EntityName + " \n" + datesText;
                    break;
                case NotificationType.IdeaSummaryAdded:
                    message = author + " added summary for idea " + AdditionalData.EntityName + " in project " + AdditionalData.ChallengeName;
                    // Sets itemPhase without the flag; NavigateToChallenge handles
                    // IdeaSummaryAdded separately by taking the last stage's phase.
                    itemPhase = ChallengePhases.Experiment;
                    entityNamePosition = message.IndexOf(AdditionalData?.EntityName);
                    break;
                case NotificationType.LeftChallenge:
                case NotificationType.LeftOpenChallenge:
                    message = author + " left the project " + AdditionalData.EntityName + explanation;
                    break;
                case NotificationType.ExternalSignUpEnabled:
                    message = author + ", Platform Admin, switched on the possibility for external participants to sign up to Innovation Platform and join projects";
                    break;
                case NotificationType.ExternalSignUpDisabledForNews:
                    message = author + ", Platform Admin, switched off the possibility for external participants to sign up to Innovation Platform and join projects";
                    break;
                // Sets the flag as well as the phase, so a later challenge tap opens the idea in
                // Experiment.
                case NotificationType.InternalWorkshopRequest:
                    message = author + " created internal workshop for idea " + AdditionalData?.IdeaTitle + " in project " + AdditionalData?.EntityName;
                    entityNamePosition = message.LastIndexOf(AdditionalData?.EntityName);
                    itemPhase = ChallengePhases.Experiment;
                    _isNeedForNextStage = true;
                    break;
                // Unknown types produce a placeholder sentence naming the enum value and are
                // reported through IsDefault instead of the normal fields.
                default:
                    message = IsCurrentUser
                        ? string.Format("unhandled notification {0}", notificationType)
                        : string.Format("unhandled notification {0}", notificationType);
                    isUnhandled = true;
                    break;
            }

            // Entries by other people are indented by five spaces, and the offset moves by the
            // same five so it still points at the entity name.
            if (!IsCurrentUser)
            {
                message = "     " + message;
                entityNamePosition += 5;
            }

            // Only the message and IsDefault are set here, so the other result properties keep
            // their defaults.
            if (isUnhandled)
            {
                return new ActivityNotificationTypeData
                {
                    ActivityIfoMessage = message,
                    IsDefault = true
                };
            }

            // OtherPersonOrYourself passes the Initialize-resolved name along for every handled
            // type, not only the assignment ones.
            return new ActivityNotificationTypeData
            {
                ActivityIfoMessage = message,
                OtherPersonOrYourself = youOrOtherPerson,
                IsDeleted = isDeleted,
                IsCliclable = isClickable,
                EntityNameStartPositionInMessage = entityNamePosition
            };
        }

        /// <summary>
        /// Resolves every dependency from the container and returns a new, unnavigated
        /// ChallengeDetailsViewModel. The navigation code uses it as a shared context object for
        /// item, linked-idea and comment screens.
        /// </summary>
        public static ChallengeDetailsViewModel CreateViewModel()
        {
            return new ChallengeDetailsViewModel(
                Mvx.IoCProvider.Resolve<IMvxNavigationService>(),
                Mvx.IoCProvider.Resolve<IChallengeIdeaService>(),
                Mvx.IoCProvider.Resolve<IChallengeSuggestionService>(),
                Mvx.IoCProvider.Resolve<IUserDialogs>(),
                Mvx.IoCProvider.Resolve<IUserContext>(),
                Mvx.IoCProvider.Resolve<IConnectivityService>(),
                Mvx.IoCProvider.Resolve<IDialogService>(),
                Mvx.IoCProvider.Resolve<IImageFileService>(),
                Mvx.IoCProvider.Resolve<IVotingService>(),
                Mvx.IoCProvider.Resolve<IChallengeIdeaCoverService>(),
                Mvx.IoCProvider.Resolve<IChallengeSuggestionCoverService>(),
                Mvx.IoCProvider.Resolve<IRefreshDataService>(),
                Mvx.IoCProvider.Resolve<IOpinionService>(),
                Mvx.IoCProvider.Resolve<IDevice>(),
                Mvx.IoCProvider.Resolve<IChallengeService>(),
                Mvx.IoCProvider.Resolve<IFilterAndSortContext>(),
                Mvx.IoCProvider.Resolve<IChallengeChatLastViewedMessageService>(),
                Mvx.IoCProvider.Resolve<IChatService>(),
                Mvx.IoCProvider.Resolve<INamingService>(),
                Mvx.IoCProvider.Resolve<IUserProfileService>(),
                Mvx.IoCProvider.Resolve<IPageViewsRecorder>(),
                Mvx.IoCProvider.Resolve<IMvxMessenger>());

        }


        /// <summary>
        /// Opens the project screen. A missing header shows a not-found alert, and a read-only
        /// header shows a no-access alert when an id was given. It then attaches a placeholder idea
        /// whose phase tells the screen which stage to show. challengeId must parse as a Guid, or
        /// the Guid constructor throws.
        /// </summary>
        private async Task NavigateToChallenge(string challengeId)
        {
            if(challengeHeader == null)
            {
                _dialogService.ShowAlert(null, "Sorry, the content you are looking for seems to no longer exist");
                return;
            }
            if (!string.IsNullOrEmpty(challengeId)) 
            {
                if(challengeHeader?.AccessLevel == ChallengeAccessLevel.ReadOnly)
                {
                    _dialogService.ShowAlert(default, "No access:\nThis project is not shared with you, thus you cannot see it or contribute");
                    return;
                }
            }

            // An empty idea object is always attached; its IdeaPhase is set only in the two cases
            // below and otherwise keeps its default.
            var publishedIdea = new IdeaExtendedDetails();
            if(NotificationType == NotificationType.IdeaSummaryAdded)
            {
                // Summaries belong to the final stage, so the last entry of Stages is used, which
                // requires the list to be non-empty.
                publishedIdea.IdeaPhase = challengeHeader.Stages[challengeHeader.Stages.Count - 1].Phase;
            }
            else if(_isNeedForNextStage)
            {
                // Uses the phase that ProcessNotificationType stored, so the flag holds only if
                // that method ran earlier for this cell.
                publishedIdea.IdeaPhase = itemPhase;
            }
            var parameter = new ChallengeDetailNavigationParameter(new Guid(challengeId));
            parameter.PublishedIdea = publishedIdea;
            await _navigationService.Navigate<ChallengeDetailsViewModel, ChallengeDetailNavigationParameter>(parameter);
        }

        /// <summary>
        /// Refreshes LinkedIdeas, then pushes the item detail screen with a seven-part tuple. The
        /// parts are the item, image service, display phase, an empty string, linked cells, the
        /// shared details view model and a cell wrapping the item.
        /// </summary>
        private async Task NavigateToChallengeItemDetails(GenericChallengeItem item, ChallengePhases itemPhase)
        {
            await LoadLinkedIdeas(item);
            var linkedIdeas = LinkedIdeas;
            var phase = itemPhase;
            // For anything that is not an idea the display phase becomes Learn: a suggestion
            // passed with Vote is shown as Learn, while an idea passed with Vote stays Vote.
            bool isLearnPhase = !(item is IdeaExtendedDetails) && !(phase is ChallengePhases.Learn);
            var imageService = Mvx.IoCProvider.Resolve<IImageFileService>();
            var pickPhase = isLearnPhase ? ChallengePhases.Learn : phase;

            var challengeItem = ChallengeItemCellViewModel.Create(_challengeDetailsViewModel, _navigationService, item);

            await _navigationService.Navigate<ChallengeItemDetailViewModel, Tuple<GenericChallengeItem, IImageFileService, ChallengePhases, string, List<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, ChallengeItemCellViewModel>>
                (new Tuple<GenericChallengeItem, IImageFileService, ChallengePhases, string, List<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, ChallengeItemCellViewModel>(item, imageService, pickPhase, string.Empty, linkedIdeas, _challengeDetailsViewModel, challengeItem));

        }


        /// <summary>
        /// Opens an idea. It picks a phase from AdditionalData in priority order: ChallengePhase,
        /// then EntityStatusId, then NextSubStage, then Experiment when a ProjectName exists. It
        /// loads the idea, repairs the project header if needed, attaches templates and vote data,
        /// and hands off to the item detail screen.
        /// </summary>
        private async Task NavigateToIdea(string ideaId, bool isLinkedIdea = false)
        {
            var ideaService = Mvx.IoCProvider.Resolve<IChallengeIdeaService>();
            var challengePhase = ChallengePhases.None;
            if (AdditionalData?.ChallengePhase != default(short))
            {
                challengePhase = (ChallengePhases)AdditionalData?.ChallengePhase;
            }
            else if (AdditionalData?.EntityStatusId != default(int))
            {
                challengePhase = (ChallengePhases)AdditionalData?.EntityStatusId;
            }
            else if (AdditionalData.NextSubStage != null)
            {
                challengePhase = (ChallengePhases)AdditionalData?.NextSubStage.Phase;
            }
            else if (challengePhase == ChallengePhases.None)
            {
                if (!string.IsNullOrEmpty(AdditionalData?.ProjectName))
                {
                    challengePhase = ChallengePhases.Experiment;
                }
            }

            // Notification-specific overrides win over the data-derived phase: newly added ideas
            // are fetched as Ideate, internal workshop ideas as Experiment.
            if (NotificationType == Models.News.NotificationType.ChallengeIdeaAddedForNews || NotificationType == NotificationType.ChallengeIdeaAdded)
            {
                challengePhase = ChallengePhases.Ideate;
            }
            if (NotificationType == NotificationType.InternalWorkshopRequest)
            {
                challengePhase = ChallengePhases.Experiment;
            }
            // Without a header only the moved-to-new-challenge case can continue; it loads the
            // destination project's header instead and stops with an alert if that project is
            // read-only.
            if (challengeHeader == null && NotificationType != NotificationType.ChallengeIdeaMovedToNewChallengeForNews)
            {
                ShowNavigationErrorMessage();
                return;
            }
            else if(challengeHeader == null && NotificationType == NotificationType.ChallengeIdeaMovedToNewChallengeForNews)
            {
                var challInfo = await _challengeService.GetChallngeHeaderById(new Guid(AdditionalData.NewChallengeId));
                if(challInfo.AccessLevel == ChallengeAccessLevel.ReadOnly)
                {
                    _dialogService.ShowAlert(default, "No access:\nThis project is not shared with you, thus you cannot see it or contribute");
                    return;
                }
                challengeHeader = challInfo;
                _challengeDetailsViewModel.ChallengeHeader = challengeHeader;
            }
            // Fetched with the chosen phase and the header's active sub-stage, so the header must
            // be set by this point.
            var idea = await ideaService.GetItemAsync(new Guid(ideaId), challengePhase, challengeHeader.ActiveSubStageId);

            // An idea still in New status was asked for under another phase, so it is fetched
            // again as an Ideate item with an empty sub-stage id.
            if (idea.Status == IdeaStatuses.New && challengePhase != ChallengePhases.Ideate)
            {
                idea = await ideaService.GetItemAsync(new Guid(ideaId), ChallengePhases.Ideate, default(Guid)); 
            }

            if (idea.IsDeleted)
            {
                ShowNavigationErrorMessage();
                return;
            }
            // The idea may live in a project other than the one the entry named; that project's
            // header is then loaded, and read-only access ends with the not-found message instead.
            if(idea.ChallengeId != projectId)
            {
                var challInfo = await _challengeService.GetChallngeHeaderById(idea.ChallengeId);
                if (challInfo.AccessLevel == ChallengeAccessLevel.ReadOnly)
                {
                    ShowNavigationErrorMessage();
                    return;
                }
                challengeHeader = challInfo;
                _challengeDetailsViewModel.ChallengeHeader = challengeHeader;
            }
            if (idea != null)
            {
                // Aligns IdeaPhase with the idea's status for the three statuses listed; any other
                // status leaves the phase the service returned.
                switch(idea.Status)
                {
                    case IdeaStatuses.New:
                        idea.IdeaPhase = ChallengePhases.Ideate;
                        break;
                    case IdeaStatuses.Vote:
                        idea.IdeaPhase = ChallengePhases.Vote;
                        break;
                    case IdeaStatuses.Experiment:
                        idea.IdeaPhase = ChallengePhases.Experiment;
                        break;
                }
                // isLinkedIdea is false unless a child-idea link was tapped on a non-unlink entry.
                idea.IsLinkedIdea = isLinkedIdea;
                _ideaTemplates = await _challengeService.GetIdeaTemplates(idea.ChallengeId);
                // Counts only Metric templates: five templates, two of them Metric, give a count
                // of 2.
                idea.TemplateMetricsCount = _ideaTemplates
                    .Where(i => i.DataType == IdeaTemplateDataTypes.Metric)
                    .Count();
                idea.ChallengeIdeaTemplates = _ideaTemplates;
                // Vote data is fetched only while the project header is in the Vote stage.
                if(challengeHeader.Stage == ChallengePhases.Vote || challengeHeader.Stage == ChallengePhases.Vote)
                {
                    var voteInfo = await _votingService.GetVotingInfo(idea.ChallengeId, challengeHeader.ActiveSubStageId);
                    idea.VoteInfo = voteInfo;
                }
                // The idea screen receives the project header's stage as its phase, not the phase
                // used to fetch the idea.
                await NavigateToChallengeItemDetails(idea, challengeHeader.Stage);
            }
        }

        /// <summary>
        /// Loads a suggestion by id, shows the not-found message if it is flagged deleted, and
        /// otherwise opens it in the Learn phase.
        /// </summary>
        private async Task NavigateToSuggestion(string itemId)
        {
            var suggestionService = Mvx.IoCProvider.Resolve<IChallengeSuggestionService>();
            var suggestion = await suggestionService.GetSuggestionAsync(new Guid(itemId));
            if(suggestion.IsDeleted)
            {
                ShowNavigationErrorMessage();
                return;
            }
            if (suggestion != null)
            {
                await NavigateToChallengeItemDetails(suggestion, ChallengePhases.Learn);
            }
        }


        /// <summary>
        /// Uses the same wording as NavigateToChallenge's missing-header alert, so every not-found
        /// case reads the same.
        /// </summary>
        private void ShowNavigationErrorMessage()
        {
            _dialogService.ShowAlert(null, "Sorry, the content you are looking for seems to no longer exist");
        }

        /// <summary>
        /// Rebuilds LinkedIdeas for an idea. Each linked id is fetched with
        /// AdditionalData.ChallengePhase and an empty sub-stage, marked as linked, given the
        /// parent's phase and wrapped in a cell. For any other item type the list is left as it is.
        /// </summary>
        private async Task LoadLinkedIdeas(GenericChallengeItem item)
        {
            if ((item) is IdeaExtendedDetails)
            {
                var linkedIdeasIds = ((item as IdeaExtendedDetails))?.LinkedIdeaIds;
                if(LinkedIdeas.Count > 0)
                {
                    LinkedIdeas.Clear();
                }
                // LinkedIdeaIds must be non-null here because Count is read without a null check;
                // an empty list leaves LinkedIdeas cleared and empty.
                if(linkedIdeasIds.Count > 0)
                {
                    foreach (var ideaId in linkedIdeasIds)
                    {
                        var idea = await _challengeIdeaService.GetItemAsync(ideaId, (ChallengePhases)AdditionalData.ChallengePhase, default(Guid));
                        idea.IsLinkedIdea = true;

                        idea.IdeaPhase = ((item as IdeaExtendedDetails)).IdeaPhase;
                        // The cell is created without a details view model, which is then assigned
                        // directly through the field.
                        var linkedIdea = ChallengeItemCellViewModel.Create(null, _navigationService, idea);
                        linkedIdea._challengeDetailViewModel = _challengeDetailsViewModel;
                        LinkedIdeas.Add(linkedIdea);
                    }
                }
            }
        }
        /// <summary>
        /// Entry point when a link inside the message is tapped. It derives projectId, creates a
        /// fresh details view model, loads the project header, then dispatches on entity type and
        /// which id was tapped. Being async void, it returns to the caller at the first pending
        /// await, and the caller cannot await its completion.
        /// </summary>
        public async void ProcessEntityNavigation(string entityId)
        {
            // Challenge entries are the project itself, XD workshops carry the project in
            // EntityId, and every other type reads ChallengeId. Unparsable ids make the Guid
            // constructor throw, and empty ones leave projectId unchanged.
            switch(NewsDetails.EntityType)
            {
                case NewsEntityTypes.Challenge:
                    projectId = NewsDetails.EntityId;
                    break;
                case NewsEntityTypes.XdWorkshop:
                    if(!string.IsNullOrEmpty(AdditionalData?.EntityId))
                    {
                        projectId = new Guid(AdditionalData.EntityId);
                    }
                    break;
                default:
                        if(!string.IsNullOrEmpty(AdditionalData.ChallengeId))
                        {
                            projectId = new Guid(AdditionalData.ChallengeId);
                        }
                    break;
            }
            // Done on every tap, so each navigation starts from a freshly loaded header rather
            // than one cached from an earlier tap.
            _challengeDetailsViewModel = CreateViewModel();
            challengeHeader = await _challengeService.GetChallngeHeaderById(projectId);
            _challengeDetailsViewModel.ChallengeHeader = challengeHeader;
            switch (NewsDetails.EntityType)
            {
                case NewsEntityTypes.Challenge:
                    if (entityId == NewsDetails.EntityId.ToString())
                    {
                        await NavigateToChallenge(entityId);
                    }
                    // An empty entity id is treated as a request to open the project chat, which
                    // happens only when the entry carries an announcement.
                    if (string.IsNullOrEmpty(entityId))//challenge chat processing
                    {
                        if (AdditionalData?.Announcement != null) 
                        {
                            // Vote info is fetched before the re-entry check, and only while the
                            // project is in the Vote stage; otherwise null is passed.
                            challengeVoteInfo = challengeHeader.Stage == ChallengePhases.Vote 
                                ? await _votingService.GetVotingInfo(projectId, challengeHeader.ActiveSubStageId) 
                                : null;
                            // A second tap arriving while the first chat navigation is still
                            // awaited finds the counter at 1 and stops here.
                            if(chatEntryCounter != 0)
                            {
                                return;
                            }
                            chatEntryCounter++;
                            var parameter = new Tuple<Guid, IdeaExtendedDetails, DateTimeOffset, ChallengeHeaderDetailsModel, ChallengeVoteInfo>
                                (projectId,
                                new IdeaExtendedDetails(),
                                DateTimeOffset.Now,
                                challengeHeader,
                                challengeVoteInfo);
                            await _navigationService.Navigate<ChallengeChatViewModel, Tuple<Guid, IdeaExtendedDetails, DateTimeOffset, ChallengeHeaderDetailsModel, ChallengeVoteInfo>>(parameter);
                            // Reset after the navigation task completes, so the chat can be opened
                            // again later.
                            chatEntryCounter = 0;
                        }
                    }
                    break;
                case NewsEntityTypes.XdWorkshop:
                    // Workshop entries link either the idea, matched against IdeaId, or the
                    // project, matched against projectId.
                    if (entityId == AdditionalData.IdeaId.ToString())
                    {
                        await NavigateToIdea(entityId);
                    }
                    else if (entityId == projectId.ToString())
                    {
                        await NavigateToChallenge(entityId);
                    }
                    break;
                case NewsEntityTypes.Suggestion:
                    if (entityId == NewsDetails.EntityId.ToString())
                    {
                        await NavigateToSuggestion(entityId);
                    }
                    else if (entityId == projectId.ToString())
                    {
                        await NavigateToChallenge(entityId);
                    }
                    break;
                // Idea entries check the tapped id in order: the idea itself, the project, a
                // linked child idea, the old or new project of a move, and finally the comment
                // target.
                case NewsEntityTypes.Idea:
                    if (entityId == NewsDetails.EntityId.ToString())
                    {
                        await NavigateToIdea(entityId);
                    }
                    else if (entityId == projectId.ToString())
                    {
                        await NavigateToChallenge(entityId);
                    }
                    else if (entityId != NewsDetails.EntityId.ToString() && AdditionalData.ChildIdeasInfo != null &&
                        AdditionalData.ChildIdeasInfo.Count > 0)
                    {
                        // Opens the child only if the tapped id is among ChildIdeasInfo; unlink
                        // entries open it with isLinkedIdea set to false.
                        var linkedIdeaShortInfo = AdditionalData.ChildIdeasInfo.Where(x => x.Id.ToString() == entityId).FirstOrDefault();
                        var isLinkedIdea = NotificationType == NotificationType.UnlinkChallengeIdeaForNews ? false : true;
                        if(linkedIdeaShortInfo != null)
                        {
                            await NavigateToIdea(entityId, isLinkedIdea);
                        }
                    }
                    else if (AdditionalData.OldChallengeName != null && entityId == AdditionalData.OldChallengeId)
                    {
                        // Replaces the header loaded for projectId with the tapped project's
                        // header, so NavigateToChallenge checks access for the right project.
                        challengeHeader = await _challengeService.GetChallngeHeaderById(new Guid(AdditionalData.OldChallengeId));
                        await NavigateToChallenge(entityId);
                    }
                    else if (AdditionalData.NewChallengeName != null && entityId == AdditionalData.NewChallengeId)
                    {
                        challengeHeader = await _challengeService.GetChallngeHeaderById(new Guid(AdditionalData.NewChallengeId));
                        await NavigateToChallenge(entityId);
                    }
                    else if (AdditionalData.Comment != null) //comment from notification
                    {
                        // Comments on a closed project open nothing.
                        if (challengeHeader.IsClosed)
                        {
                            return;
                        }
                        bool navigateToReply;
                        // A top-level comment (no ParentComment) opens the comments screen focused
                        // on the tapped id. The busy flag on the shared details view model blocks
                        // a second open while this one is awaited and is cleared afterwards.
                        // Read-only projects skip both branches.
                        if (AdditionalData.ParentComment == null 
                            && !_challengeDetailsViewModel.IsNavigationToCommentViewModelBusy
                            && _challengeDetailsViewModel.ChallengeHeader.AccessLevel != ChallengeAccessLevel.ReadOnly) //if it's on idea's level
                        {
                            navigateToReply = false;
                            _challengeDetailsViewModel.IsNavigationToCommentViewModelBusy = true;
                            var idea = await _challengeIdeaService.GetItemAsync(new Guid(AdditionalData.IdeaId), (ChallengePhases)AdditionalData.ChallengePhase, challengeHeader.ActiveSubStageId);

                            await _navigationService.Navigate<CommentsViewModel, 
                                Tuple<GenericChallengeItem, bool, ChallengePhases, string, string, bool>>(new Tuple<GenericChallengeItem, bool, 
                                    ChallengePhases, string, string, bool>(idea, false, (ChallengePhases)AdditionalData.ChallengePhase, 
                                    entityId, null, navigateToReply));
                            _challengeDetailsViewModel.IsNavigationToCommentViewModelBusy = false;
                        }
                        else if (AdditionalData.ParentComment != null && !_challengeDetailsViewModel.IsNavigationToCommentViewModelBusy
                            && _challengeDetailsViewModel.ChallengeHeader.AccessLevel != ChallengeAccessLevel.ReadOnly) //if it's on subcomment level
                        {
                            _challengeDetailsViewModel.IsNavigationToCommentViewModelBusy = true;
                            var idea = await _challengeIdeaService.GetItemAsync(new Guid(AdditionalData.IdeaId), (ChallengePhases)AdditionalData.ChallengePhase, challengeHeader.ActiveSubStageId);
                            if (AdditionalData.ParentId == entityId)
                            {
                                navigateToReply = false;
                            }
                            else
                            {
                                navigateToReply = true;
                            }
                            await _navigationService.Navigate<CommentsViewModel,
                                Tuple<GenericChallengeItem, bool, ChallengePhases, string, string, bool>>(new Tuple<GenericChallengeItem, bool,
                                    ChallengePhases, string, string, bool>(idea, false, (ChallengePhases)AdditionalData.ChallengePhase, 
                                    AdditionalData.ParentId, entityId, navigateToReply));
                            _challengeDetailsViewModel.IsNavigationToCommentViewModelBusy = false;
                        }

                    }
                    break;
            }
        }

        private enum NavigationFor
        {
            MainEntity = 0,
            SubEntity = 1,
            LinkedIideasText = 2,
            UnlinkIdea = 3,
            PreviousChallenge = 4,
        }
    }
}
