/*
 * Drives the screen for one comment and its replies. Prepare takes a tuple of the challenge item,
 * the parent comment, a flag that asks for the keyboard to open, and a phase. Initialize then
 * loads the current user and the replies. Each reply is a CommentCellViewModel in Subcomments, and
 * its edit and delete events call back into EditComment and DeleteComment here. Like and dislike
 * state is written straight into the parent comment's UserOpinion and counted from baselines
 * captured in Prepare. Reply text is paragraph-tagged HTML, which the regex helpers use to enable
 * Post and Update and to normalise text before it is sent. Close can return the unsent draft as
 * the page's string result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.LikesDislikes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Comments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Mentions;
using MvvmCross;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Suggestion;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Comments
{
    /// <summary>
    /// The tuple holds, in order, the challenge item, the parent comment, whether to open the
    /// keyboard after the first load, and the tab phase. The string result is the draft message,
    /// returned only when the user confirms turning the reply into a comment in Close.
    /// </summary>
    public class CommentViewModel : BaseViewModel<Tuple<GenericChallengeItem, GenericCommentDetails, bool, ChallengePhases>, string>, ICommentsListPage
    {
        #region Public

        /// <summary>
        /// Raised after Subcomments changes: after a page load, a merge, an update and a delete.
        /// </summary>
        public event Action OnDataLoaded;
        /// <summary>
        /// Raised once, at the end of Initialize, when the third tuple item was true.
        /// </summary>
        public event Action OnShouldOpenKeyboard;
        public event Action OnEditComment;
        public event Action OnSystemWakesUp;
        public event Action OnEditCompleted;
        /// <summary>
        /// Raised after a successful Post with the now-empty Message, so the view can clear its
        /// input.
        /// </summary>
        public event Action<string> OnCommentSet;
        /// <summary>
        /// Raised with the reply's text when editing starts and with null when ClearEditing ends
        /// it.
        /// </summary>
        public event Action<string> OnEditCommentSet;

        public GenericCommentDetails Comment { get; private set; }

        public string CommentCreatorId => Comment.CreatorDetails.Id.ToString();

        public ExtendedObservableCollection<CommentCellViewModel> Subcomments { get; private set; }
        public ExtendedObservableCollection<UserProfileShortModel> SearchUsers { get; private set; }
        /// <summary>
        /// Close compares Message with this text, so a draft equal to the placeholder counts as
        /// empty.
        /// </summary>
        public string Placeholder => "Type reply and add @username";

        public bool HasMoreItemsToLoad
        {
            get => _hasMoreItemsToLoad;
            private set => SetProperty(ref _hasMoreItemsToLoad, value);
        }

        public bool IsPostEnabled
        {
            get => _isPostEnabled;
            set => SetProperty(ref _isPostEnabled, value);
        }

        public bool IsUpdateEnabled
        {
            get => _isUpdateEnabled;
            set => SetProperty(ref _isUpdateEnabled, value);
        }

        public bool IsEdit
        {
            get => _isEdit;
            set => SetProperty(ref _isEdit, value);
        }

        public bool ShouldShowViewMore
        {
            get => _shouldShowViewMore;
            private set => SetProperty(ref _shouldShowViewMore, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            private set => SetProperty(ref _isLoading, value);
        }

        public bool IsLoadingData
        {
            get => _isLoadingData;
            private set => SetProperty(ref _isLoadingData, value);
        }

        /// <summary>
        /// The setter recomputes IsPostEnabled on every change, so Post availability always follows
        /// the current text.
        /// </summary>
        public string Message
        {
            get => _message;
            private set
            {
                SetProperty(ref _message, value);
                UpdatePostEnabled();
            }
        }

        /// <summary>
        /// Reads false while NeedJoinToChallengeIfNotContributor is set, whatever the model holds.
        /// The setter writes into Comment.UserOpinion and also raises LikeText, which depends on
        /// this value.
        /// </summary>
        public bool IsCommentLiked
        {
            get
            {
                if (NeedJoinToChallengeIfNotContributor)
                {
                    return false;
                }
                    
                return Comment.UserOpinion.UserLiked;
            }

            private set
            {
                Comment.UserOpinion.UserLiked = value;
                RaisePropertyChanged(() => IsCommentLiked);
                RaisePropertyChanged(() => LikeText);
            }
        }

        public bool NeedJoinToChallengeIfNotContributor
        {
            get => _needJoinToChallenge;
            set => SetProperty(ref _needJoinToChallenge, value);
        }

        /// <summary>
        /// Set only in Prepare and raises no change notification, so the view must read it after
        /// Prepare.
        /// </summary>
        public bool LikeDislikeCommentIdeaContainerHidden { get; private set; }

        /// <summary>
        /// Mirrors IsCommentLiked: false while joining is required, and the setter refreshes
        /// DislikeText too.
        /// </summary>
        public bool IsCommentDisliked
        {
            get
            {
                if (NeedJoinToChallengeIfNotContributor)
                {
                    return false;
                }
                
                return Comment.UserOpinion.UserDisliked;
            }

            private set
            {
                Comment.UserOpinion.UserDisliked = value;
                RaisePropertyChanged(() => IsCommentDisliked);
                RaisePropertyChanged(() => DislikeText);
            }
        }

        /// <summary>
        /// Backed directly by the parent comment's UserOpinion, so SendLike's optimistic count
        /// lands in the model object.
        /// </summary>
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

        public string LikeText => IsCommentLiked ? "Liked" : "Like";

        public string DislikeText => IsCommentDisliked ? "Disliked" : "Dislike";

        /// <summary>
        /// The setter recomputes IsUpdateEnabled against _originalMessage, so Update is enabled
        /// only for a real, non-empty change.
        /// </summary>
        public string SubcommentForEdit
        {
            get => _subcommentForEdit;
            set
            {
                SetProperty(ref _subcommentForEdit, value);
                UpdateIsUpdateEnabled();
            }
        }

        /// <summary>
        /// Removes every opening or closing paragraph tag, wherever it appears.
        /// </summary>
        private readonly Regex pRegex = new Regex("(<p>|</p>)");
        /// <summary>
        /// Removes every non-breaking-space entity.
        /// </summary>
        private readonly Regex whiteSpaceRegex = new Regex("&nbsp;");
        /// <summary>
        /// Strips runs of non-breaking-space entities at the very start and the very end of the
        /// text.
        /// </summary>
        private readonly Regex whiteSpaceTrim = new Regex("^(&nbsp;)*|(&nbsp;)*$");
        /// <summary>
        /// Strips leading and trailing paragraphs that hold only non-breaking spaces or whitespace,
        /// i.e. empty lines typed before or after the text.
        /// </summary>
        private readonly Regex enterTrim = new Regex("^((<p>)(&nbsp;|\\s)*(<\\/p>))*|((<p>)(&nbsp;|\\s)*(<\\/p>))*$");
        /// <summary>
        /// Strips opening paragraph tags at the start and closing tags at the end, so TrimHtmlText
        /// can wrap the text in exactly one pair.
        /// </summary>
        private readonly Regex pTrimRegex = new Regex("^(<p>)*|(</p>)*$");

        /// <summary>
        /// Set without SetProperty, so the change notification fires even when the value is
        /// unchanged.
        /// </summary>
        public bool Collapsed
        {
            get => _collapsed;
            set
            {
                _collapsed = value;
                RaisePropertyChanged(() => Collapsed);
            }
        }

        public ChallengePhases CurrentTabPhase
        {
            get => _currentTabPhase;
            set => SetProperty(ref _currentTabPhase, value);
        }
        /// <summary>
        /// A new do-nothing command is built on each read.
        /// </summary>
        public ICommand EmptyCommand => new MvxCommand(() => { });

        /// <summary>
        /// Each change starts LoadUsers without awaiting it, so typing can queue several searches;
        /// the semaphore runs them one after another.
        /// </summary>
        public string SearchKey
        {
            get => _searchKey;
            set
            {                
                SetProperty(ref _searchKey, value);
                LoadUsers();                
            }
        }

        /// <summary>
        /// Asks the mentions service for up to count users matching SearchKey within the challenge,
        /// maps each to a UserProfileShortModel and replaces SearchUsers with them. Any exception
        /// is logged and swallowed. If it happens before the Clear, the previous results stay
        /// visible.
        /// </summary>
        private async Task LoadUsers(int count = 50)
        {
            try
            {                
                // The semaphore is static, so searches from every CommentViewModel instance share
                // this one slot.
                await _getUsersLock.WaitAsync();

                var filtr = new UserSearchFilter
                {
                    SearchQuery = SearchKey
                };
                filtr.Pagination.Take = count;

                var userService = Mvx.IoCProvider.Resolve<IUserProfileService>();
                var UsersInfo = await _mentionsService.GetMentions(_challengeItem.ChallengeId.ToString(), SearchKey, count);
                var users = new List<UserProfileShortModel>();
                foreach (var it in UsersInfo)
                {
                    var m = new UserProfileShortModel()
                    {
                        AvatarUrl = it.AvatarUrl,
                        FirstName = it.FirstName,
                        LastName = it.LastName,                        
                        UserId = it.UserId
                    };
                    users.Add(m);
                }
                // The Clear happens before notifications are suppressed; only the additions below
                // are batched.
                SearchUsers.Clear();

                SearchUsers.SupressNotification = true;
                foreach (var item in users)
                {
                    SearchUsers.Add(item);
                }
                SearchUsers.SupressNotification = false;
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }
            finally
            {
                _getUsersLock.Release();
            }
        }        

        /// <summary>
        /// HasMoreItemsToLoad starts true so a LoadMore before the first page is not rejected.
        /// Collapsed starts true.
        /// </summary>
        public CommentViewModel(
            IMvxNavigationService navigationService,
            IChallengeCommentService commentsService,
            IConnectivityService connectivity,
            IUserContext userContext,
            IDialogService userDialogs,
            IUserProfileService userProfileService,
            IRefreshDataService refreshDataService,
            IOpinionService opinionService,
            IMentionsService mentionsService,
            IAppService appService) : base(navigationService)
        {
            _commentsService = commentsService;
            _navigationService = navigationService;
            _connectivity = connectivity;
            _userContext = userContext;
            _userProfileService = userProfileService;
            _userDialogs = userDialogs;
            _refreshDataService = refreshDataService;
            _opinionService = opinionService;
            _mentionsService = mentionsService;
            _appService = appService;
            HasMoreItemsToLoad = true;
            Subcomments = new ExtendedObservableCollection<CommentCellViewModel>();
            SearchUsers = new ExtendedObservableCollection<UserProfileShortModel>();
            _insertionStrategy = new InsertSortedCommentStrategy();
            Collapsed = true;
        }

        /// <summary>
        /// The keyboard flag is cleared after use, so a second Initialize would not open the
        /// keyboard again.
        /// </summary>
        public override async Task Initialize()
        {
            await ReloadData();

            if (_shouldOpenKeyboard)
            {
                OnShouldOpenKeyboard?.Invoke();
                _shouldOpenKeyboard = false;
            }
        }

        #endregion

        /// <summary>
        /// Shared by all instances because it is static; initial count and maximum are both 1.
        /// </summary>
        private static readonly SemaphoreSlim _getUsersLock = new SemaphoreSlim(1, 1);
        #region Private

        private InsertSortedCommentStrategy _insertionStrategy;
        /// <summary>
        /// Page size for the first load, the server refresh, LoadMore and RefreshSubCommentsAsync.
        /// </summary>
        private const int DefaultPageSize = 10;

        private readonly IMvxNavigationService _navigationService;
        private readonly IChallengeCommentService _commentsService;
        private readonly IConnectivityService _connectivity;
        private readonly IUserContext _userContext;
        private readonly IDialogService _userDialogs;
        private readonly IUserProfileService _userProfileService;
        private readonly IRefreshDataService _refreshDataService;
        private readonly IOpinionService _opinionService;
        private readonly IMentionsService _mentionsService;

        private readonly IAppService _appService;

        /// <summary>
        /// Key of the form "#comment#_{id}", stamped with UpdateRefreshTime after each load that
        /// pulled from the server.
        /// </summary>
        private string _dataRefreshKey;
        private string _subcommentForEditId;
        private bool _shouldOpenKeyboard;
        /// <summary>
        /// The reply text captured when editing began; UpdateIsUpdateEnabled compares edits against
        /// it.
        /// </summary>
        private string _originalMessage;
        /// <summary>
        /// Filled by ReloadData; Post does nothing while it is null, because the new reply's author
        /// comes from it.
        /// </summary>
        private UserHoverInfoModel CurrentUser;
        private GenericChallengeItem _challengeItem;

        /// <summary>
        /// Blocks a second like or dislike while the first one awaits the opinion service.
        /// </summary>
        private bool _isLikeBlockLocked;
        /// <summary>
        /// Like count without the current user's own like. Example: 5 likes including the user's
        /// gives 4, so liking shows 5 and unliking shows 4.
        /// </summary>
        private int _initialLikesCount;
        private int _initialDislikesCount;

        /// <summary>
        /// Fetches the first page from the server and merges it into the current list instead of
        /// clearing, so rows already shown are kept when nothing changed.
        /// </summary>
        private async Task RefreshComments()
        {
            var comments = await _commentsService.GetSubcommentsAsync(
                CurrentTabPhase, Comment.Id.ToString(), 0, DefaultPageSize, true);

            UpdateComments(comments);
            ShouldShowViewMore = HasMoreItemsToLoad;
        }

        /// <summary>
        /// Fetches up to 100 first-level comments under this comment's parent and copies the child
        /// count from the entry with the same id. When the list is null or no entry matches, the
        /// count is left as it was.
        /// </summary>
        private async Task UpdateParentComment()
        {
            GenericCommentDetails newCom = new GenericCommentDetails();
            var comments = await _commentsService.GetFirstLevelComments(
                CurrentTabPhase, Comment.ParentId.ToString(), 0, 100, true);
            if (comments != null && (_challengeItem is SuggestionDetails
                || this.CurrentTabPhase == ChallengePhases.Learn))
            {
                newCom = comments.Items.Where(
                    i => i.Id == this.Comment.Id)
                    .FirstOrDefault();
            }
            else if(comments != null)
            {
                newCom = comments.Items.Where(
                i => i.Id == this.Comment.Id)
                .FirstOrDefault();
            }            
            if (newCom != null)
            {
                Comment.ChildCommentsCount = newCom.ChildCommentsCount;                
            }
        }

        /// <summary>
        /// Merges a fresh page into Subcomments in three steps: remove rows whose id is absent,
        /// replace rows whose date or opinion changed at the same index, and add rows whose id is
        /// new through the sorted insertion strategy. Example: the list holds A,B and the page
        /// holds B',C with B' having one more like. A is removed, B is replaced by B', and C is
        /// inserted in sorted position.
        /// </summary>
        private void UpdateComments(VirtualizationResult<GenericCommentDetails> newItems)
        {
            Subcomments.SupressNotification = true;

            var newItemIds = newItems.Items.Select(i => i.Id.ToString());

            var itemsToDelete = Subcomments.Where(i => !newItemIds.Contains(i.Comment.Id.ToString()))
                .ToList();

            if (itemsToDelete.Any())
            {
                Subcomments.RemoveRange(itemsToDelete);
            }

            // Deferred query: each Contains below enumerates Subcomments as it is at that moment.
            // That is why an id that appears twice in the page is inserted only once.
            var existingItemIds = Subcomments.Select(i => i.Comment.Id.ToString());

            var itemsToUpdate = newItems.Items.Where(i => existingItemIds.Contains(i.Id.ToString()));

            foreach (var model in itemsToUpdate)
            {
                var existingItem = Subcomments.First(i => i.Comment.Id == model.Id);
                var existingItemModel = existingItem.Comment;

                // Only a change in creation date or opinion triggers a replacement; a changed
                // message alone leaves the existing row as it is.
                if (existingItemModel.CreatedDate != model.CreatedDate
                    || existingItemModel.UserOpinion.UserLiked != model.UserOpinion.UserLiked
                    || existingItemModel.UserOpinion.UserDisliked != model.UserOpinion.UserDisliked
                    || existingItemModel.UserOpinion.LikesCount != model.UserOpinion.LikesCount
                    || existingItemModel.UserOpinion.DislikesCount != model.UserOpinion.DislikesCount)
                {
                    var updatedCommentCell = PrepareCommentItem(model);
                    // The index is taken before the Remove so the new cell goes back into the same
                    // slot.
                    var index = Subcomments.IndexOf(existingItem);

                    Subcomments.Remove(existingItem);
                    Subcomments.Insert(index, updatedCommentCell);
                }
            }

            var itemsToInsert = newItems.Items.Where(i => !existingItemIds.Contains(i.Id.ToString()));

            foreach (var comment in itemsToInsert)
            {
                var commentCell = PrepareCommentItem(comment);
                _insertionStrategy.InsertSorted(Subcomments, commentCell);
            }

            Subcomments.SupressNotification = false;

            // The server's HasNext decides whether "view more" is offered after a merge.
            HasMoreItemsToLoad = newItems.HasNext;
            ShouldShowViewMore = HasMoreItemsToLoad;

            OnDataLoaded?.Invoke();
        }

        /// <summary>
        /// Stamps the model with the current tab phase, builds its cell and wires the cell's edit
        /// and delete events to this view model.
        /// </summary>
        private CommentCellViewModel PrepareCommentItem(GenericCommentDetails model)
        {
            model.Stage = CurrentTabPhase;
            var viewModel = new CommentCellViewModel(
                _navigationService,
                _commentsService,
                _userContext,
                _userDialogs,
                _opinionService,
                model,
                _challengeItem,
                CurrentTabPhase);

            viewModel.OnEditComment += EditComment;
            viewModel.OnDeleteComment += DeleteComment;

            return viewModel;
        }

        /// <summary>
        /// Guarded by IsLoading so overlapping reloads are dropped. It loads the current user
        /// first, so Post works afterwards. It then fills the list from the first page without
        /// pulling from the server, and finally merges the server's first page through
        /// RefreshComments. While it runs, IsLoadingData is also set, which makes LoadMore return
        /// early.
        /// </summary>
        private async Task ReloadData()
        {
            if (IsLoading)
            {
                return;
            }

            IsLoading = true;
            IsLoadingData = true;
            CurrentUser = await _userProfileService.GetUserInfoAsync(_userContext.UID);

            await LoadData(0, DefaultPageSize, false, false);
            await RefreshComments();

            IsLoadingData = false;
            IsLoading = false;
        }

        /// <summary>
        /// The wake-up handler is attached only while the view is visible and detached in
        /// ViewDisappeared, so a hidden page does not reload.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            _refreshDataService.OnSystemWakeUp += SystemWakesUpHandler;
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            _refreshDataService.OnSystemWakeUp -= SystemWakesUpHandler;
        }

        /// <summary>
        /// async void event handler: reloads only when the device is on Wi-Fi and the app service
        /// answers.
        /// </summary>
        private async void SystemWakesUpHandler()
        {
            var connection = _connectivity.IsConnectedAndWiFi
                             && await _connectivity.IsAppServiceReachable();

            if (connection)
            {
                await ReloadData();
            }
        }

        #endregion

        #region IMvxViewModel implementation

        /// <summary>
        /// Must run before Initialize, because every load reads Comment, _challengeItem and
        /// CurrentTabPhase set here.
        /// </summary>
        public override void Prepare(Tuple<GenericChallengeItem, GenericCommentDetails, bool, ChallengePhases> parameter)
        {
            base.Prepare(parameter);
            _challengeItem = parameter.Item1;
            Comment = parameter.Item2;
            // Baselines exclude the user's own vote. Example: LikesCount 3 with UserLiked true
            // gives 2; with UserLiked false it stays 3.
            _initialLikesCount = Comment.UserOpinion.UserLiked ? Comment.UserOpinion.LikesCount - 1 : Comment.UserOpinion.LikesCount;
            _initialDislikesCount = Comment.UserOpinion.UserDisliked ? Comment.UserOpinion.DislikesCount - 1 : Comment.UserOpinion.DislikesCount;

            _shouldOpenKeyboard = parameter.Item3;         
            CurrentTabPhase = parameter.Item4;
            // Reset on every Prepare, so the like getters report the model's state unless it is
            // set again later.
            NeedJoinToChallengeIfNotContributor = false;
            // The same closed-challenge or linked-idea test also makes SendLike and SendDislike
            // return early.
            if (_challengeItem.IsParentChallengeClosed
                || (_challengeItem is IdeaExtendedDetails && (_challengeItem as IdeaExtendedDetails).IsLinkedIdea))
            {
                LikeDislikeCommentIdeaContainerHidden = true;
            }

            _dataRefreshKey = $"#comment#_{Comment.Id}";
            // Going through the property setter also sets IsPostEnabled to false.
            Message = string.Empty;
        }

        /// <summary>
        /// Loads a page of replies starting at offset start. A call with start 0 always runs and
        /// clears the list; a later page is skipped once the server has said there is nothing more.
        /// Each reply is inserted at index 0, so a page A,B,C shows as C,B,A, and every later page
        /// goes on top of the earlier ones.
        /// </summary>
        private async Task LoadData(int start = 0, int count = 10, bool pullFromServer = false, bool updateViewMore = false)
        {
            if (!HasMoreItemsToLoad && start != 0)
            {
                return;
            }

            var comments = await _commentsService.GetSubcommentsAsync(
                CurrentTabPhase, Comment.Id.ToString(),
                start, count, pullFromServer);

            if (start == 0)
            {
                Subcomments.Clear();
            }

            HasMoreItemsToLoad = comments.HasNext;

            Subcomments.SupressNotification = true;
            foreach (var subcomment in comments.Items)
            {
                // Replies take the parent comment's stage here, whereas PrepareCommentItem uses
                // the tab phase.
                subcomment.Stage = Comment.Stage;
                var subcommentCell = new CommentCellViewModel(
                    _navigationService,
                    _commentsService,
                    _userContext,
                    _userDialogs,
                    _opinionService,
                    subcomment,
                    _challengeItem,
                    CurrentTabPhase);
                subcommentCell.OnEditComment += EditComment;
                subcommentCell.OnDeleteComment += DeleteComment;
                Subcomments.Insert(0, subcommentCell);
            }
            Subcomments.SupressNotification = false;

            OnDataLoaded?.Invoke();

            if (updateViewMore)
            {
                // Only callers that pass updateViewMore move the "view more" flag; the first load
                // in ReloadData leaves it to RefreshComments.
                ShouldShowViewMore = HasMoreItemsToLoad;
            }

            if (pullFromServer)
            {
                _refreshDataService.UpdateRefreshTime(_dataRefreshKey);
            }
        }

        /// <summary>
        /// Uses the current row count as the server offset. Example: 10 rows loaded asks for items
        /// 10 to 19. IsLoadingData drops repeated taps while a page is loading.
        /// </summary>
        public async Task LoadMore()
        {
            if (IsLoadingData)
            {
                return;
            }

            IsLoadingData = true;
            await LoadData(Subcomments.Count, DefaultPageSize, false, true);
            IsLoadingData = false;
        }

        #endregion

        #region Commands

        

        /// <summary>
        /// Updates the UI before the server call. It first clears any dislike back to its baseline,
        /// then toggles the like between the baseline and the baseline plus one, so like and
        /// dislike never both show. The call is skipped for closed challenges, linked ideas, users
        /// who must join first, or while another vote is in flight.
        /// </summary>
        public ICommand SendLike => new MvxCommand(async () =>
        {
            if (_challengeItem.IsParentChallengeClosed 
                || (_challengeItem is IdeaExtendedDetails && (_challengeItem as IdeaExtendedDetails).IsLinkedIdea))
            {
                return;
            }

            if (_isLikeBlockLocked)
            {
                return;
            }
            
            if (NeedJoinToChallengeIfNotContributor)
            {
                return;
            }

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

            await _opinionService.SendLike(Comment);

            _isLikeBlockLocked = false;

            // The challenge id comes from SuggestionDetails in the Learn phase and from
            // IdeaExtendedDetails otherwise.
            _analyticProvider.Log("Comment like changed",
                new Dictionary<string, string>
                {
                    {
                        "Challenge Id",
                        CurrentTabPhase == ChallengePhases.Learn
                            ? (_challengeItem as SuggestionDetails).ChallengeId.ToString()
                            : (_challengeItem as IdeaExtendedDetails).ChallengeId.ToString()
                    },
                    { "Challenge item Id", _challengeItem.Id.ToString() },
                    { "Comment Id", Comment.Id.ToString() },
                    { "Is liked", IsCommentLiked.ToString() },
                    { "Phase", CurrentTabPhase.ToString() },
                });
        });

        /// <summary>
        /// Mirror of SendLike: it clears any like to its baseline, then toggles the dislike between
        /// its baseline and the baseline plus one, under the same guards and lock.
        /// </summary>
        public ICommand SendDislike => new MvxCommand(async () =>
        {
            if (_challengeItem.IsParentChallengeClosed 
                || (_challengeItem is IdeaExtendedDetails && (_challengeItem as IdeaExtendedDetails).IsLinkedIdea))
            {
                return;
            }

            if (_isLikeBlockLocked)
            {
                return;
            }
            
            if (NeedJoinToChallengeIfNotContributor)
            {
                return;
            }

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

            _analyticProvider.Log("Comment dislike changed",
                new Dictionary<string, string>
                {
                    {
                        "Challenge Id",
                        CurrentTabPhase == ChallengePhases.Learn
                            ? (_challengeItem as SuggestionDetails).ChallengeId.ToString()
                            : (_challengeItem as IdeaExtendedDetails).ChallengeId.ToString()
                    },
                    { "Challenge item Id", _challengeItem.Id.ToString() },
                    { "Comment Id", Comment.Id.ToString() },
                    { "Is disliked", IsCommentDisliked.ToString() },
                    { "Phase", CurrentTabPhase.ToString() },
                });
        });

        /// <summary>
        /// Drops a second Post while the first is waiting for the server.
        /// </summary>
        private bool _isPosting;

        /// <summary>
        /// Builds the reply locally from CurrentUser and the trimmed Message, sends it, stores the
        /// returned id and appends the cell. It then bumps the parent's child count, clears the
        /// input and invokes the view's callback.
        /// </summary>
        public ICommand Post => new MvxCommand<Action>(async (action) =>
        {
            if (_isPosting || CurrentUser == null)
            {
                return;
            }

            _isPosting = true;

            // The concrete comment type follows the challenge item's type, while the id assignment
            // below follows the tab phase.
            var newSubcomment = _challengeItem is SuggestionDetails
                ? new SuggestionCommentDetails() as GenericCommentDetails
                : new IdeaCommentDetails() as GenericCommentDetails;

            newSubcomment.CreatorDetails = new UserProfile
            {
                Id = new Guid(_userContext.UID),
                FirstName = CurrentUser.FirstName,
                LastName = CurrentUser.LastName,
                ProfileImageUrl = CurrentUser.ProfileImageUrl,
            };

            newSubcomment.UserOpinion = new UserOpinion();
            // Normalised so the server receives the text in exactly one paragraph pair (see
            // TrimHtmlText).
            newSubcomment.Message = TrimHtmlText(Message);
            newSubcomment.ChildCommentsCount = 0;
            newSubcomment.CreatedDate = DateTime.Now;
            newSubcomment.Stage = Comment.Stage;
            newSubcomment.ParentId = Comment.Id;

            if (CurrentTabPhase == ChallengePhases.Learn)
            {
                (newSubcomment as SuggestionCommentDetails).SuggestionId = _challengeItem.Id;
            }
            else
            {
                (newSubcomment as IdeaCommentDetails).IdeaId = _challengeItem.Id;
            }

            var commentCell = new CommentCellViewModel(
                _navigationService,
                _commentsService,
                _userContext,
                _userDialogs,
                _opinionService,
                newSubcomment,
                _challengeItem,
                CurrentTabPhase);

            commentCell.OnEditComment += EditComment;
            commentCell.OnDeleteComment += DeleteComment;

            // The id is known only after the server call; the cell already holds this model.
            commentCell.Comment.Id = await _commentsService.AddNewItemAsync(
                newSubcomment, CurrentTabPhase, _challengeItem.Id.ToString());

            // Appended at the end rather than placed through the sorted insertion strategy.
            Subcomments.Add(commentCell);
            var parentComment = Comment;
            parentComment.ChildCommentsCount = ++parentComment.ChildCommentsCount;
            Message = string.Empty;
            OnCommentSet?.Invoke(Message);
            action?.Invoke();
            _isPosting = false;
           
            _analyticProvider.Log("Reply posted",
                new Dictionary<string, string>
                {
                    {
                        "Challenge Id",
                        CurrentTabPhase == ChallengePhases.Learn
                            ? (_challengeItem as SuggestionDetails).ChallengeId.ToString()
                            : (_challengeItem as IdeaExtendedDetails).ChallengeId.ToString()
                    },
                    { "Challenge item Id", _challengeItem.Id.ToString() },
                    { "Comment Id", Comment.Id.ToString() },
                    { "Phase", CurrentTabPhase.ToString() },
                });
        });

        /// <summary>
        /// An empty, whitespace-only or placeholder draft simply closes the page. Otherwise the
        /// user is asked whether to turn it into a comment: Yes closes with Message as the result,
        /// and Cancel keeps the page open with the draft.
        /// </summary>
        public ICommand Close => new MvxCommand(async () =>
        {
            if (string.IsNullOrEmpty(Message?.Trim()) || Message == Placeholder)
            {
                await _navigationService.Close(this);
                return;
            }
            else
            {
                var confirmed = await _userDialogs.ConfirmAsync(
                    $"Continue this as a comment instead of replying to {Comment.CreatorDetails.FullName}",
                    "Make this a comment?", "Yes", "Cancel");

                if (confirmed)
                {
                    await _navigationService.Close(this, Message);
                }
            }
        });

        public ICommand ViewPrevious => new MvxCommand(async () => { await LoadMore(); });

        /// <summary>
        /// Writes the trimmed edit text into the reply picked by EditComment, sends it, then leaves
        /// edit mode and tells the view the list and the edit are done.
        /// </summary>
        public ICommand Update => new MvxCommand<Action>(async (action) =>
        {
            var commentToUpdate = Subcomments.SingleOrDefault(c => c.Comment.Id.ToString() == _subcommentForEditId);
            commentToUpdate.Message = TrimHtmlText(SubcommentForEdit);

            await _commentsService.UpdateItemAsync(commentToUpdate.Comment, CurrentTabPhase);
            ClearEditing(action);
            OnDataLoaded?.Invoke();
            OnEditCompleted?.Invoke();

            _analyticProvider.Log("Reply updated",
                new Dictionary<string, string>
                {
                    {
                        "Challenge Id",
                        CurrentTabPhase == ChallengePhases.Learn
                            ? (_challengeItem as SuggestionDetails).ChallengeId.ToString()
                            : (_challengeItem as IdeaExtendedDetails).ChallengeId.ToString()
                    },
                    { "Challenge item Id", _challengeItem.Id.ToString() },
                    { "Comment Id", Comment.Id.ToString() },
                    { "Reply id", _subcommentForEditId },
                    { "Phase", CurrentTabPhase.ToString() },
                });
        });

        /// <summary>
        /// Leaves edit mode without sending anything; the reply keeps its text.
        /// </summary>
        public ICommand CloseUpdate => new MvxCommand<Action>(action => { ClearEditing(action); });

        public ICommand ReloadSubComments => new MvxCommand(async () => { await ReloadData(); });

        /// <summary>
        /// Reloads the first page from the server only when the app service is reachable. Callback
        /// runs in both cases, so the view can always end its refresh indicator.
        /// </summary>
        public async Task RefreshSubCommentsAsync(Action Callback)
        {
            if (await _connectivity.IsAppServiceReachable())
            {
                await LoadData(0, DefaultPageSize, true, true);
            }

            Callback.Invoke();
        }

        #endregion

        #region Private properties

        private bool _isPostEnabled;
        private bool _isUpdateEnabled;
        private bool _isEdit;
        private bool _hasMoreItemsToLoad;
        private bool _shouldShowViewMore;
        private bool _isLoading;
        private bool _isLoadingData;
        private string _message;
        private bool _needJoinToChallenge;
        private string _subcommentForEdit;
        private bool _collapsed;
        private ChallengePhases _currentTabPhase;
        private string _searchKey;

        #endregion

        #region Private properties helpers

        /// <summary>
        /// Enables Post only when text remains after removing paragraph tags and non-breaking
        /// spaces. Example: "&lt;p&gt;&amp;nbsp;&lt;/p&gt;" becomes "" and disables it;
        /// "&lt;p&gt;Hi&lt;/p&gt;" becomes "Hi" and enables it.
        /// </summary>
        private void UpdatePostEnabled()
        {
            if (Message != null)
            {
                var text = pRegex.Replace(Message, "");
                text = whiteSpaceRegex.Replace(text, "");                
                IsPostEnabled = !string.IsNullOrEmpty(text.Trim());
            }
            else
            {
                IsPostEnabled = false;
            }
        }

        /// <summary>
        /// The id must match exactly one reply, because Single throws on zero or several matches.
        /// The current text becomes both the baseline and the edit buffer, so Update starts
        /// disabled, and every cell is switched into edit mode.
        /// </summary>
        private void EditComment(string id)
        {
            _subcommentForEditId = id;
            _originalMessage = Subcomments.Single(c => c.Comment.Id.ToString() == id).Message;
            SubcommentForEdit = _originalMessage;

            OnEditCommentSet?.Invoke(SubcommentForEdit);

            IsEdit = true;
            SetEditMode(IsEdit);

            OnEditComment?.Invoke();
        }

        /// <summary>
        /// After confirmation, the reply is removed from the list before the server delete is
        /// awaited, and the parent's child count is decreased by one.
        /// </summary>
        private async void DeleteComment(string id)
        {
            if (await _userDialogs.ConfirmAsync(
                "This reply will be no longer available.",
                "Delete Reply", "Delete", "Cancel"))
            {
                var commentToDelete = Subcomments.SingleOrDefault(c => c.Comment.Id.ToString() == id);
                Subcomments.Remove(commentToDelete);
                await _commentsService.DeleteItemAsync(commentToDelete.Comment.Id.ToString(), CurrentTabPhase);
                Comment.ChildCommentsCount = --Comment.ChildCommentsCount;

                OnDataLoaded?.Invoke();

                _analyticProvider.Log("Reply deleted",
                    new Dictionary<string, string>
                    {
                        {
                            "Challenge Id",
                            CurrentTabPhase == ChallengePhases.Learn
                                ? (_challengeItem as SuggestionDetails).ChallengeId.ToString()
                                : (_challengeItem as IdeaExtendedDetails).ChallengeId.ToString()
                        },
                        { "Challenge item Id", _challengeItem.Id.ToString() },
                        { "Comment Id", Comment.Id.ToString() },
                        { "Reply id", id },
                        { "Phase", CurrentTabPhase.ToString() },
                    });
            }
        }

        /// <summary>
        /// Runs the view's action first, then resets the editing state. Setting SubcommentForEdit
        /// to null also disables Update.
        /// </summary>
        private void ClearEditing(Action action)
        {
            action?.Invoke();

            _subcommentForEditId = null;
            _originalMessage = null;
            SubcommentForEdit = null;

            OnEditCommentSet?.Invoke(SubcommentForEdit);

            IsEdit = false;
            SetEditMode(IsEdit);
        }

        /// <summary>
        /// Marks every loaded reply, so edit mode applies to the whole list.
        /// </summary>
        private void SetEditMode(bool value)
        {
            foreach (var comment in Subcomments)
            {
                comment.IsEditMode = value;
            }
        }

        /// <summary>
        /// Compares both texts without paragraph tags and non-breaking spaces. Example: original
        /// "&lt;p&gt;Hi&lt;/p&gt;" and edit "&lt;p&gt;Hi&amp;nbsp;&lt;/p&gt;" both reduce to "Hi",
        /// so Update stays disabled.
        /// </summary>
        private void UpdateIsUpdateEnabled()
        {
            if(SubcommentForEdit != null)
            {
                var text = pRegex.Replace(SubcommentForEdit, "");
                text = whiteSpaceRegex.Replace(text, "");
                var original = whiteSpaceRegex.Replace(pRegex.Replace(_originalMessage ?? string.Empty, ""), "").Trim();
                IsUpdateEnabled = text.Trim() != original && text.Trim() != String.Empty;
            }
            else
            {
                IsUpdateEnabled = false;
            }
        }

        /// <summary>
        /// Example: "&lt;p&gt;&amp;nbsp;&lt;/p&gt;&lt;p&gt;Hello&lt;/p&gt;  " loses its trailing
        /// spaces, then its leading empty paragraph, then its outer tags, giving "Hello", which is
        /// wrapped back as "&lt;p&gt;Hello&lt;/p&gt;". Inner tags such as "a&lt;/p&gt;&lt;p&gt;b"
        /// are kept.
        /// </summary>
        private string TrimHtmlText(string text)
        {
            text = text.TrimEnd();
            text = whiteSpaceTrim.Replace(text, string.Empty);
            text = enterTrim.Replace(text, String.Empty);
            text = pTrimRegex.Replace(text, String.Empty);
            text = text.Insert(0, "<p>");
            text = text.Insert(text.Length, "</p>");
            return text;
        }

        #endregion
    }
}
