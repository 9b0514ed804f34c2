/*
 * The challenge chat client. Live traffic goes through one SignalR hub connection shared by every
 * instance (the service is registered per resolve): the hub is at {chatUrl}/chathub, chatUrl coming
 * from the tenant configuration (the mobile service's base URL when the tenant has none), and the
 * user's access token is sent with it. Client-to-hub methods: JoinChat(challengeId),
 * SendMessage(challengeId, message), EditMessage(challengeId, messageId, message). Hub-to-client
 * methods, each with a ChatMessageDetails: NewMessage, EditMessage, WriteMessageSeen,
 * SetAnnouncement (a null message when the announcement was deleted). History, unread state and
 * announcements are plain API calls under api/Chat.
 */
using Microsoft.AspNetCore.SignalR.Client;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    /// <summary>
    /// All connection state and all event handlers are static, so every instance shares one
    /// connection, one joined challenge and one set of subscribers. Instance fields only supply the
    /// services used to build the connection and to call the API.
    /// </summary>
    public class ChatService : IChatService
    {
        private const string HubPath = "/chathub";
        /// <summary>
        /// Number of messages requested per page when GetMessagesFromServerNewerThan walks back
        /// through the history.
        /// </summary>
        private const int NewerPageSize = 50;

        /// <summary>
        /// Serialises building, starting and disposing the shared connection, so two callers cannot
        /// create or start it at the same time. Hub method invocations do not take this lock.
        /// </summary>
        private static readonly SemaphoreSlim _connectionLock = new SemaphoreSlim(1, 1);
        private static HubConnection _connection;
        /// <summary>
        /// The challenge last joined. It is joined again after an automatic reconnect, and set to
        /// null by Close.
        /// </summary>
        private static string _challengeId;

        /// <summary>
        /// Handlers live in static delegates so that a subscription made through any instance is
        /// raised by the connection, whichever instance built it.
        /// </summary>
        private static Func<Task> _onReconnected;
        private static Func<object, Task> _onNewMessage;
        private static Func<object, Task> _onEditMessage;
        private static Func<object, Task> _onWriteMessageSeenCommand;
        private static Func<object, Task> _onSetAnnouncement;

        private readonly IAppService _appService;
        private readonly IUserContext _userContext;
        private readonly IConfigurationManager _configurationManager;
        private readonly ITenantConfigurationReceiver _tenantConfigurationReceiver;

        public ChatService(
            IAppService appService,
            IUserContext userContext,
            IConfigurationManager configurationManager,
            ITenantConfigurationReceiver tenantConfigurationReceiver)
        {
            _appService = appService;
            _userContext = userContext;
            _configurationManager = configurationManager;
            _tenantConfigurationReceiver = tenantConfigurationReceiver;
        }

        /// <summary>
        /// Each event forwards to its static delegate. A handler stays registered for the life of
        /// the process until it is removed, and Close does not remove it.
        /// </summary>
        public event Func<Task> OnReconnected { add => _onReconnected += value; remove => _onReconnected -= value; }
        public event Func<object, Task> OnNewMessage { add => _onNewMessage += value; remove => _onNewMessage -= value; }
        public event Func<object, Task> OnEditMessage { add => _onEditMessage += value; remove => _onEditMessage -= value; }
        public event Func<object, Task> OnWriteMessageSeenCommand { add => _onWriteMessageSeenCommand += value; remove => _onWriteMessageSeenCommand -= value; }
        public event Func<object, Task> OnSetAnnouncement { add => _onSetAnnouncement += value; remove => _onSetAnnouncement -= value; }

        /// <summary>
        /// Static status set by EnsureConnectedAsync, Close and the connection's lifecycle
        /// callbacks. It can differ from the connection's own State, which is what IsConnected
        /// reads.
        /// </summary>
        public static SignalRHubConnectionStates State { get; private set; } = SignalRHubConnectionStates.Disconnected;

        public bool IsConnected => _connection != null && _connection.State == HubConnectionState.Connected;

        #region Hub

        /// <summary>
        /// Builds the connection on first use and starts it only when it is Disconnected; a
        /// connection that is connecting, connected or reconnecting is left alone. A start failure
        /// sets Faulted, is logged and is rethrown. The built connection is kept, so the next call
        /// retries StartAsync on it.
        /// </summary>
        public async Task EnsureConnectedAsync()
        {
            await _connectionLock.WaitAsync();
            try
            {
                if (_connection == null)
                {
                    // The hub URL is resolved only here. A different tenant chat URL takes effect
                    // only after Close drops the connection.
                    _connection = BuildConnection(await GetHubUrlAsync());
                }

                if (_connection.State == HubConnectionState.Disconnected)
                {
                    await _connection.StartAsync();
                    State = SignalRHubConnectionStates.Connected;
                }
            }
            catch (Exception ex)
            {
                State = SignalRHubConnectionStates.Faulted;
                Logger.LogError("ChatService: unable to connect to the chat hub", ex);
                throw;
            }
            finally
            {
                _connectionLock.Release();
            }
        }

        /// <summary>
        /// The challenge id is stored only after the hub accepted JoinChat, so a failed join keeps
        /// the previous id for rejoining after reconnects.
        /// </summary>
        public async Task JoinChat(string challengeId)
        {
            await EnsureConnectedAsync();
            await _connection.InvokeAsync("JoinChat", challengeId);
            SetChallengeId(challengeId);
        }

        /// <summary>
        /// Only records which challenge to rejoin after a reconnect; it sends nothing to the hub.
        /// </summary>
        public void SetChallengeId(string challengeId)
        {
            _challengeId = challengeId;
        }

        /// <summary>
        /// The challenge id is passed as given and is not recorded, so sending does not change
        /// which chat is rejoined after a reconnect.
        /// </summary>
        public async Task SendMessage(string challengeId, string message)
        {
            await EnsureConnectedAsync();
            await _connection.InvokeAsync("SendMessage", challengeId, message);
        }

        /// <summary>
        /// Sends Guids, whereas JoinChat and SendMessage pass the challenge id as a string.
        /// </summary>
        public async Task EditMessage(Guid challengeId, Guid messageId, string message)
        {
            await EnsureConnectedAsync();
            await _connection.InvokeAsync("EditMessage", challengeId, messageId, message);
        }

        /// <summary>
        /// After disposal the next EnsureConnectedAsync builds a new connection and reads the hub
        /// URL again. Handlers subscribed to the events remain registered.
        /// </summary>
        public async Task Close()
        {
            await _connectionLock.WaitAsync();
            try
            {
                if (_connection != null)
                {
                    await _connection.DisposeAsync();
                    _connection = null;
                }

                _challengeId = null;
                State = SignalRHubConnectionStates.Disconnected;
            }
            finally
            {
                _connectionLock.Release();
            }
        }

        /// <summary>
        /// The token provider reads userContext.AccessToken each time the client asks for it, so a
        /// renewed token is used on later connects instead of being fixed at build time.
        /// </summary>
        private HubConnection BuildConnection(string hubUrl)
        {
            var userContext = _userContext;
            var connection = new HubConnectionBuilder()
                .WithUrl(hubUrl, options => options.AccessTokenProvider = () => Task.FromResult(userContext.AccessToken))
                .WithAutomaticReconnect()
                .Build();

            // Each lambda reads the static handler field when a message arrives, so handlers added
            // after the connection was built still receive messages.
            connection.On<ChatMessageDetails>("NewMessage", message => Raise(_onNewMessage, message));
            connection.On<ChatMessageDetails>("EditMessage", message => Raise(_onEditMessage, message));
            connection.On<ChatMessageDetails>("WriteMessageSeen", message => Raise(_onWriteMessageSeenCommand, message));
            connection.On<ChatMessageDetails>("SetAnnouncement", message => Raise(_onSetAnnouncement, message));

            // With automatic reconnect the state moves to LostConnection while retrying and back
            // to Connected afterwards. Closed fires when the connection is stopped or reconnecting
            // gives up.
            connection.Reconnecting += error =>
            {
                State = SignalRHubConnectionStates.LostConnection;
                return Task.CompletedTask;
            };
            connection.Reconnected += async connectionId =>
            {
                State = SignalRHubConnectionStates.Connected;
                // A reconnected connection has a new connection id, so the last joined challenge
                // is joined again before the OnReconnected handlers run.
                if (!string.IsNullOrEmpty(_challengeId))
                {
                    await connection.InvokeAsync("JoinChat", _challengeId);
                }

                var handlers = _onReconnected;
                if (handlers != null)
                {
                    // Reconnect handlers are awaited one at a time in subscription order. Unlike
                    // Raise, an exception thrown here skips the remaining handlers.
                    foreach (Func<Task> handler in handlers.GetInvocationList())
                    {
                        await handler();
                    }
                }
            };
            connection.Closed += error =>
            {
                // A null error means the connection was stopped normally; any error means it ended
                // after a failure.
                State = error == null ? SignalRHubConnectionStates.Disconnected : SignalRHubConnectionStates.Faulted;
                return Task.CompletedTask;
            };

            return connection;
        }

        /// <summary>
        /// Awaits each subscribed handler in turn and logs any exception it throws, so one failing
        /// handler does not stop the others or reach the hub client.
        /// </summary>
        private static async Task Raise(Func<object, Task> handlers, object payload)
        {
            if (handlers == null)
            {
                return;
            }

            foreach (Func<object, Task> handler in handlers.GetInvocationList())
            {
                try
                {
                    await handler(payload);
                }
                catch (Exception ex)
                {
                    Logger.LogError("ChatService: a chat event handler failed", ex);
                }
            }
        }

        private async Task<string> GetHubUrlAsync()
        {
            // A missing configuration or a blank chat URL falls back to the mobile service URL. A
            // trailing slash is trimmed, so a base ending in "/" gives base/chathub with no double
            // slash.
            var tenantConfig = await _tenantConfigurationReceiver.GetConfiguration(true);
            var baseUrl = string.IsNullOrWhiteSpace(tenantConfig?.ChatUrl)
                ? _configurationManager.ServerContext.Current.MobileService
                : tenantConfig.ChatUrl;

            return baseUrl.TrimEnd('/') + HubPath;
        }

        #endregion

        #region Api

        /// <summary>
        /// Returns null on any failure, so callers must handle a missing header.
        /// </summary>
        public async Task<ProjectHeaderInfo> GetChatHeaderAsync(Guid projectId)
        {
            try
            {
                return await _appService.GetCorrespondingServiceClient()
                    .InvokeApiAsync<ProjectHeaderInfo>($"Chat/{projectId}/header", HttpMethod.Get, null);
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to load the chat header: ", ex);
                return null;
            }
        }

        /// <summary>
        /// A failure gives an empty page, but a null reply from the server is passed on as null.
        /// </summary>
        public async Task<VirtualizationResult<ProjectChatInfo>> GetProjectListAsync(ChatFilterModel filter)
        {
            try
            {
                return await _appService.GetCorrespondingServiceClient()
                    .InvokeApiAsync<ChatFilterModel, VirtualizationResult<ProjectChatInfo>>("Chat/projects", filter, HttpMethod.Post, null);
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to load the chats: ", ex);
                return new VirtualizationResult<ProjectChatInfo> { Items = new List<ProjectChatInfo>() };
            }
        }

        public async Task<List<Guid>> GetUnreadProjectListAsync()
        {
            try
            {
                var result = await _appService.GetCorrespondingServiceClient()
                    .InvokeApiAsync<List<Guid>>("Chat/unread", HttpMethod.Get, null);
                // Both a null reply and a failure become an empty list.
                return result ?? new List<Guid>();
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to load the unread chats: ", ex);
                return new List<Guid>();
            }
        }

        public async Task<int> GetUnreadMessageCountAsync(Guid challengeId)
        {
            try
            {
                // A failure reads as zero unread messages.
                return await _appService.GetCorrespondingServiceClient()
                    .InvokeApiAsync<int>($"Chat/{challengeId}/unreadcount", HttpMethod.Get, null);
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to load the unread message count: ", ex);
                return 0;
            }
        }

        /// <summary>
        /// The message id is a string and must parse as a Guid, or Guid.Parse throws before any
        /// call. API errors are not caught here, unlike most of the other Api methods.
        /// </summary>
        public async Task SetMessageReadAsync(ChatMessageDetails chatMessage)
        {
            var model = new ChatMessageModel { ProjectId = chatMessage.ProjectId, Id = Guid.Parse(chatMessage.Id) };
            await _appService.GetCorrespondingServiceClient()
                .InvokeApiAsync<ChatMessageModel, bool>($"Chat/{chatMessage.ProjectId}/read", model, HttpMethod.Post, null);
        }

        /// <summary>
        /// startOn is an item offset and takeCount a count. A null reply becomes an empty page, and
        /// exceptions from the call reach the caller.
        /// </summary>
        public async Task<VirtualizationResult<ChatMessageDetails>> GetChatMessages(Guid challengeId, int startOn = 0, int takeCount = 10)
        {
            var paging = new PagingModel { Skip = startOn, Take = takeCount };
            var result = await _appService.GetCorrespondingServiceClient()
                .InvokeApiAsync<PagingModel, VirtualizationResult<ChatMessageDetails>>($"Chat/{challengeId}/messages", paging, HttpMethod.Post, null);

            return result ?? new VirtualizationResult<ChatMessageDetails> { Items = new List<ChatMessageDetails>() };
        }

        /// <summary>
        /// Converts one page of server messages to ChallengeChatMessage; challengeId must parse as
        /// a Guid.
        /// </summary>
        public async Task<List<ChallengeChatMessage>> GetMessages(string challengeId, int skip = 0, int take = 10, bool pullFromServer = false)
        {
            var page = await GetChatMessages(Guid.Parse(challengeId), skip, take);
            return page.Items.Select(m => ToChallengeChatMessage(challengeId, m)).ToList();
        }

        // Pages through the history (newest first) until it reaches messages no newer than the date.
        public async Task<List<ChallengeChatMessage>> GetMessagesFromServerNewerThan(string challengeId, DateTimeOffset date)
        {
            var newer = new List<ChallengeChatMessage>();
            var skip = 0;
            while (true)
            {
                var page = await GetChatMessages(Guid.Parse(challengeId), skip, NewerPageSize);
                var items = page.Items.ToList();
                // CreatedDate becomes a DateTimeOffset according to its DateTime kind: Utc stays
                // UTC, and any other kind is read as local time. The result is then compared with
                // the given date as an instant.
                newer.AddRange(items.Where(m => new DateTimeOffset(m.CreatedDate) > date).Select(m => ToChallengeChatMessage(challengeId, m)));

                // The loop stops on the last page, on an empty page, or on a page holding any
                // message at or before the date; this relies on newest-first order. Example with a
                // date of 10:00 and pages of 50: if page one is all later than 10:00, skip becomes
                // 50. If page two then has 20 later and 30 earlier messages, those 20 are added
                // and 70 are returned.
                if (!page.HasNext || items.Count == 0 || items.Any(m => new DateTimeOffset(m.CreatedDate) <= date))
                {
                    return newer;
                }

                // Advances by the number of items actually returned, not by NewerPageSize.
                skip += items.Count;
            }
        }

        public async Task<bool> SendAnnouncementAsync(Guid challengeId, string message)
        {
            try
            {
                // No Id is sent; the announcement is attached to the challenge given as ProjectId.
                var model = new ChatMessageModel { ProjectId = challengeId, Message = message };
                return await _appService.GetCorrespondingServiceClient()
                    .InvokeApiAsync<ChatMessageModel, bool>("Chat/announcement", model, HttpMethod.Post, null);
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to send the announcement: ", ex);
                return false;
            }
        }

        public async Task<bool> UpdateAnnouncementAsync(Guid challengeId, Guid announcementId, string message, bool notify = false)
        {
            try
            {
                // notify is sent as DoNotifyParticipants and defaults to false, so participants
                // are told about the edit only when asked.
                var model = new EditAnnouncementModel
                {
                    ProjectId = challengeId,
                    Id = announcementId,
                    Message = message,
                    DoNotifyParticipants = notify
                };
                return await _appService.GetCorrespondingServiceClient()
                    .InvokeApiAsync<EditAnnouncementModel, bool>("Chat/announcement", model, HttpMethod.Put, null);
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to update the announcement: ", ex);
                return false;
            }
        }

        public async Task<bool> DeleteAnnouncementAsync(Guid challengeId)
        {
            try
            {
                // The challenge id goes in both the route and the body, so the announcement is
                // addressed through its challenge, not by an id of its own.
                return await _appService.GetCorrespondingServiceClient()
                    .InvokeApiAsync<Guid, bool>($"Chat/announcement/delete/{challengeId}", challengeId, HttpMethod.Post, null);
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to delete the announcement: ", ex);
                return false;
            }
        }

        /// <summary>
        /// Creator fields are null when CreatorDetails is missing, and CreatedBy is the creator's
        /// id turned into a string.
        /// </summary>
        private static ChallengeChatMessage ToChallengeChatMessage(string challengeId, ChatMessageDetails message)
        {
            return new ChallengeChatMessage
            {
                Id = message.Id,
                ChallengeId = challengeId,
                Message = message.Message,
                CreatedAt = new DateTimeOffset(message.CreatedDate),
                UpdatedAt = message.UpdatedAt,
                CreatedBy = message.CreatorDetails?.Id.ToString(),
                FirstName = message.CreatorDetails?.FirstName,
                LastName = message.CreatorDetails?.LastName,
                JobTitle = message.CreatorDetails?.JobTitle,
                ProfileImageUrl = message.CreatorDetails?.ProfileImageUrl,
                IsUnread = message.IsUnread
            };
        }

        #endregion
    }
}
