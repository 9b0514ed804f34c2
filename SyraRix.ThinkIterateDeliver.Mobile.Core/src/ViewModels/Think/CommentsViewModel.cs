/*
 * Shows and edits the first-level comment thread of a challenge item (an idea or a suggestion).
 * Comments are fetched page by page from the comment service, wrapped in CommentCellViewModel
 * cells, and kept in the Comments collection. Prepare reads the navigation tuple and Initialize
 * runs ReloadData. ReloadData loads the current user, rebuilds the list through LoadData, then
 * merges a server fetch through RefreshComments. Later appearances, reconnections and system
 * wake-ups refresh the list again. Cells raise edit, delete and return-with-message events that
 * drive edit mode, deletion and the composer text, and a static semaphore serializes the mention
 * searches started by SearchKey.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.LikesDislikes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Comments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Mentions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Suggestion;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Comments;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think {

    /// <summary>
    /// The navigation tuple carries, in order: the challenge item, whether to open the keyboard on
    /// start, the phase, a comment id to scroll to, a reply id, and whether to navigate to that
    /// reply.
    /// </summary>
    public class CommentsViewModel : BaseViewModel<Tuple<GenericChallengeItem, bool, ChallengePhases, string, string, bool>>, ICommentsListPage {

        /// <summary>
        /// Only stores services and sets starting flags; no data is fetched until Initialize runs
        /// after Prepare.
        /// </summary>
        public CommentsViewModel(IMvxNavigationService navigationService, IChallengeCommentService commentsService,
                                 IUserContext userContext,
                                 IUserProfileService userProfileService, IDialogService userDialogs,
                                 IConnectivityService connectivityService, IChallengeIdeaService challengeIdeaService, IChallengeSuggestionService challengeSuggestionService,
                                 IRefreshDataService refreshDataService, IOpinionService opinionService, IMentionsService mentionsService)
            : base(navigationService) {

            _commentsService = commentsService;
            _navigationService = navigationService;
            _userContext = userContext;
            _userProfileService = userProfileService;
            _userDialogs = userDialogs;
            _connectivityService = connectivityService;
            _challengeIdeaService = challengeIdeaService;
            _challengeSuggestionService = challengeSuggestionService;
            _refreshDataService = refreshDataService;
            _opinionService = opinionService;
            _mentionsService = mentionsService;
            
            Comments = new ExtendedObservableCollection<CommentCellViewModel>();
            SearchUsers = new ExtendedObservableCollection<UserProfileShortModel>();
            // UpdateComments uses this strategy to place newly fetched comments in sorted position
            // instead of appending them.
            _insertionStrategy = new InsertSortedCommentStrategy();
            HasMoreItemsToLoad = true;
            EverythingIsOk = true;
            // Makes the first ViewAppearing skip its refresh, because Initialize already loads the
            // data.
            _isFirstAppearing = true;
            NeedShowMessageAboutDontLoadedComments = false;
        }

        /// <summary>
        /// Raised by Initialize when the keyboard was requested, by ViewAppeared after a cell
        /// returned with a message, and by the WriteComment command.
        /// </summary>
        public event Action OnShouldOpenKeyboard;

        public event Action OnEditComment;

        public event Action OnDataLoaded;

        /// <summary>
        /// Raised after each refresh on a later appearance; every cell built here subscribes a
        /// handler that refreshes its subcomment count.
        /// </summary>
        public event Action OnBackFromSubcomments;

        public event Action OnEditCompleted;

        public event Action OnSystemWakesUp;

        /// <summary>
        /// Receives the index that IndexOf reports for the comment whose id matches _itemId, after
        /// each successful load.
        /// </summary>
        public event Action<int> OnItemFound;

        public event Action<string> OnCommentSet;

        public event Action<string> OnEditCommentSet;

        public bool NeedJoinToChallengeIfNotContributor { get; set; }

        public ExtendedObservableCollection<CommentCellViewModel> Comments { get; private set; }

        public ExtendedObservableCollection<UserProfileShortModel> SearchUsers { get; private set; }

        public GenericChallengeItem ChallengeItem {
            get => _challengeItem;
            private set => SetProperty(ref _challengeItem, value);
        }

        public override void Prepare(Tuple<GenericChallengeItem, bool, ChallengePhases, string, string, bool> parameter) {
            base.Prepare(parameter);
            ChallengeItem = parameter.Item1;
            // The null-conditional yields null for a missing item, so the reactions container is
            // hidden when there is no challenge id text.
            LikeDislikeCommentIdeaContainerHidden = string.IsNullOrEmpty(ChallengeItem?.ChallengeId.ToString());
            _shouldOpenKeyboard = parameter.Item2;
            CurrentTabPhase = parameter.Item3;
            _itemId = parameter.Item4;
            _replyId = parameter.Item5;
            _navigateToReply = parameter.Item6;
            // Key under which the refresh service records when this item's comments were last
            // pulled from the server, for example "#challengeItem#_42" for an item with Id 42.
            _dataRefreshKey = $"#challengeItem#_{ChallengeItem.Id}";


            // Because && binds tighter than ||, the cast runs only when the item is an
            // IdeaExtendedDetails. Clearing _shouldOpenKeyboard here stops Initialize from opening
            // the keyboard for closed or linked items.
            if (ChallengeItem.IsParentChallengeClosed || ChallengeItem is IdeaExtendedDetails && ((IdeaExtendedDetails) ChallengeItem).IsLinkedIdea) {
                LikeDislikeCommentIdeaContainerHidden = true;
                _shouldOpenKeyboard = false;
            }
        }

        /// <summary>
        /// Fetches only the first DefaultPageSize comments with pullFromServer true and merges them
        /// through UpdateComments. Older comments that LoadMore added are not in this result, so
        /// UpdateComments removes them.
        /// </summary>
        private async Task RefreshComments() {
            await UpdateParentChallengeItem();

            VirtualizationResult<GenericCommentDetails> commentsResult =
                await _commentsService.GetFirstLevelComments(CurrentTabPhase, ChallengeItem.Id.ToString(), 0, DefaultPageSize, true);

            UpdateComments(commentsResult);
        }

        private async Task UpdateParentChallengeItem() {

            switch (CurrentTabPhase) {
            }
        }

        private void UpdateComments(VirtualizationResult<GenericCommentDetails> newItems) {
            // Suppresses change notifications while cells are removed, replaced and inserted; they
            // are turned back on after all three passes.
            Comments.SupressNotification = true;

            // Ids are compared as strings. With cells {1,2,3} and a fetched page {2,3,4}, cell 1
            // is removed, cells 2 and 3 are checked for changes, and 4 is inserted in sorted
            // position.
            var newItemIds = newItems.Items.Select(i => i.Id.ToString());
            // Remove deleted items.
            List<CommentCellViewModel> removedCells = Comments.Where(i => !newItemIds.Contains(i.Comment.Id.ToString())).ToList();
            if (removedCells.Any()) {
                Comments.RemoveRange(removedCells);
            }
   
            // This query is lazy, so each Contains call sees Comments as it is at that moment. As
            // a result, an id repeated within the fetched page is inserted once and then treated
            // as existing.
            var existingItemIds = Comments.Select(i => i.Comment.Id.ToString());
            // Update existing item only user reaction were changed to not have to rerender all items.
            foreach (GenericCommentDetails model in newItems.Items.Where(i => existingItemIds.Contains(i.Id.ToString()))) {
                CommentCellViewModel currentCell = Comments.First(i => i.Comment.Id == model.Id);
                GenericCommentDetails comment = currentCell.Comment;
                // Only the creation date and reaction fields are compared; a cell whose Message
                // alone differs is left in place.
                if (comment.CreatedDate != model.CreatedDate ||
                    comment.UserOpinion.UserLiked != model.UserOpinion.UserLiked ||
                    comment.UserOpinion.UserDisliked != model.UserOpinion.UserDisliked ||
                    comment.UserOpinion.LikesCount != model.UserOpinion.LikesCount ||
                    comment.UserOpinion.DislikesCount != model.UserOpinion.DislikesCount) {
                    // The replacement is built through PrepareCommentItem so it gets fresh
                    // handlers. It takes the old index, which keeps the list order stable. The old
                    // cell's subcomment handler unsubscribes itself the next time
                    // OnBackFromSubcomments fires, because that cell is no longer in Comments.
                    CommentCellViewModel updatedCell = PrepareCommentItem(model);
                    int currentIndex = Comments.IndexOf(currentCell);
                    Comments.Remove(currentCell);
                    Comments.Insert(currentIndex, updatedCell);
                }
            }

            // Insert new items in sorted order.
            foreach (var i in newItems.Items.Where(i => !existingItemIds.Contains(i.Id.ToString()))) {
                var cell = PrepareCommentItem(i);
                _insertionStrategy.InsertSorted(Comments, cell);
            }

            Comments.SupressNotification = false;

            HasMoreItemsToLoad = newItems.HasNext;
            // The "View more" link is hidden whenever the offline message is shown, even if the
            // page reports more items.
            NeedShowMessageAboutDontLoadedComments = NeedShowMessageAbountNotLoadingComments();
            ShouldShowViewMore = HasMoreItemsToLoad && !NeedShowMessageAboutDontLoadedComments;
            OnDataLoaded?.Invoke();
        }

        private CommentCellViewModel PrepareCommentItem(GenericCommentDetails model) {
            // Stamps the current phase on the model before the cell is built, so the cell and any
            // later service calls use the same stage.
            model.Stage = CurrentTabPhase;
            var commentCell = new CommentCellViewModel(_navigationService, _commentsService, _userContext,
                                                       _userDialogs, _opinionService, model, ChallengeItem, CurrentTabPhase);
            commentCell.OnReturnWithMessage += OpenEdit;
            commentCell.OnEditComment += EditComment;
            commentCell.OnDeleteComment += DeleteComment;
            // The delegate is declared as null first so the lambda can refer to itself and remove
            // its own subscription once its cell leaves Comments.
            Action refreshSubcomments = null;
            refreshSubcomments = async () => {
                if (!Comments.Contains(commentCell)) {
                    OnBackFromSubcomments -= refreshSubcomments;
                    return;
                }
                await commentCell.RefreshSubcommentsCount();
            };
            OnBackFromSubcomments += refreshSubcomments;

            return commentCell;
        }

        /// <summary>
        /// The IsLoading guard drops overlapping reloads from Initialize, wake-up and reconnection.
        /// The finally block resets both flags even when fetching user info or the server refresh
        /// throws; those exceptions still reach the caller.
        /// </summary>
        private async Task ReloadData() {
            if (IsLoading) {
                return;
            }

            IsLoading = true;
            IsLoadingData = true;
            try {
                // Post does nothing while CurrentUser is null, so posting becomes possible only
                // after this lookup succeeds.
                CurrentUser = await _userProfileService.GetUserInfoAsync(_userContext.UID);
                // LoadData rebuilds the list with pullFromServer false, then RefreshComments
                // merges a server fetch without clearing the cells already shown.
                await LoadData();
                await RefreshComments();
            }
            finally {
                IsLoadingData = false;
                IsLoading = false;
            }
        }

        /// <summary>
        /// On later appearances, such as coming back from a subcomment page, comments are merged
        /// again and OnBackFromSubcomments then lets each remaining cell refresh its subcomment
        /// count. Errors are only logged here. Setting IsLoading directly makes a ReloadData
        /// started meanwhile return early.
        /// </summary>
        public override async void ViewAppearing() {
            base.ViewAppearing();
            if (!_isFirstAppearing) {
                IsLoading = true;
                IsLoadingData = true;
                try {
                    await RefreshComments();
                }
                catch (Exception ex) {
                    Logger.LogError(ex);
                }
                finally {
                    IsLoading = false;
                    IsLoadingData = false;
                }
                OnBackFromSubcomments?.Invoke();
            }
            else {
                _isFirstAppearing = false;
            }
        }

        public override async void ViewAppeared() {
            base.ViewAppeared();
            if (_isPostUnavailable) {
                await _userDialogs.ShowAlertAsync(null, "This post is already unavailabe.");
                await _navigationService.Close(this);
            }

            // Set by OpenEdit when a cell returns with a message; the keyboard is opened once and
            // the flag is cleared.
            if (_isReturnWithMessage) {
                OnShouldOpenKeyboard?.Invoke();
                _isReturnWithMessage = false;
            }

            // Subscribed on appear and removed in ViewDisappeared, so the handlers run only while
            // the page is visible and are not attached twice across appearances.
            _refreshDataService.OnSystemWakeUp += SystemWakesUpHandler;
            _connectivityService.ConnectionTypeChangedEventHandler += ConnectivityChangedHandler;
        }

        public override void ViewDisappeared() {
            base.ViewDisappeared();
            _refreshDataService.OnSystemWakeUp -= SystemWakesUpHandler;
            _connectivityService.ConnectionTypeChangedEventHandler -= ConnectivityChangedHandler;
        }

        /// <summary>
        /// An async void wrapper that fits the event signature and hands the work to
        /// OnConnectivityChanged.
        /// </summary>
        private async void ConnectivityChangedHandler(object sender, ConnectionTypeChangedEventArgs e) {
            await OnConnectivityChanged(sender, e);
        }

        private async Task OnConnectivityChanged(object sender, ConnectionTypeChangedEventArgs args) {
            // When Wi-Fi or cellular is reported without internet, waits for the connection before
            // deciding what to reload.
            if (args.ConnectionType.Any(x => x == ConnectivityType.WiFi || x == ConnectivityType.Cellular) && !args.IsConnectedToInternet) {
                await _connectivityService.WaitWhileWifiInternetConnectionWillBeAvailable();
            }

            if (_connectivityService.IsConnectedToInternet) {
                // If the offline message was showing, the flag is cleared and a full reload runs;
                // otherwise the current list is merged with a fresh first page.
                if (NeedShowMessageAboutDontLoadedComments) {
                    NeedShowMessageAboutDontLoadedComments = false;
                    await ReloadData();
                }
                else {
                    await RefreshComments();
                }
            }
        }

        /// <summary>
        /// start is an offset into the first-level comments and count is the page size. For
        /// example, LoadMore with 10 cells asks for items 10 to 19.
        /// </summary>
        private async Task LoadData(int start = 0, int count = DefaultPageSize, bool pullFromServer = false,
                                    bool updateViewMore = false) {
            // A start of 0 always proceeds, so reloads run even after the last page; later pages
            // stop once HasNext was false.
            if (!HasMoreItemsToLoad && start != 0) {
                return;
            }

            try {
                VirtualizationResult<GenericCommentDetails> newItems =
                    await _commentsService.GetFirstLevelComments(CurrentTabPhase, ChallengeItem.Id.ToString(), start, count, pullFromServer);
                // Clearing happens after the fetch, so a failed fetch leaves the previous list
                // untouched.
                if (start == 0) {
                    Comments.Clear();
                }

                HasMoreItemsToLoad = newItems.HasNext;

                Comments.SupressNotification = true;
                foreach (GenericCommentDetails i in newItems.Items) {
                    i.Stage = CurrentTabPhase;
                    var commentCell = new CommentCellViewModel(_navigationService, _commentsService, _userContext,
                                                               _userDialogs, _opinionService, i, ChallengeItem, CurrentTabPhase);
                    commentCell.OnReturnWithMessage += OpenEdit;
                    commentCell.OnEditComment += EditComment;
                    commentCell.OnDeleteComment += DeleteComment;
                    Action refreshSubcomments = null;
                    refreshSubcomments = async () => {
                        if (!Comments.Contains(commentCell)) {
                            OnBackFromSubcomments -= refreshSubcomments;
                            return;
                        }
                        await commentCell.RefreshSubcommentsCount();
                    };
                    OnBackFromSubcomments += refreshSubcomments;

                    // Each item goes to index 0, so a page [A,B,C] becomes [C,B,A], and a
                    // following page [D,E] gives [E,D,C,B,A] with the new page above the old one.
                    Comments.Insert(0, commentCell);
                }

                Comments.SupressNotification = false;
                EverythingIsOk = true;
                OnDataLoaded?.Invoke();

                NeedShowMessageAboutDontLoadedComments = NeedShowMessageAbountNotLoadingComments();
                // ReloadData passes false here and leaves this flag to RefreshComments; LoadMore
                // and RefreshCommentsAsync pass true.
                if (updateViewMore) {
                    ShouldShowViewMore = HasMoreItemsToLoad && !NeedShowMessageAboutDontLoadedComments;
                }

                // The refresh time is recorded under _dataRefreshKey only when this load came from
                // the server.
                if (pullFromServer) {
                    _refreshDataService.UpdateRefreshTime(_dataRefreshKey);
                }

                // Runs after every successful load, including LoadMore, while a comment id was
                // given and reply navigation was not requested.
                if (!string.IsNullOrEmpty(_itemId) && !_navigateToReply) {
                    int index = Comments.IndexOf(Comments.Where(x => x.Comment.Id.ToString() == _itemId).FirstOrDefault());
                    OnItemFound?.Invoke(index);
                }

                // The messenger is resolved here from the IoC container and sent the (comment id,
                // reply id) pair. The flags are not cleared, so the message is sent again on each
                // successful load.
                if (!string.IsNullOrEmpty(_replyId) && _navigateToReply) {
                    _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
                    Tuple <string, string> ids = new Tuple<string, string>(_itemId, _replyId);
                    _messenger.Publish(new Messages.NavigateToReplyMessage(ids));
                }
            }
            catch (Exception ex) {
                // Fetch and build failures are logged and only surface through EverythingIsOk
                // being false.
                Logger.LogError(ex);
                EverythingIsOk = false;
            }
        }

        private async void SystemWakesUpHandler() {
            // The connectivity check runs first so the reachability probe is skipped when not on
            // Wi-Fi; a reload happens only if both pass.
            bool canUpdateData = _connectivityService.IsConnectedAndWiFi;
            if (canUpdateData) {
                canUpdateData = await _connectivityService.IsAppServiceReachable();
            }

            if (canUpdateData) {
                await ReloadData();
            }
        }

        /// <summary>
        /// Puts a cell's returned message into the composer, tells the view, and marks that the
        /// next ViewAppeared should open the keyboard.
        /// </summary>
        private void OpenEdit(string message) {
            Comment = message;
            OnCommentSet?.Invoke(Comment);
            _isReturnWithMessage = true;
        }

        /// <summary>
        /// The IsLoadingData guard drops repeated taps. LoadData catches its own exceptions, so the
        /// flag is reset after a failure as well.
        /// </summary>
        public async Task LoadMore() {
            if (IsLoadingData) {
                return;
            }

            IsLoadingData = true;
            await LoadData(Comments.Count, pullFromServer: false, updateViewMore: true);
            IsLoadingData = false;
        }

        /// <summary>
        /// A start of 0 clears and reloads the first page. Callback must not be null, since it is
        /// invoked directly.
        /// </summary>
        public async Task RefreshCommentsAsync(Action Callback) {
            await LoadData(pullFromServer: false, updateViewMore: true);
            Callback.Invoke();
        }

        #region Data Bindings

        public string Placeholder => "Type comment and add @username";

        /// <summary>
        /// Each change recomputes IsPostEnabled, so the post button follows the composer text.
        /// </summary>
        public string Comment {
            get => _comment;
            private set {
                SetProperty(ref _comment, value);
                UpdatePostEnabled();
            }
        }

        /// <summary>
        /// Each change recomputes IsUpdateEnabled against the original message recorded by
        /// EditComment.
        /// </summary>
        public string CommentForEdit {
            get => _commentForEdit;
            set {
                SetProperty(ref _commentForEdit, value);
                UpdateIsUpdateEnabled();
            }
        }

        public bool HasMoreItemsToLoad {
            get => _hasMoreItemsToLoad;
            private set => SetProperty(ref _hasMoreItemsToLoad, value);
        }

        public bool NeedShowMessageAboutDontLoadedComments {
            get => _needShowMessageAboutDontLoadedComments;
            private set => SetProperty(ref _needShowMessageAboutDontLoadedComments, value);
        }

        public bool IsLoading {
            get => _isLoading;
            private set => SetProperty(ref _isLoading, value);
        }

        public bool IsLoadingData {
            get => _isLoadingData;
            private set => SetProperty(ref _isLoadingData, value);
        }

        public string OriginalCoverUrl { get; set; }

        public bool ShouldShowViewMore {
            get => _shouldShowViewMore;
            private set => SetProperty(ref _shouldShowViewMore, value);
        }

        public bool IsPostEnabled {
            get => _isPostEnabled;
            set => SetProperty(ref _isPostEnabled, value);
        }

        public bool IsUpdateEnabled {
            get => _isUpdateEnabled;
            set => SetProperty(ref _isUpdateEnabled, value);
        }

        public bool IsEdit {
            get => _isEdit;
            set => SetProperty(ref _isEdit, value);
        }

        public bool EverythingIsOk {
            get => _everythingIsOk;
            set => SetProperty(ref _everythingIsOk, value);
        }

        public bool LikeDislikeCommentIdeaContainerHidden { get; private set; }
        #endregion

        #region Commands

        public ICommand ShowAttachmentsCommand {
            get {
                return new MvxCommand(async () => {
                });
            }
        }

        /// <summary>
        /// Every read of the property creates a new MvxCommand that closes this page.
        /// </summary>
        public ICommand BackCommand {
            get {
                return new MvxCommand(async () => {
                    await _navigationService.Close(this);
                });
            }
        }

        /// <summary>
        /// Each change starts a mention lookup without awaiting it. The semaphore runs lookups one
        /// at a time, so the one that finishes last decides SearchUsers.
        /// </summary>
        public string SearchKey {
            get => _searchKey;
            set {
                SetProperty(ref _searchKey, value);
                LoadUsers();
            }
        }

        private async Task LoadUsers(int count = 50) {
            try {
                await _getUsersLock.WaitAsync();

                var searchFilter = new UserSearchFilter();
                searchFilter.SearchQuery = SearchKey;
                searchFilter.Pagination.Take = count;

                var userProfileService = Mvx.IoCProvider.Resolve<IUserProfileService>();
                var x = await _mentionsService.GetMentions(ChallengeItem.ChallengeId.ToString(), SearchKey, 4);

                List<UserProfileShortModel> results = new List<UserProfileShortModel>();
                // Copies only avatar, names and user id from each mention result into new models
                // for the list.
                foreach(UserProfileShortModel temp in x)
                {
                    var result = new UserProfileShortModel()
                    {
                        AvatarUrl = temp.AvatarUrl,
                        FirstName = temp.FirstName,
                        LastName = temp.LastName,
                        UserId = temp.UserId
                    };

                    results.Add(result);
                }

                // The list is cleared before notifications are suppressed, and the results are
                // then added in one batch.
                SearchUsers.Clear();
                SearchUsers.SupressNotification = true;
                foreach (UserProfileShortModel user in results) {
                    SearchUsers.Add(user);
                }
                SearchUsers.SupressNotification = false;    

            }
            catch (Exception ex) {
                Logger.LogError(ex);
            }
            finally {
                // Released in finally so a failing lookup does not block later searches.
                _getUsersLock.Release();

            }
            
        }

        /// <summary>
        /// The command parameter is an optional action run after a successful post. _isPosting
        /// drops repeated taps while a post is in progress.
        /// </summary>
        public ICommand Post {
            get {
                return new MvxCommand<Action>(async (Action action) => {
                    if (_isPosting || CurrentUser == null) {
                        return;
                    }

                    _isPosting = true;

                    GenericCommentDetails comment;
                    // The comment type follows the item type: a SuggestionDetails gets a
                    // SuggestionCommentDetails with SuggestionId, and any other item is cast to
                    // IdeaExtendedDetails and gets an IdeaCommentDetails with IdeaId.
                    if (_challengeItem is SuggestionDetails) {
                        comment = new SuggestionCommentDetails();
                    }
                    else {
                        comment = new IdeaCommentDetails();
                    }
                    comment.CreatorDetails = new UserProfile();
                    // CurrentUser.UserId must be a valid Guid string, or this constructor throws
                    // FormatException.
                    comment.CreatorDetails.Id = new Guid(CurrentUser.UserId);
                    if (_challengeItem is SuggestionDetails) {
                        (comment as SuggestionCommentDetails).SuggestionId = (_challengeItem as SuggestionDetails).Id;
                    }
                    else {
                        (comment as IdeaCommentDetails).IdeaId = (_challengeItem as IdeaExtendedDetails).Id;
                    }

                    comment.CreatorDetails.FirstName = CurrentUser.FirstName;
                    comment.CreatorDetails.LastName = CurrentUser.LastName;
                    comment.CreatorDetails.ProfileImageUrl = CurrentUser.ProfileImageUrl;
                    // The text is normalized to one paragraph-wrapped HTML string (see
                    // TrimHtmlText) before it is sent.
                    comment.Message = TrimHtmlText(Comment);
                    comment.ChildCommentsCount = 0;
                    comment.CreatedDate = DateTime.Now;
                    comment.Stage = CurrentTabPhase;
                    comment.UserOpinion = new UserOpinion();

                    // The cell is built before the server call; unlike cells from
                    // PrepareCommentItem, it gets no OnBackFromSubcomments handler.
                    var commentCell = new CommentCellViewModel(_navigationService, _commentsService, _userContext, _userDialogs, _opinionService, comment, ChallengeItem, CurrentTabPhase);
                    commentCell.OnReturnWithMessage += OpenEdit;
                    commentCell.OnEditComment += EditComment;
                    commentCell.OnDeleteComment += DeleteComment;

                    var newCommentId = await _commentsService.AddNewItemAsync(comment, CurrentTabPhase, ChallengeItem.Id.ToString());

                    // The id returned by the service replaces the local one, so later edits and
                    // deletes can find this cell by id.
                    if (!string.IsNullOrEmpty(newCommentId.ToString())) {
                        commentCell.Comment.Id = newCommentId;
                    }

                    // The new cell is appended at the end. The count is raised so
                    // NeedShowMessageAbountNotLoadingComments and other readers of CommentsCount
                    // stay in step; DeleteComment lowers it again.
                    Comments.Add(commentCell);
                    ChallengeItem.CommentsCount++;

                    // We show new comment, so we assume that there is no more comments to load anymore.
                    NeedShowMessageAboutDontLoadedComments = false;
                    Comment = string.Empty;
                    OnCommentSet?.Invoke(Comment);

                    action?.Invoke();

                    _isPosting = false;

                    _analyticProvider.Log("Comment posted", new Dictionary<string, string> {
                        {"Challenge Id", (_challengeItem is IdeaExtendedDetails ? ((IdeaExtendedDetails) _challengeItem).ChallengeId.ToString() : ((SuggestionDetails) _challengeItem).ChallengeId.ToString())},
                        {"Challenge item Id", ChallengeItem.Id.ToString()},
                        {"Phase", CurrentTabPhase.ToString()},
                    });
                });
            }
        }

        /// <summary>
        /// Loads the next page at offset Comments.Count; LoadData puts it at the top of the list.
        /// </summary>
        public ICommand ViewPrevious {
            get {
                return new MvxCommand(async () => {
                    await LoadMore();
                });
            }
        }

        public ICommand WriteComment {
            get {
                return new MvxCommand(() => {
                    OnShouldOpenKeyboard?.Invoke();
                });
            }
        }

        public ICommand Update {
            get {
                return new MvxCommand<Action>(async (Action action) => {
                    // Requires edit mode to be active with the edited cell still in Comments,
                    // since a missing match leaves comment null and the next line dereferences it.
                    CommentCellViewModel comment = Comments.SingleOrDefault(c => c.Comment.Id.ToString() == _commentForEditId);
                    comment.Message = TrimHtmlText(CommentForEdit);
                    await _commentsService.UpdateItemAsync(comment.Comment, CurrentTabPhase);
                    // Editing is cleared before OnDataLoaded and OnEditCompleted, so the view sees
                    // edit mode already off.
                    ClearEditing(action);
                    OnDataLoaded?.Invoke();
                    OnEditCompleted?.Invoke();

                    _analyticProvider.Log("Comment updated", new Dictionary<string, string> {
                        {"Challenge Id", (_challengeItem is IdeaExtendedDetails ? ((IdeaExtendedDetails) _challengeItem).ChallengeId.ToString() : ((SuggestionDetails) _challengeItem).ChallengeId.ToString())},
                        {"Challenge item Id", ChallengeItem.Id.ToString()},
                        {"Comment Id", _commentForEditId},
                        {"Phase", CurrentTabPhase.ToString()},
                    });
                });
            }
        }

        /// <summary>
        /// Leaves edit mode without calling the service, so the cell keeps its previous message.
        /// </summary>
        public ICommand CloseUpdate {
            get {
                return new MvxCommand<Action>((Action action) => {
                    ClearEditing(action);
                });
            }
        }

        #endregion Commands

        /// <summary>
        /// Static, so mention searches from every CommentsViewModel instance take turns.
        /// </summary>
        private static readonly SemaphoreSlim _getUsersLock = new SemaphoreSlim(1, 1);

        private string _dataRefreshKey;

        private GenericChallengeItem _challengeItem;
        private bool _isPosting;
        private readonly IChallengeIdeaService _challengeIdeaService;
        private readonly IChallengeSuggestionService _challengeSuggestionService;
        private readonly IChallengeCommentService _commentsService;
        private readonly IUserProfileService _userProfileService;
        private readonly IUserContext _userContext;
        private readonly IDialogService _userDialogs;
        private readonly IConnectivityService _connectivityService;
        private readonly IRefreshDataService _refreshDataService;
        private readonly IOpinionService _opinionService;
        private readonly IMentionsService _mentionsService;
        private UserHoverInfoModel CurrentUser;
        private InsertSortedCommentStrategy _insertionStrategy;
        private bool _shouldOpenKeyboard;
        private bool _isReturnWithMessage;
        private bool _isFirstAppearing;
        private string _commentForEditId;
        private string _originalMessage;

        private string _itemId;
        private string _replyId;
        private bool _navigateToReply;

        private bool _isPostUnavailable;

        /// <summary>
        /// Page size for the first page and for each LoadMore call.
        /// </summary>
        private const int DefaultPageSize = 10;

        private IMvxNavigationService _navigationService;
        private IMvxMessenger _messenger;
        private ChallengePhases _currentTabPhase;
        private string _comment;
        private string _commentForEdit;
        public bool _hasMoreItemsToLoad;
        public bool _needShowMessageAboutDontLoadedComments;
        public bool _isLoading;
        public bool _isLoadingData;
        public bool _shouldShowViewMore;
        private bool _isPostEnabled;
        private bool _isUpdateEnabled;
        private bool _isEdit;
        private bool _everythingIsOk;
        private string _searchKey;

        public ChallengePhases CurrentTabPhase {
            get => _currentTabPhase;
            set => SetProperty(ref _currentTabPhase, value);
        }

        public bool IsSelectedPhaseActive => false;

        /// <summary>
        /// Runs after Prepare. The keyboard request is honoured once, after the data has loaded,
        /// and then cleared.
        /// </summary>
        public override async Task Initialize() {
            await ReloadData();
            if (_shouldOpenKeyboard) {
                OnShouldOpenKeyboard?.Invoke();
                _shouldOpenKeyboard = false;
            }
        }

        #region Privates

        /// <summary>
        /// Strips &lt;p&gt;, &lt;/p&gt; and &amp;nbsp; before trimming. For example,
        /// "&lt;p&gt;&amp;nbsp; &lt;/p&gt;" becomes " " and then "", which disables posting.
        /// </summary>
        private void UpdatePostEnabled() {
            if (Comment != null) {
                string updatedComment = pRegex.Replace(Comment,"");
                updatedComment = whiteSpaceRegex.Replace(updatedComment, "");
                IsPostEnabled = !string.IsNullOrEmpty(updatedComment.Trim());
            }
            else {
                IsPostEnabled = false;
            }
        }

        /// <summary>
        /// _originalMessage must be set before CommentForEdit, because that setter compares the new
        /// text with it; unchanged text therefore leaves Update disabled. The id must match a cell
        /// in Comments.
        /// </summary>
        private void EditComment(string id) {
            _commentForEditId = id;
            _originalMessage = Comments.SingleOrDefault(c => c.Comment.Id.ToString() == id).Message;
            CommentForEdit = _originalMessage;
            OnEditCommentSet?.Invoke(CommentForEdit);
            IsEdit = true;
            SetEditMode(IsEdit);
            OnEditComment?.Invoke();
        }

        /// <summary>
        /// After confirmation, the cell is removed and the count lowered before the service call,
        /// so the list updates at once.
        /// </summary>
        private async void DeleteComment(string id) {
            if (await _userDialogs.ConfirmAsync("This comment will be no longer available.", "Delete Comment", "Delete", "Cancel")) {
                CommentCellViewModel comment = Comments.SingleOrDefault(c => c.Comment.Id.ToString() == id);
                if (comment != null) {
                    ChallengeItem.CommentsCount--;
                    Comments.Remove(comment);
                    OnDataLoaded?.Invoke();
                    await _commentsService.DeleteItemAsync(comment.Comment.Id.ToString(), CurrentTabPhase);
                    _analyticProvider.Log("Comment deleted", new Dictionary<string, string> {
                        {"Challenge Id", (_challengeItem is IdeaExtendedDetails ? ((IdeaExtendedDetails) _challengeItem).ChallengeId.ToString() : ((SuggestionDetails) _challengeItem).ChallengeId.ToString())},
                        {"Challenge item Id", ChallengeItem.Id.ToString()},
                        {"Comment Id", id},
                        {"Phase", CurrentTabPhase.ToString()},
                    });
                }
            }
        }

        /// <summary>
        /// The caller's action runs first. Setting CommentForEdit to null then turns
        /// IsUpdateEnabled off through its setter.
        /// </summary>
        private void ClearEditing(Action action) {
            if (action != null) {
                action.Invoke();
            }
            _commentForEditId = null;
            _originalMessage = null;
            CommentForEdit = null;
            IsEdit = false;
            SetEditMode(IsEdit);
        }

        /// <summary>
        /// Pushes the flag to every current cell.
        /// </summary>
        private void SetEditMode(bool value) {
            foreach(CommentCellViewModel comment in Comments) {
                comment.IsEditMode = value;
            }
        }

        /// <summary>
        /// Both texts are normalized the same way. For example, an original "&lt;p&gt;Hi&lt;/p&gt;"
        /// and an edit "&lt;p&gt;Hi&amp;nbsp;&lt;/p&gt;" both become "Hi", so Update stays
        /// disabled; empty text also disables it.
        /// </summary>
        private void UpdateIsUpdateEnabled() {
            if (CommentForEdit != null) {
                string updatedComment = pRegex.Replace(CommentForEdit, "");
                updatedComment = whiteSpaceRegex.Replace(updatedComment, "");
                string originalComment = _originalMessage != null ? whiteSpaceRegex.Replace(pRegex.Replace(_originalMessage, ""), "").Trim() : null;
                IsUpdateEnabled = updatedComment.Trim() != originalComment && updatedComment.Trim() != string.Empty;
            }
            else {
                IsUpdateEnabled = false;
            }
        }

        /// <summary>
        /// Matches any opening or closing paragraph tag anywhere in the text.
        /// </summary>
        private readonly Regex pRegex = new Regex("(<p>|</p>)");
        private readonly Regex whiteSpaceRegex = new Regex("&nbsp;");
        /// <summary>
        /// Matches a run of &amp;nbsp; at the very start or the very end.
        /// </summary>
        private readonly Regex whiteSpaceTrim = new Regex("^(&nbsp;)*|(&nbsp;)*$");
        /// <summary>
        /// Matches runs of empty paragraphs, holding only &amp;nbsp; or whitespace, at the start or
        /// the end.
        /// </summary>
        private readonly Regex enterTrim = new Regex("^((<p>)(&nbsp;|\\s)*(<\\/p>))*|((<p>)(&nbsp;|\\s)*(<\\/p>))*$");
        /// <summary>
        /// Matches leading &lt;p&gt; tags and trailing &lt;/p&gt; tags only, which leaves inner
        /// tags in place.
        /// </summary>
        private readonly Regex pTrimRegex = new Regex("^(<p>)*|(</p>)*$");

        /// <summary>
        /// True when the item reports at least one comment, the device is offline, and nothing is
        /// loaded. For example, a count of 3, offline, and an empty Comments list gives true.
        /// </summary>
        private bool NeedShowMessageAbountNotLoadingComments() {
            bool hasOneComment = _challengeItem.CommentsCount > 0;
            bool isOnline = _connectivityService.IsConnectedToInternet;
            bool hasCachedComments = Comments.Count > 0;
            return hasOneComment && !isOnline && !hasCachedComments;
        }

        /// <summary>
        /// For example, "&lt;p&gt;Hello&lt;/p&gt;&lt;p&gt;&amp;nbsp;&lt;/p&gt; " loses the trailing
        /// space, then the trailing empty paragraph, then the outer tags, and is rewrapped as
        /// "&lt;p&gt;Hello&lt;/p&gt;". Inner tags survive:
        /// "&lt;p&gt;a&lt;/p&gt;&lt;p&gt;b&lt;/p&gt;" comes back unchanged.
        /// </summary>
        private string TrimHtmlText(string text) {
            text = text.TrimEnd();
            text = whiteSpaceTrim.Replace(text, string.Empty);
            text = enterTrim.Replace(text, string.Empty);
            text = pTrimRegex.Replace(text, string.Empty);
            text = text.Insert(0, "<p>");
            text = text.Insert(text.Length, "</p>");
            return text;
        }

        #endregion Privates
    }
}
