/*
 * The chat tab: the user's challenge chats with their last message and unread count, searchable and
 * paged. It loads each time it appears, follows new messages that the chat hub sends, tells the main
 * screen whether any chat is unread (AllChatsIsAnyUnreadInfoMessage, also kept in the settings for the
 * Chat tab's badge at the next start), and opens a challenge chat.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Votes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.AllChats
{
    public class AllChatsViewModel : BaseViewModel
    {
        /// <summary>
        /// Chats fetched per request. A follow-up page skips the cells already listed, e.g. with 40
        /// shown it asks for Skip 40, Take 20.
        /// </summary>
        private const int PageSize = 20;

        private readonly IMvxNavigationService _navigationService;
        private readonly IChatService _chatService;
        private readonly IChallengeService _challengeService;
        private readonly IVotingService _votingService;
        private readonly IUserContext _userContext;
        private readonly IConnectivityService _connectivity;
        private readonly IDialogService _dialogService;
        private readonly IMvxMessenger _messenger;
        private readonly ISettings _settings;

        /// <summary>
        /// Copied from the last page's HasNext; LoadMoreCommand does nothing while it is false.
        /// </summary>
        private bool _hasMoreItems;
        /// <summary>
        /// Set only around a load-more request, so repeated scroll triggers don't start overlapping
        /// page loads.
        /// </summary>
        private bool _isLoadingMore;
        /// <summary>
        /// Incremented by each LoadChatsAsync call, and a load whose number is no longer current
        /// when its result arrives discards that result. Typing "a" then "ab" starts loads 1 and 2;
        /// if load 1 returns last, its results are dropped so they can't replace the "ab" results.
        /// </summary>
        private int _loadVersion;

        private bool _isLoading;
        private bool _isSearchEnable;
        private bool _isZeroStateHidden = true;
        private string _searchKey;
        private string _noActivityText;
        private string _noActivityDescription;

        /// <summary>
        /// Raised after a successful load and after a live message reorders the list.
        /// </summary>
        public event Action OnSendCompleted;

        public AllChatsViewModel(
            IMvxNavigationService navigationService,
            IChatService chatService,
            IChallengeService challengeService,
            IVotingService votingService,
            IUserContext userContext,
            IConnectivityService connectivity,
            IDialogService dialogService,
            IMvxMessenger messenger,
            ISettings settings)
            : base(navigationService)
        {
            _navigationService = navigationService;
            _chatService = chatService;
            _challengeService = challengeService;
            _votingService = votingService;
            _userContext = userContext;
            _connectivity = connectivity;
            _dialogService = dialogService;
            _messenger = messenger;
            _settings = settings;

            Chats = new ExtendedObservableCollection<AllChatsItemCellViewModel>();
        }

        public ExtendedObservableCollection<AllChatsItemCellViewModel> Chats { get; }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public bool IsSearchEnable
        {
            get => _isSearchEnable;
            set => SetProperty(ref _isSearchEnable, value);
        }

        public bool IsZeroStateHidden
        {
            get => _isZeroStateHidden;
            set => SetProperty(ref _isZeroStateHidden, value);
        }

        public string SearchKey
        {
            get => _searchKey;
            set
            {
                // Only a real change reloads. Each change restarts from the first page on the main
                // thread, and the version counter drops answers to earlier keystrokes.
                if (SetProperty(ref _searchKey, value))
                {
                    InvokeOnMainThread(async () => await LoadChatsAsync(true));
                }
            }
        }

        public string NoActivityText
        {
            get => _noActivityText;
            private set => SetProperty(ref _noActivityText, value);
        }

        public string NoActivityDescription
        {
            get => _noActivityDescription;
            private set => SetProperty(ref _noActivityDescription, value);
        }

        public string SearchIcon => "search.svg";
        public string CloseIcon => "close_icon.svg";
        public string NoActivityIcon => "chat_icon_blue.svg";

        /// <summary>
        /// Setting an empty key goes through the SearchKey setter, so it reloads the unfiltered
        /// list when a search was active.
        /// </summary>
        public IMvxCommand ClearSearchCommand => new MvxCommand(() => SearchKey = string.Empty);

        public ICommand RefreshChatsCommand => new MvxCommand(async () => await LoadChatsAsync(true));

        public ICommand LoadMoreCommand => new MvxCommand(async () =>
        {
            // Skipped while any load runs, or when the last page reported that nothing more is
            // available.
            if (_isLoadingMore || IsLoading || !_hasMoreItems)
            {
                return;
            }

            // The flag covers the whole awaited load, so a second trigger in between returns
            // early.
            _isLoadingMore = true;
            await LoadChatsAsync(false);
            _isLoadingMore = false;
        });

        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            // Removing the handler before adding it keeps a single subscription however often the
            // view appears.
            _chatService.OnNewMessage -= ChatService_OnNewMessage;
            _chatService.OnNewMessage += ChatService_OnNewMessage;

            // The list is loaded before the hub connection is awaited. A failed connection is only
            // logged, and the loaded list stays.
            await LoadChatsAsync(true);

            try
            {
                await _chatService.EnsureConnectedAsync();
            }
            catch (Exception ex)
            {
                Logger.LogError("All chats: the chat hub is not reachable: ", ex);
            }
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();

            // While the tab is hidden, live messages are not applied; the reload on the next
            // appearance brings the list up to date.
            _chatService.OnNewMessage -= ChatService_OnNewMessage;
        }

        private async Task LoadChatsAsync(bool reset)
        {
            // Taken before the offline check, so even an offline call makes any in-flight load
            // stale.
            var version = ++_loadVersion;

            if (!_connectivity.IsConnectedToInternet)
            {
                // When offline, existing cells stay, and the message panel appears only if the
                // list is empty.
                SetZeroState("No internet connection", "Connect to the internet to see your chats.");
                IsZeroStateHidden = Chats.Any();
                return;
            }

            IsLoading = true;
            try
            {
                var filter = new ChatFilterModel
                {
                    SearchQuery = SearchKey,
                    Pagination = new PagingModel { Skip = reset ? 0 : Chats.Count, Take = PageSize }
                };
                var result = await _chatService.GetProjectListAsync(filter);
                // A newer load has started, so this result is dropped. The finally block leaves
                // IsLoading to the newer load, and the unread state is not republished for this
                // call.
                if (version != _loadVersion)
                {
                    return;
                }

                _hasMoreItems = result.HasNext;
                // A null item list counts as an empty page. Each cell gets OpenChatAsync as its
                // tap callback.
                var cells = (result.Items ?? Enumerable.Empty<ProjectChatInfo>())
                    .Select(chat => new AllChatsItemCellViewModel(chat, OpenChatAsync))
                    .ToList();

                // A reset (first page or new search) replaces the whole list; otherwise the page
                // is appended.
                if (reset)
                {
                    Chats.Reset(cells);
                }
                else
                {
                    Chats.AddRange(cells);
                }

                // The zero-state text depends on whether a search is active. It is shown only when
                // the list ends up empty.
                if (string.IsNullOrEmpty(SearchKey))
                {
                    SetZeroState("No chats yet", "Join a challenge to chat with its participants.");
                }
                else
                {
                    SetZeroState("No chats found", "Try another search.");
                }

                IsZeroStateHidden = Chats.Any();
                OnSendCompleted?.Invoke();
            }
            catch (Exception ex)
            {
                // On failure the previous cells stay and only the error is logged.
                Logger.LogError("Failed to load the chats: ", ex);
            }
            finally
            {
                // Only the most recent load clears the busy flag, so a stale load finishing early
                // doesn't hide the indicator of a newer one.
                if (version == _loadVersion)
                {
                    IsLoading = false;
                }
            }

            // Runs after successful and failed loads alike, but not after an offline or stale
            // return.
            await PublishUnreadStateAsync();
        }

        private void SetZeroState(string text, string description)
        {
            NoActivityText = text;
            NoActivityDescription = description;
        }

        private async Task PublishUnreadStateAsync()
        {
            var unreadProjects = await _chatService.GetUnreadProjectListAsync();
            // The stored flag and the published message both carry whether at least one chat has
            // unread messages.
            _settings.ShouldShowUnreadMessageBadge = unreadProjects.Any();
            _messenger.Publish(new AllChatsIsAnyUnreadInfoMessage(this, unreadProjects.Any()));
        }

        private async Task OpenChatAsync(ProjectChatInfo chat)
        {
            // When offline, a tap shows the no-connection dialog and does not navigate.
            if (!_connectivity.IsConnectedToInternet)
            {
                _dialogService.ShowNoConnection();
                return;
            }

            ChallengeHeaderDetailsModel header = null;
            ChallengeVoteInfo voteInfo = null;
            try
            {
                header = await _challengeService.GetChallngeHeaderById(chat.Id);
                // Vote details are fetched only while the challenge is in the vote stage, using
                // its active sub-stage.
                if (header != null && header.Stage == ChallengePhases.Vote)
                {
                    voteInfo = await _votingService.GetVotingInfo(chat.Id, header.ActiveSubStageId);
                }
            }
            catch (Exception ex)
            {
                // Header or vote failures are only logged; the chat still opens.
                Logger.LogError("Failed to load the challenge header for its chat: ", ex);
            }

            // Without a fetched header, a minimal one is built from the list item's name, image
            // and closed state, so the chat always receives a header.
            header = header ?? new ChallengeHeaderDetailsModel { Name = chat.Name, ImgUrl = chat.ImgUrl, IsClosed = chat.IsClosed };

            // The tuple order is what ChallengeChatViewModel.Prepare reads: the id, an empty idea,
            // the current time, the header, and the vote info. The vote info is null outside the
            // vote stage or after a failure.
            await _navigationService.Navigate<ChallengeChatViewModel, Tuple<Guid, IdeaExtendedDetails, DateTimeOffset, ChallengeHeaderDetailsModel, ChallengeVoteInfo>>(
                new Tuple<Guid, IdeaExtendedDetails, DateTimeOffset, ChallengeHeaderDetailsModel, ChallengeVoteInfo>(
                    chat.Id, new IdeaExtendedDetails(), DateTimeOffset.Now, header, voteInfo));
        }

        // A message the hub sent: its chat moves to the top with the message as its last one; a chat
        // not in the list yet brings a reload.
        private Task ChatService_OnNewMessage(object payload)
        {
            // Payloads of any other type are ignored.
            if (payload is ChatMessageDetails message)
            {
                // The list is changed on the main thread. The handler returns a completed task
                // without waiting for that work.
                InvokeOnMainThread(async () =>
                {
                    var cell = Chats.FirstOrDefault(c => c.Chat.Id == message.ProjectId);
                    if (cell == null)
                    {
                        // A message for a chat that is not in the loaded cells reloads the list
                        // from the first page.
                        await LoadChatsAsync(true);
                        return;
                    }

                    // A message is the user's own when its creator id equals the user's UID,
                    // compared ignoring case. Own messages don't raise the unread count.
                    var isOwn = string.Equals(message.CreatorDetails?.Id.ToString(), _userContext.UID, StringComparison.OrdinalIgnoreCase);
                    cell.Update(message, isOwn);
                    // The chat moves to index 0, the top of the list; a chat already there stays.
                    Chats.Move(Chats.IndexOf(cell), 0);
                    OnSendCompleted?.Invoke();

                    await PublishUnreadStateAsync();
                });
            }

            return Task.CompletedTask;
        }
    }
}
