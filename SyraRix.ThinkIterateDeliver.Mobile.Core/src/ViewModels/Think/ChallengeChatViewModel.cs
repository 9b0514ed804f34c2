/*
 * The chat of one challenge. It shows the newest messages (older ones on pull-to-refresh), sends and
 * edits the user's own messages through IChatService, adds messages that arrive live, keeps the
 * announcement (responsible people may post, update and delete it) and records the last message
 * the user has read.
 * Several flags are named after the view's panels that they drive; each says what it shows.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Votes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think
{
    public class ChallengeChatViewModel : BaseViewModel<Tuple<Guid, IdeaExtendedDetails, DateTimeOffset, ChallengeHeaderDetailsModel, ChallengeVoteInfo>>
    {
        /// <summary>
        /// Messages per request. An older page skips the messages already shown, e.g. with 50
        /// listed it asks for 25 starting at 50.
        /// </summary>
        private const int PageSize = 25;
        /// <summary>
        /// The setter checks the untrimmed length, but sending checks the trimmed one. So 500
        /// characters plus a trailing space show the error while typing, yet send after trimming to
        /// 500.
        /// </summary>
        private const int MaxMessageLength = 500;
        /// <summary>
        /// Announcement bounds apply to the trimmed text and include both ends: 3 to 1000
        /// characters.
        /// </summary>
        private const int MinAnnouncementLength = 3;
        private const int MaxAnnouncementLength = 1000;
        /// <summary>
        /// The expand arrow appears only when the tag-free announcement is longer than this, e.g.
        /// 42 characters.
        /// </summary>
        private const int CollapsedAnnouncementLength = 41;
        /// <summary>
        /// ArrowDown is the state set initially and on every announcement update.
        /// OpenCloseAnnouncementCommand swaps the two.
        /// </summary>
        private const string ArrowDown = "arrow_down.svg";
        private const string ArrowUp = "arrow_up.svg";

        private readonly IMvxNavigationService _navigationService;
        private readonly IChatService _chatService;
        private readonly IChallengeChatLastViewedMessageService _lastViewedMessageService;
        private readonly IUserContext _userContext;
        private readonly IConnectivityService _connectivity;
        private readonly IDialogService _dialogService;
        private readonly IMvxMessenger _messenger;
        private readonly ISettings _settings;

        /// <summary>
        /// The current announcement, or null when there is none or it is deleted or empty. Edit and
        /// delete need it, and an update sends its id.
        /// </summary>
        private ChatMessageDetails _announcement;
        /// <summary>
        /// Set from HasNext by the first load and by each older page; it gates
        /// LoadOlderMessagesAsync.
        /// </summary>
        private bool _hasMoreMessages;
        /// <summary>
        /// Guards against overlapping older-page loads.
        /// </summary>
        private bool _isLoadingMore;
        /// <summary>
        /// Set by NotifyParticipants and passed only when an existing announcement is updated. It
        /// is reset after a successful save.
        /// </summary>
        private bool _notifyParticipants;
        /// <summary>
        /// Keeps the five live handlers attached at most once; UnsubscribeFromChat clears it again.
        /// </summary>
        private bool _isSubscribed;

        private ProjectHeaderInfo _projectHeaderInfo;
        private string _title;
        private string _sendingMessage;
        private string _sendingAnnouncement;
        private string _announcementText = string.Empty;
        private string _arrowImage = ArrowDown;
        private string _buttonPostUpdateAnnouncementText = "Post";
        private string _unacceptableAnnouncement = string.Empty;
        private bool _isChallengeClosed;
        private bool _isEditing;
        private bool _isLoadingData;
        private bool _isAllDataFilled;
        private bool _isAllDataFilledFullScreen;
        private bool _isZeroStateHidden = true;
        private bool _isConnectedToInternetFullScreen;
        private bool _isChatPossible;
        private bool _isInitialSyncFailed;
        private bool _isErrorMessageVisible;
        private bool _isSendEmptyMessageErrorVisible;
        private bool _isAnnouncementVisible;
        private bool _isAnnouncementArrowVisible;
        private bool _isMakeAnnouncementPossible;
        private bool _isEditAnnouncementPossible;
        private bool _isDeleteAnnouncementPossible;
        private bool _canSendAnnouncement;

        /// <summary>
        /// Raised after a full load succeeds, together with OnTimeForScrollListener.
        /// </summary>
        public event Action OnDataLoaded;
        /// <summary>
        /// Raised before an older page is requested, and only when the request will actually be
        /// made.
        /// </summary>
        public event Action OnLoadMore;
        /// <summary>
        /// Raised after a live message is appended.
        /// </summary>
        public event Action OnSendCompleted;
        /// <summary>
        /// Raised after a message is sent or edited without error, once the input has been cleared.
        /// </summary>
        public event Action OnSendMessageCommandExecuted;
        public event Action OnTimeForScrollListener;
        /// <summary>
        /// Raised when the arrow is toggled, and whenever an update leaves an announcement visible.
        /// </summary>
        public event Action OnAnnouncementVisible;

        public ChallengeChatViewModel(
            IMvxNavigationService navigationService,
            IChatService chatService,
            IChallengeChatLastViewedMessageService lastViewedMessageService,
            IUserContext userContext,
            IConnectivityService connectivity,
            IDialogService dialogService,
            IMvxMessenger messenger,
            ISettings settings)
            : base(navigationService)
        {
            _navigationService = navigationService;
            _chatService = chatService;
            _lastViewedMessageService = lastViewedMessageService;
            _userContext = userContext;
            _connectivity = connectivity;
            _dialogService = dialogService;
            _messenger = messenger;
            _settings = settings;

            // Held oldest first, because grouping and unread marking depend on neighbouring
            // positions.
            PreperedMessages = new ExtendedObservableCollection<ChatItemCellViewModel>();
        }

        #region Properties

        public Guid ChallengeId { get; private set; }

        public ChallengeHeaderDetailsModel ChallengeHeader { get; private set; }

        public ChallengeVoteInfo ChallengeVoteInfo { get; private set; }

        public ExtendedObservableCollection<ChatItemCellViewModel> PreperedMessages { get; }

        public ProjectHeaderInfo ProjectHeaderInfo
        {
            get => _projectHeaderInfo;
            private set => SetProperty(ref _projectHeaderInfo, value);
        }

        public string Title
        {
            get => _title;
            private set => SetProperty(ref _title, value);
        }

        public string SendingMessage
        {
            get => _sendingMessage;
            set
            {
                // Typing non-blank text hides the empty-message error; only a send attempt can
                // show it.
                SetProperty(ref _sendingMessage, value);
                if (!string.IsNullOrWhiteSpace(value))
                {
                    IsSendEmptyMessageErrorVisible = false;
                }

                // A null value counts as length 0.
                IsErrorMessageVisible = (value?.Length ?? 0) > MaxMessageLength;
            }
        }

        public string SendingAnnouncement
        {
            get => _sendingAnnouncement;
            set
            {
                SetProperty(ref _sendingAnnouncement, value);
                // CanSendAnnouncement only reflects the bounds, and only SendAnnouncementAsync
                // sets the too-short message. E.g. " ab " trims to 2 characters: sending is
                // disabled, but nothing is shown until a send is tried.
                var length = value?.Trim().Length ?? 0;
                CanSendAnnouncement = length >= MinAnnouncementLength && length <= MaxAnnouncementLength;
                UnacceptableAnnouncement = length > MaxAnnouncementLength
                    ? "The message is too long, optimize the content or its formatting"
                    : string.Empty;
            }
        }

        // Never null: the view measures it.
        public string AnnouncementText
        {
            get => _announcementText;
            private set => SetProperty(ref _announcementText, value ?? string.Empty);
        }

        public string ArrowImage
        {
            get => _arrowImage;
            private set => SetProperty(ref _arrowImage, value);
        }

        public string ButtonPostUpdateAnnouncementText
        {
            get => _buttonPostUpdateAnnouncementText;
            set => SetProperty(ref _buttonPostUpdateAnnouncementText, value);
        }

        public string UnacceptableAnnouncement
        {
            get => _unacceptableAnnouncement;
            private set => SetProperty(ref _unacceptableAnnouncement, value);
        }

        public bool IsChallengeClosed
        {
            get => _isChallengeClosed;
            private set => SetProperty(ref _isChallengeClosed, value);
        }

        public bool IsEditing
        {
            get => _isEditing;
            private set => SetProperty(ref _isEditing, value);
        }

        public bool IsLoadingData
        {
            get => _isLoadingData;
            private set => SetProperty(ref _isLoadingData, value);
        }

        // The message list is shown.
        public bool IsAllDataFilled
        {
            get => _isAllDataFilled;
            private set => SetProperty(ref _isAllDataFilled, value);
        }

        // The chat loaded and has no message yet: the zero state is shown.
        public bool IsAllDataFilledFullScreen
        {
            get => _isAllDataFilledFullScreen;
            private set => SetProperty(ref _isAllDataFilledFullScreen, value);
        }

        // False while the "no internet connection" panel is shown.
        public bool IsZeroStateHidden
        {
            get => _isZeroStateHidden;
            private set => SetProperty(ref _isZeroStateHidden, value);
        }

        // Online, but the chat could not be loaded: the "chat not possible" panel is shown.
        public bool IsConnectedToInternetFullScreen
        {
            get => _isConnectedToInternetFullScreen;
            private set => SetProperty(ref _isConnectedToInternetFullScreen, value);
        }

        // The messages loaded but the live connection failed: the view's loading-error row is shown.
        public bool IsChatPossible
        {
            get => _isChatPossible;
            private set => SetProperty(ref _isChatPossible, value);
        }

        public bool IsInitialSyncFailed
        {
            get => _isInitialSyncFailed;
            private set => SetProperty(ref _isInitialSyncFailed, value);
        }

        // The typed message is longer than allowed.
        public bool IsErrorMessageVisible
        {
            get => _isErrorMessageVisible;
            private set => SetProperty(ref _isErrorMessageVisible, value);
        }

        public bool IsSendEmptyMessageErrorVisible
        {
            get => _isSendEmptyMessageErrorVisible;
            private set => SetProperty(ref _isSendEmptyMessageErrorVisible, value);
        }

        public bool IsAnnouncementVisible
        {
            get => _isAnnouncementVisible;
            private set => SetProperty(ref _isAnnouncementVisible, value);
        }

        public bool IsAnnouncementArrowVisible
        {
            get => _isAnnouncementArrowVisible;
            private set => SetProperty(ref _isAnnouncementArrowVisible, value);
        }

        public bool IsMakeAnnouncementPossible
        {
            get => _isMakeAnnouncementPossible;
            private set => SetProperty(ref _isMakeAnnouncementPossible, value);
        }

        public bool IsEditAnnouncementPossible
        {
            get => _isEditAnnouncementPossible;
            private set => SetProperty(ref _isEditAnnouncementPossible, value);
        }

        public bool IsDeleteAnnouncementPossible
        {
            get => _isDeleteAnnouncementPossible;
            private set => SetProperty(ref _isDeleteAnnouncementPossible, value);
        }

        public bool CanSendAnnouncement
        {
            get => _canSendAnnouncement;
            private set => SetProperty(ref _canSendAnnouncement, value);
        }

        public string Placeholder => "Write a message";
        public string AnnouncementPlaceholder => "Write your announcement";
        public string ZeroStateText => "No messages yet";
        public string ZeroStateDescription => "Start the conversation with the challenge participants.";

        public string PeopleImage => "people.svg";
        public string MoreImage => "more_vertical.svg";
        public string LoudSpeakerImage => "loudspeaker.svg";
        public string CloseImage => "close_icon.svg";
        public string CloseBlueImage => "close_blue.svg";
        public string CheckBlueImage => "check_blue.svg";
        public string ErrorImage => "error_bell.svg";

        #endregion

        #region Lifecycle

        public override void Prepare(Tuple<Guid, IdeaExtendedDetails, DateTimeOffset, ChallengeHeaderDetailsModel, ChallengeVoteInfo> parameter)
        {
            base.Prepare(parameter);

            // Item2 (the published idea) and Item3 (when the chat was asked for) are not needed here.
            ChallengeId = parameter.Item1;
            ChallengeHeader = parameter.Item4;
            ChallengeVoteInfo = parameter.Item5;
            // A null header leaves the chat open and untitled until LoadChatAsync reads the chat
            // header.
            IsChallengeClosed = ChallengeHeader?.IsClosed ?? false;
            Title = ChallengeHeader?.Name;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Handlers are attached before the first load so messages arriving meanwhile are not
            // lost. AddMessage skips ids already listed.
            SubscribeToChat();
            await LoadChatAsync();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Handlers are detached only when the view is really finishing; a destroy for any
            // other reason keeps this instance listening.
            if (viewFinishing)
            {
                UnsubscribeFromChat();
            }

            base.ViewDestroy(viewFinishing);
        }

        public int GetMessagesCount() => PreperedMessages.Count;

        /// <summary>
        /// Optionally reconnects the hub first. A failed reconnect is logged, and the chat is
        /// reloaded regardless.
        /// </summary>
        public void InitialRefresh(bool reconnect)
        {
            InvokeOnMainThread(async () =>
            {
                if (reconnect)
                {
                    try
                    {
                        await _chatService.EnsureConnectedAsync();
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError("Chat reconnect failed: ", ex);
                    }
                }

                await LoadChatAsync();
            });
        }

        #endregion

        #region Commands

        public ICommand LoadMoreCommand => new MvxCommand(async () => await LoadOlderMessagesAsync());

        public ICommand SendMessageCommand => new MvxCommand<ChatItemCellViewModel>(async cell => await SendMessageAsync(cell));

        /// <summary>
        /// Leaving edit mode also clears the typed text.
        /// </summary>
        public ICommand ShowHideEditingControllsCommand => new MvxCommand(() =>
        {
            IsEditing = !IsEditing;
            if (!IsEditing)
            {
                SendingMessage = string.Empty;
            }
        });

        public ICommand SetAllMessagesRead => new MvxCommand(async () => await MarkAllReadAsync());

        /// <summary>
        /// Only stores the choice for the next announcement update.
        /// </summary>
        public ICommand NotifyParticipants => new MvxCommand<bool>(notify => _notifyParticipants = notify);

        public ICommand SendAnnouncementCommand => new MvxCommand<bool>(async isUpdate => await SendAnnouncementAsync(isUpdate));

        public ICommand DeleteAnnouncementCommand => new MvxCommand(async () => await DeleteAnnouncementAsync());

        /// <summary>
        /// Only the arrow changes. AnnouncementText is re-raised with the same value so its
        /// bindings read it again.
        /// </summary>
        public ICommand OpenCloseAnnouncementCommand => new MvxCommand(() =>
        {
            ArrowImage = ArrowImage == ArrowDown ? ArrowUp : ArrowDown;
            RaisePropertyChanged(nameof(AnnouncementText));
            OnAnnouncementVisible?.Invoke();
        });

        public ICommand CloseViewCommand => new MvxCommand(async () => await _navigationService.Close(this));

        public ICommand ShowMoreChallengeDetailsCommand => new MvxCommand(async () =>
            await _navigationService.Navigate<ChallengeMoreDetailsViewModel, Tuple<Guid, ChallengeHeaderDetailsModel, ChallengeVoteInfo>>(
                new Tuple<Guid, ChallengeHeaderDetailsModel, ChallengeVoteInfo>(ChallengeId, ChallengeHeader, ChallengeVoteInfo)));

        #endregion

        #region Loading

        private async Task LoadChatAsync()
        {
            // Earlier failure panels are cleared before a new attempt.
            IsLoadingData = true;
            IsInitialSyncFailed = false;
            IsConnectedToInternetFullScreen = false;

            if (!_connectivity.IsConnectedToInternet)
            {
                // When offline, loaded messages stay, and the no-internet panel shows only if
                // there are none.
                IsZeroStateHidden = PreperedMessages.Any();
                IsLoadingData = false;
                return;
            }

            IsZeroStateHidden = true;

            try
            {
                ProjectHeaderInfo = await _chatService.GetChatHeaderAsync(ChallengeId);
                if (ProjectHeaderInfo != null)
                {
                    // A returned header overrides the closed state passed on navigation.
                    IsChallengeClosed = ProjectHeaderInfo.IsClosed;
                }

                // A closed challenge shows a fixed title. Otherwise the passed header's name wins
                // over the chat header's name.
                Title = IsChallengeClosed ? "This challenge has ended" : ChallengeHeader?.Name ?? ProjectHeaderInfo?.Name;
                // A missing header or announcement hides the announcement and disables managing
                // it.
                UpdateAnnouncement(ProjectHeaderInfo?.Announcement);

                var page = await _chatService.GetChatMessages(ChallengeId, 0, PageSize);
                _hasMoreMessages = page.HasNext;

                // The newest page is ordered oldest first, so the most recent message ends up
                // last. A null item list counts as empty.
                var messages = (page.Items ?? Enumerable.Empty<ChatMessageDetails>()).OrderBy(m => m.CreatedDate).ToList();
                // Unread flags are set on the models before the cells are built from them.
                await MarkUnreadAsync(messages);

                // The list is replaced, dropping any older pages loaded earlier; _hasMoreMessages
                // was already reset to match.
                PreperedMessages.Reset(messages.Select(CreateCell));
                UpdateGrouping();
                UpdateDataState();

                // A failed join is logged inside JoinLiveChatAsync and does not fail the load.
                await JoinLiveChatAsync();

                OnDataLoaded?.Invoke();
                OnTimeForScrollListener?.Invoke();
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to load the challenge chat: ", ex);
                IsInitialSyncFailed = true;
                // The full-screen panel appears only when no messages are shown; otherwise the old
                // list stays.
                IsConnectedToInternetFullScreen = !PreperedMessages.Any();
            }
            finally
            {
                IsLoadingData = false;
            }
        }

        private async Task JoinLiveChatAsync()
        {
            try
            {
                await _chatService.JoinChat(ChallengeId.ToString());
                IsChatPossible = false;
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to join the live chat: ", ex);
                IsChatPossible = true;
            }
        }

        // Messages after the last one the user viewed are unread; without such a record, the newest
        // ones the header counts as unread.
        private async Task MarkUnreadAsync(List<ChatMessageDetails> messages)
        {
            string lastViewedId = null;
            try
            {
                // A failed lookup is logged and treated as no record.
                lastViewedId = (await _lastViewedMessageService.GetChallengeChatLastViewedMessageByChallengeId(ChallengeId.ToString()))?.MessageId;
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to read the last viewed chat message: ", ex);
            }

            // Worked example with 25 messages: if the last viewed message is at index 20, indexes
            // 21 to 24 are unread. With no record (or one outside this page) and a header count of
            // 3, indexes 22 to 24 are unread. A count of 40 is capped at 25, making all unread.
            var lastViewedIndex = lastViewedId == null ? -1 : messages.FindIndex(m => m.Id == lastViewedId);
            var firstUnread = lastViewedIndex >= 0
                ? lastViewedIndex + 1
                : messages.Count - Math.Min(messages.Count, ProjectHeaderInfo?.UnreadMessageCount ?? 0);

            for (var i = 0; i < messages.Count; i++)
            {
                // The user's own messages are not marked unread.
                messages[i].IsUnread = i >= firstUnread && !IsOwn(messages[i]);
            }
        }

        private async Task LoadOlderMessagesAsync()
        {
            // IsLoadingData is cleared even when the request is skipped, so the loading state ends
            // either way.
            if (_isLoadingMore || !_hasMoreMessages || !_connectivity.IsConnectedToInternet)
            {
                IsLoadingData = false;
                return;
            }

            _isLoadingMore = true;
            OnLoadMore?.Invoke();
            IsLoadingData = true;

            try
            {
                // Live messages added since the first load shift the offset, so this page can
                // overlap what is shown; the id set filters those duplicates out.
                var page = await _chatService.GetChatMessages(ChallengeId, PreperedMessages.Count, PageSize);
                _hasMoreMessages = page.HasNext;

                var known = new HashSet<string>(PreperedMessages.Select(c => c.MessageDetailsItem.Id));
                var older = (page.Items ?? Enumerable.Empty<ChatMessageDetails>())
                    .Where(m => !known.Contains(m.Id))
                    .OrderBy(m => m.CreatedDate)
                    .Select(CreateCell)
                    .ToList();

                if (older.Any())
                {
                    // Older messages are inserted before the existing ones. Grouping is recomputed
                    // because the previous first message may now join a run.
                    PreperedMessages.InsertRange(older, 0);
                    UpdateGrouping();
                    UpdateDataState();
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to load older chat messages: ", ex);
            }
            finally
            {
                _isLoadingMore = false;
                IsLoadingData = false;
            }
        }

        #endregion

        #region Messages

        private async Task SendMessageAsync(ChatItemCellViewModel editedCell)
        {
            var text = SendingMessage?.Trim();
            // Checks run in order (empty, too long, offline), and each one stops the send with its
            // own feedback.
            if (string.IsNullOrEmpty(text))
            {
                IsSendEmptyMessageErrorVisible = true;
                return;
            }

            if (text.Length > MaxMessageLength)
            {
                IsErrorMessageVisible = true;
                return;
            }

            if (!_connectivity.IsConnectedToInternet)
            {
                _dialogService.ShowNoConnection();
                return;
            }

            try
            {
                // An edit needs both edit mode and a cell. Otherwise the text goes out as a new
                // message, even in edit mode.
                if (IsEditing && editedCell != null)
                {
                    // The message id is parsed as a Guid; a malformed id throws and ends in the
                    // catch with the alert.
                    await _chatService.EditMessage(ChallengeId, Guid.Parse(editedCell.MessageDetailsItem.Id), text);
                }
                else
                {
                    await _chatService.SendMessage(ChallengeId.ToString(), text);
                }

                // The list is not changed here; sent and edited messages appear through the live
                // handlers.
                IsEditing = false;
                SendingMessage = string.Empty;
                IsSendEmptyMessageErrorVisible = false;
                OnSendMessageCommandExecuted?.Invoke();
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to send the chat message: ", ex);
                _dialogService.ShowAlert("Chat", "The message could not be sent. Please try again.");
            }
        }

        private async Task MarkAllReadAsync()
        {
            var last = PreperedMessages.LastOrDefault();
            // With no messages, nothing is reported or republished.
            if (last == null)
            {
                return;
            }

            foreach (var cell in PreperedMessages.Where(c => c.IsUnread))
            {
                cell.IsUnread = false;
                cell.MessageDetailsItem.IsUnread = false;
            }

            // Only the last message is reported. It becomes the last-viewed message that
            // MarkUnreadAsync counts from on the next load.
            var message = last.MessageDetailsItem;
            // ProjectId is filled in if the model lacks it.
            if (message.ProjectId == Guid.Empty)
            {
                message.ProjectId = ChallengeId;
            }

            try
            {
                await _chatService.SetMessageReadAsync(message);
                await _lastViewedMessageService.SetMessageReaded(new ChallengeChatMessage
                {
                    Id = message.Id,
                    ChallengeId = ChallengeId.ToString(),
                    Message = message.Message,
                    CreatedBy = message.CreatorDetails?.Id.ToString()
                });
            }
            catch (Exception ex)
            {
                // A failure is only logged. The local flags are already cleared, and the unread
                // state is still republished.
                Logger.LogError("Failed to mark the chat as read: ", ex);
            }

            // Same unread refresh as the chat list: a stored flag for the badge and a message for
            // the main screen.
            var unreadProjects = await _chatService.GetUnreadProjectListAsync();
            _settings.ShouldShowUnreadMessageBadge = unreadProjects.Any();
            _messenger.Publish(new AllChatsIsAnyUnreadInfoMessage(this, unreadProjects.Any()));
        }

        private void AddMessage(ChatMessageDetails message)
        {
            // Ids already listed are ignored, which makes repeated hub events and reconnect
            // refetches harmless.
            if (PreperedMessages.Any(c => c.MessageDetailsItem.Id == message.Id))
            {
                return;
            }

            // Live messages count as unread unless the user wrote them, and they are appended as
            // the newest.
            message.IsUnread = !IsOwn(message);
            PreperedMessages.Add(CreateCell(message));
            UpdateGrouping();
            UpdateDataState();
            OnSendCompleted?.Invoke();
        }

        private void ReplaceMessage(ChatMessageDetails message)
        {
            // An unknown id is ignored. The edit keeps the old cell's unread state and the message
            // count is unchanged, so only grouping is redone.
            var index = PreperedMessages.ToList().FindIndex(c => c.MessageDetailsItem.Id == message.Id);
            if (index < 0)
            {
                return;
            }

            message.IsUnread = PreperedMessages[index].IsUnread;
            PreperedMessages[index] = CreateCell(message);
            UpdateGrouping();
        }

        private ChatItemCellViewModel CreateCell(ChatMessageDetails message)
        {
            // The message is mutated so each cell has a creator object and a ProjectId, which
            // MarkAllReadAsync later sends.
            message.CreatorDetails = message.CreatorDetails ?? new UserProfileBasicDetailsModel();
            if (message.ProjectId == Guid.Empty)
            {
                message.ProjectId = ChallengeId;
            }

            return new ChatItemCellViewModel(message, _userContext.UID);
        }

        /// <summary>
        /// Compares the creator id with the user's UID, ignoring case.
        /// </summary>
        private bool IsOwn(ChatMessageDetails message)
            => string.Equals(message.CreatorDetails?.Id.ToString(), _userContext.UID, StringComparison.OrdinalIgnoreCase);

        // A cell is the head of a run of messages by one author on one day, and the tail of it.
        private void UpdateGrouping()
        {
            // Example, all on one day: A, A, B makes the first A head only, the second A tail
            // only, and B both head and tail. An announcement or a new day always splits a run.
            for (var i = 0; i < PreperedMessages.Count; i++)
            {
                var cell = PreperedMessages[i];
                var previous = i > 0 ? PreperedMessages[i - 1] : null;
                var next = i < PreperedMessages.Count - 1 ? PreperedMessages[i + 1] : null;

                cell.IsHead = previous == null || !SameRun(previous, cell);
                cell.IsTail = next == null || !SameRun(cell, next);
            }
        }

        private static bool SameRun(ChatItemCellViewModel first, ChatItemCellViewModel second)
            => first.OwnerId == second.OwnerId
               && first.CreatedDate.Date == second.CreatedDate.Date
               && !first.IsAnnouncement
               && !second.IsAnnouncement;

        private void UpdateDataState()
        {
            // Exactly one of the list and the empty-chat panel is shown, and the no-internet panel
            // is hidden.
            IsAllDataFilled = PreperedMessages.Any();
            IsAllDataFilledFullScreen = !PreperedMessages.Any();
            IsZeroStateHidden = true;
        }

        #endregion

        #region Announcement

        private void UpdateAnnouncement(ChatMessageDetails announcement)
        {
            // A deleted or empty announcement, including one sent live, is treated as none.
            _announcement = announcement == null || announcement.Deleted || string.IsNullOrEmpty(announcement.Message)
                ? null
                : announcement;

            ArrowImage = ArrowDown;
            // Tags are stripped before the length check, so markup doesn't count toward the arrow
            // threshold.
            AnnouncementText = _announcement == null ? string.Empty : Regex.Replace(_announcement.Message, "<.*?>", string.Empty);
            IsAnnouncementVisible = _announcement != null;
            IsAnnouncementArrowVisible = AnnouncementText.Length > CollapsedAnnouncementLength;

            // Only a responsible user of an open challenge may manage it, and without a header
            // nobody can. Editing and deleting also need an existing announcement.
            var canManage = (ProjectHeaderInfo?.IsResponsible ?? false) && !IsChallengeClosed;
            IsMakeAnnouncementPossible = canManage;
            IsEditAnnouncementPossible = canManage && _announcement != null;
            IsDeleteAnnouncementPossible = canManage && _announcement != null;

            if (IsAnnouncementVisible)
            {
                OnAnnouncementVisible?.Invoke();
            }
        }

        private async Task SendAnnouncementAsync(bool isUpdate)
        {
            var text = SendingAnnouncement?.Trim() ?? string.Empty;
            // Same inclusive 3–1000 bounds on the trimmed text as the setter, but here too-short
            // text also gets a message.
            if (text.Length < MinAnnouncementLength || text.Length > MaxAnnouncementLength)
            {
                UnacceptableAnnouncement = text.Length < MinAnnouncementLength
                    ? "Description must be at least 3 characters long."
                    : "The message is too long, optimize the content or its formatting";
                return;
            }

            // An update needs an existing announcement (its id parsed as a Guid) and carries the
            // notify choice. Otherwise a new announcement is posted without it.
            var sent = isUpdate && _announcement != null
                ? await _chatService.UpdateAnnouncementAsync(ChallengeId, Guid.Parse(_announcement.Id), text, _notifyParticipants)
                : await _chatService.SendAnnouncementAsync(ChallengeId, text);

            // The service reports failure with false, and the input is kept so it can be retried.
            if (!sent)
            {
                _dialogService.ShowAlert("Announcement", "The announcement could not be saved. Please try again.");
                return;
            }

            SendingAnnouncement = string.Empty;
            _notifyParticipants = false;
            // The announcement is re-read from the chat header rather than built locally.
            await ReloadAnnouncementAsync();
        }

        private async Task DeleteAnnouncementAsync()
        {
            // Nothing happens without an announcement, or when the user cancels.
            if (_announcement == null
                || !await _dialogService.ConfirmAsync("Delete the announcement?", "Announcement", "Delete", "Cancel"))
            {
                return;
            }

            if (await _chatService.DeleteAnnouncementAsync(ChallengeId))
            {
                // On success it is cleared locally without re-reading the header.
                UpdateAnnouncement(null);
            }
            else
            {
                _dialogService.ShowAlert("Announcement", "The announcement could not be deleted. Please try again.");
            }
        }

        private async Task ReloadAnnouncementAsync()
        {
            var header = await _chatService.GetChatHeaderAsync(ChallengeId);
            // A null header leaves the current announcement as it is.
            if (header != null)
            {
                ProjectHeaderInfo = header;
                UpdateAnnouncement(header.Announcement);
            }
        }

        #endregion

        #region Live chat

        private void SubscribeToChat()
        {
            // A second call is a no-op, so handlers are not attached twice.
            if (_isSubscribed)
            {
                return;
            }

            _chatService.OnNewMessage += ChatService_OnNewMessage;
            _chatService.OnEditMessage += ChatService_OnEditMessage;
            _chatService.OnSetAnnouncement += ChatService_OnSetAnnouncement;
            _chatService.OnWriteMessageSeenCommand += ChatService_OnWriteMessageSeen;
            _chatService.OnReconnected += ChatService_OnReconnected;
            _isSubscribed = true;
        }

        private void UnsubscribeFromChat()
        {
            _chatService.OnNewMessage -= ChatService_OnNewMessage;
            _chatService.OnEditMessage -= ChatService_OnEditMessage;
            _chatService.OnSetAnnouncement -= ChatService_OnSetAnnouncement;
            _chatService.OnWriteMessageSeenCommand -= ChatService_OnWriteMessageSeen;
            _chatService.OnReconnected -= ChatService_OnReconnected;
            // Clearing the flag lets a later SubscribeToChat attach again.
            _isSubscribed = false;
        }

        private bool IsThisChallenge(object payload, out ChatMessageDetails message)
        {
            message = payload as ChatMessageDetails;
            // Events for other challenges, and payloads of another type, are ignored.
            return message != null && message.ProjectId == ChallengeId;
        }

        private Task ChatService_OnNewMessage(object payload)
        {
            if (IsThisChallenge(payload, out var message))
            {
                // The handler returns at once; the list change runs later on the main thread.
                InvokeOnMainThread(() => AddMessage(message));
            }

            return Task.CompletedTask;
        }

        private Task ChatService_OnEditMessage(object payload)
        {
            if (IsThisChallenge(payload, out var message))
            {
                InvokeOnMainThread(() => ReplaceMessage(message));
            }

            return Task.CompletedTask;
        }

        private Task ChatService_OnSetAnnouncement(object payload)
        {
            if (IsThisChallenge(payload, out var announcement))
            {
                InvokeOnMainThread(() => UpdateAnnouncement(announcement));
            }

            return Task.CompletedTask;
        }

        // The user's read position moved (from another device): messages up to it are read.
        private Task ChatService_OnWriteMessageSeen(object payload)
        {
            if (IsThisChallenge(payload, out var seen))
            {
                InvokeOnMainThread(() =>
                {
                    // An id not in the list gives -1 and changes nothing. A found index of 4 marks
                    // cells 0 to 4 as read. Only the cells change, not the message models.
                    var index = PreperedMessages.ToList().FindIndex(c => c.MessageDetailsItem.Id == seen.Id);
                    for (var i = 0; i <= index; i++)
                    {
                        PreperedMessages[i].IsUnread = false;
                    }
                });
            }

            return Task.CompletedTask;
        }

        // Messages sent while the connection was lost are fetched again.
        private async Task ChatService_OnReconnected()
        {
            try
            {
                // Only the newest page is refetched. AddMessage skips known ids, so just the
                // missed ones are appended, oldest first.
                var page = await _chatService.GetChatMessages(ChallengeId, 0, PageSize);
                var missed = (page.Items ?? Enumerable.Empty<ChatMessageDetails>()).OrderBy(m => m.CreatedDate).ToList();
                InvokeOnMainThread(() => missed.ForEach(AddMessage));
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to reload the chat after reconnecting: ", ex);
            }
        }

        #endregion
    }
}
