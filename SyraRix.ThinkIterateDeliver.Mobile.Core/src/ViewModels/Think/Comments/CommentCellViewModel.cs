/*
 * Backs one comment row in a challenge thread. It exposes the comment's opinion data for binding,
 * toggles likes and dislikes locally before sending them through the opinion service, and opens
 * the replies screen. Delete and edit are only announced, through events carrying the comment id.
 * Each cell also listens for NavigateToReplyMessage and opens its replies when the message names
 * its comment. Interaction is gated by the challenge state (a closed parent challenge or a linked
 * idea) and by the join and read-only flags.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Comments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Comments
{
    public class CommentCellViewModel : BaseViewModel
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IUserContext _userContext;
        private readonly IDialogService _dialogService;

        private const int DefaultPageSize = int.MaxValue;

        private readonly IChallengeCommentService _commentsService;
        private readonly DomainServices.LikesDislikes.IOpinionService _opinionService;
        private IMvxMessenger _messenger;
        /// <summary>
        /// MvvmCross messenger subscriptions are weakly held by default, so this token must stay
        /// referenced for HandleNavigateToReplyMessage to keep receiving messages.
        /// </summary>
        private MvxSubscriptionToken _tokenNavigateToReply;
        /// <summary>
        /// Set to 1 while OpenReplies is navigating, so repeated taps during the await return early
        /// instead of pushing a second replies screen.
        /// </summary>
        private int _counter;
        private GenericChallengeItem _challengeItem;

        public event Action <string> OnReturnWithMessage;
        public event Action <string> OnEditComment;
        public event Action <string> OnDeleteComment;
        
        public GenericCommentDetails Comment { get; private set; }
        public string CommentCreatorId => Comment.CreatorDetails.Id.ToString();
        public bool HasMoreItemsToLoad { get; private set; }
        public bool NeedJoinToChallengeIfNotContributor { get; set; }
        public bool IsReadOnlyMode { get; set; }
        public bool IsUserAssignToChallenge { get; set; }
        public bool RepliesVisible => !Comment.ParentId.HasValue;
        
        public CommentCellViewModel(
            IMvxNavigationService navigationService,
            IChallengeCommentService commentsService,
            IUserContext userContext,
            IDialogService dialogService,
            DomainServices.LikesDislikes.IOpinionService opinionService,
            GenericCommentDetails comment,
            GenericChallengeItem challengeItem,
            ChallengePhases currentPhaseTab
        ) : base(navigationService)
        {
            _commentsService = commentsService;
            _navigationService = navigationService;
            _userContext = userContext;
            _dialogService = dialogService;
            _opinionService = opinionService;
            HasMoreItemsToLoad = true;
            Comment = comment;
            _challengeItem = challengeItem;
            NeedJoinToChallengeIfNotContributor = false;
            IsReadOnlyMode = false;
            IsEditMode &= !IsReadOnlyMode;
            IsUserAssignToChallenge = false;
            Collapsed = true;
            // The baselines leave out the current user's own vote. With LikesCount 5 and UserLiked
            // true, the baseline is 4, so toggling later shows 4 (off) or 5 (on) and never counts
            // the user twice.
            _initialLikesCount = comment.UserOpinion.UserLiked ? comment.UserOpinion.LikesCount - 1 : comment.UserOpinion.LikesCount;
            _initialDislikesCount = comment.UserOpinion.UserDisliked ? comment.UserOpinion.DislikesCount - 1 : comment.UserOpinion.DislikesCount;
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _tokenNavigateToReply = _messenger.Subscribe<NavigateToReplyMessage>(HandleNavigateToReplyMessage);
            _currentPhaseTab = currentPhaseTab;
        }

        public bool HasNoReplies =>
            (Comment.ChildCommentsCount ?? 0) <= 0;

        /// <summary>
        /// Examples: null or 0 replies gives "Reply", 1 gives "1 Reply", 42 gives "42 Replies", and
        /// 1500 gives "999+ Replies".
        /// </summary>
        public string Replies
            => HasNoReplies
                ? "Reply"
                : Comment.ChildCommentsCount == 1
                ? $"{Comment.ChildCommentsCount} Reply"
                : $"{(Comment.ChildCommentsCount > 999 ? "999+" : Comment.ChildCommentsCount.ToString())} Replies";

        /// <summary>
        /// Hidden when the parent challenge is closed, the item is a linked idea, the current user
        /// is not the comment's creator (the id is compared as a string with UID), or the comment
        /// is already being edited.
        /// </summary>
        public bool IsEditPostButtonHidden 
            => _challengeItem.IsParentChallengeClosed || (_challengeItem as IdeaExtendedDetails is { } x && x.IsLinkedIdea) ||
               Comment.CreatorDetails.Id.ToString() != _userContext.UID || IsEditMode;
        
        public bool IsCommentLiked
        {
            get
            {
                // A user who must join the challenge first sees no vote marked, whatever the
                // stored opinion says.
                if (NeedJoinToChallengeIfNotContributor)
                    return false;
                return Comment.UserOpinion.UserLiked;
            }
            private set
            {
                // The setters write into Comment.UserOpinion itself, so the getters, which read
                // the same fields, show the change immediately.
                Comment.UserOpinion.UserLiked = value;
                RaisePropertyChanged(() => IsCommentLiked);
            }
        }

        public bool IsCommentDisliked
        {
            get
            {
                if (NeedJoinToChallengeIfNotContributor)
                    return false;
                return Comment.UserOpinion.UserDisliked;
            }
            private set
            {
                Comment.UserOpinion.UserDisliked = value;
                RaisePropertyChanged(() => IsCommentDisliked);
            }
        }

        public int LikesCount
        {
            get => Comment.UserOpinion.LikesCount;
            private set
            {
                Comment.UserOpinion.LikesCount = value;
                RaisePropertyChanged(() => LikesCount);
            }
        }

        public int DislikesCount
        {
            get => Comment.UserOpinion.DislikesCount;
            private set
            {
                Comment.UserOpinion.DislikesCount = value;
                RaisePropertyChanged(() => DislikesCount);
            }
        }

        /// <summary>
        /// Like and dislike counts without this user's vote, fixed at construction. SendLike and
        /// SendDislike rebuild the displayed counts from these values instead of adjusting the
        /// current count.
        /// </summary>
        private int _initialLikesCount;
        private int _initialDislikesCount;

        #region Properties

        private bool _collapsed;

        public bool Collapsed
        {
            get => _collapsed;
            set => SetProperty(ref _collapsed, value);
        }

        private bool _isEditMode;
        private bool _isLikeBlockLocked;
        private ChallengePhases _currentPhaseTab;

        public bool IsEditMode
        {
            get => _isEditMode;
            set
            {
                _isEditMode = value;
                RaisePropertyChanged(() => IsEditMode);
                // The edit button's visibility depends on IsEditMode, so its binding is refreshed
                // here as well.
                RaisePropertyChanged(() => IsEditPostButtonHidden); 
            }
        }

        public string Message
        {
            get => Comment.Message;
            set
            {
                Comment.Message = value;
                RaisePropertyChanged(() => Message);
            }
        }

        #endregion

        #region Command

        public ICommand SendLike
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // Closed challenges and linked ideas accept no votes, so the command returns
                    // before changing any state.
                    if (_challengeItem.IsParentChallengeClosed || (_challengeItem as IdeaExtendedDetails is { } x && x.IsLinkedIdea) )
                    {
                        return;
                    }
                    if (!_isLikeBlockLocked && !NeedJoinToChallengeIfNotContributor)
                    {
                        // The lock blocks further taps until SendLike completes. The local update
                        // comes first: the dislike is reset to its baseline, then the like flips.
                        // With a baseline of 4, liking shows 5 and unliking shows 4.
                        _isLikeBlockLocked = true;
                        IsCommentDisliked = false;
                        DislikesCount = _initialDislikesCount;

                        if (IsCommentLiked)
                        {
                            IsCommentLiked = false;
                            LikesCount = _initialLikesCount;
                        }
                        else
                        {
                            IsCommentLiked = true;
                            LikesCount = _initialLikesCount + 1;
                        }

                        // The whole Comment, already holding the new flags and counts, is passed
                        // to the opinion service.
                        await _opinionService.SendLike(Comment);
                        _isLikeBlockLocked = false;
                    }
                });
            }
        }

        public ICommand SendDislike
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    if (_challengeItem.IsParentChallengeClosed || (_challengeItem as IdeaExtendedDetails is { } x && x.IsLinkedIdea) )
                    {
                        return;
                    }
                    if (!_isLikeBlockLocked && !NeedJoinToChallengeIfNotContributor)
                    {
                        // Mirrors SendLike: any like is reset to its baseline before the dislike
                        // toggles, so after this command the comment does not show both votes from
                        // this user.
                        _isLikeBlockLocked = true;
                        IsCommentLiked = false;
                        LikesCount = _initialLikesCount;

                        if (IsCommentDisliked)
                        {
                            IsCommentDisliked = false;
                            DislikesCount = _initialDislikesCount;
                        }
                        else
                        {
                            IsCommentDisliked = true;
                            DislikesCount = _initialDislikesCount + 1;
                        }

                        await _opinionService.SendDislike(Comment);
                        _isLikeBlockLocked = false;
                    }
                });
            }
        }

        public ICommand OpenReplies
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    if (_counter > 0)
                    {
                        return;
                    }
                    _counter += 1;
                    // canInteraction, passed as the tuple's bool, is true only when the comment
                    // has no replies, the user need not join and the cell is not read-only. A
                    // linked idea always forces it to false.
                    var canInteraction = HasNoReplies && !NeedJoinToChallengeIfNotContributor && !IsReadOnlyMode;
                    if(_challengeItem as IdeaExtendedDetails is { } x && x.IsLinkedIdea)
                    {
                        canInteraction = false;
                    }

                    Tuple<GenericChallengeItem, GenericCommentDetails, bool, ChallengePhases> parameter =
                        new Tuple<GenericChallengeItem, GenericCommentDetails, bool, ChallengePhases>(_challengeItem, Comment,
                            canInteraction, _currentPhaseTab);
                    // Navigation waits for the replies screen to close and returns its string
                    // result. A non-null result is forwarded to OnReturnWithMessage subscribers.
                    string m = await _navigationService.Navigate<Comments.CommentViewModel, Tuple<GenericChallengeItem,
                        GenericCommentDetails,
                        bool, ChallengePhases>, string>(parameter);

                    if (m != null)
                    {
                        OnReturnWithMessage?.Invoke(m);
                    }

                    // After returning, the reply label and vote bindings are read again from
                    // Comment, and the counter is reset so the command can run again.
                    RaisePropertyChanged(() => HasNoReplies);
                    RaisePropertyChanged(() => Replies);
                    RefreshLikesCount();
                    _counter = 0;
                });
            }
        }

        public async Task RefreshSubcommentsCount()
        {
        }
        
        /// <summary>
        /// Only raises change notifications; the values are read from Comment.UserOpinion as it
        /// currently stands.
        /// </summary>
        public void RefreshLikesCount()
        {
            RaisePropertyChanged(() => LikesCount);
            RaisePropertyChanged(() => DislikesCount);
            RaisePropertyChanged(() => IsCommentLiked);
            RaisePropertyChanged(() => IsCommentDisliked);
        }
        
        public ICommand OpenEditDialog
        {
            get
            {
                return new MvxCommand(() =>
                {
                    var actions = new System.Collections.Generic.Dictionary<string, Action>();
                    // The comment's creator is offered Delete and Edit, while any other user is
                    // offered only Delete.
                    if (Comment.CreatorDetails.Id.ToString().Equals(_userContext.UID))
                    {
                        actions.Add("Delete", DeleteComment);
                        actions.Add("Edit", EditComment);
                    }
                    else
                    {
                        actions.Add("Delete", DeleteComment);
                    }
                    _dialogService.ActionSheet(actions, null, 0);
                });
            }
        }
        
        /// <summary>
        /// The cell removes nothing itself; it only raises the event with the comment id as a
        /// string.
        /// </summary>
        public void DeleteComment()
        {
            OnDeleteComment?.Invoke(Comment.Id.ToString());
        }
        
        public void EditComment()
        {
            
            
            OnEditComment?.Invoke(Comment.Id.ToString());
        }
        #endregion
        
        private void HandleNavigateToReplyMessage(NavigateToReplyMessage message)
        {
            // Sender is expected to be a Tuple<string, string> whose Item1 is a comment id. Any
            // other sender yields null, and the message is then ignored.
            var cmd = (message.Sender as Tuple<string, string>)?.Item1;
            var type = (message.Sender as Tuple<string, string>)?.Item2;
            // Every live cell receives the message, and only the cell whose Comment.Id matches
            // opens its replies. A non-empty Item1 that is not a Guid string makes the Guid
            // constructor throw FormatException.
            if (!string.IsNullOrEmpty(cmd) && this.Comment.Id == new Guid(cmd))
            {
                this.OpenReplies.Execute(null);
            }
        }
    }
    
}
