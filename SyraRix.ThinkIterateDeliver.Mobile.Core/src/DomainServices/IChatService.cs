/*
 * Declares the challenge chat contract. A connection raises events for reconnects, new and edited
 * messages, seen-message commands and announcements. Asynchronous calls join a chat, send, edit,
 * page and mark messages, and manage announcements. Each event is a Func returning Task, and every
 * event except OnReconnected receives an object payload.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IChatService
    {
        event Func<Task> OnReconnected;
        event Func<object, Task> OnNewMessage;
        event Func<object, Task> OnEditMessage;
        event Func<object, Task> OnWriteMessageSeenCommand;
        event Func<object, Task> OnSetAnnouncement;

        bool IsConnected { get; }

        Task JoinChat(string challengeId);
        Task EnsureConnectedAsync();
        Task<ProjectHeaderInfo> GetChatHeaderAsync(Guid projectId);
        Task<VirtualizationResult<ProjectChatInfo>> GetProjectListAsync(ChatFilterModel filter);
        Task<List<Guid>> GetUnreadProjectListAsync();
        Task SendMessage(string challengeId, string message);
        Task EditMessage(Guid challengeId, Guid messageId, string message);
        Task<int> GetUnreadMessageCountAsync(Guid challengeId);
        Task SetMessageReadAsync(ChatMessageDetails chatMessage);
        /// <summary>
        /// GetChatMessages pages with startOn and takeCount over a Guid challenge id. GetMessages
        /// uses skip and take over a string id, and its pullFromServer defaults to false.
        /// </summary>
        Task<VirtualizationResult<ChatMessageDetails>> GetChatMessages(Guid challengeId, int startOn = 0, int takeCount = 10);
        Task<List<ChallengeChatMessage>> GetMessages(string challengeId, int skip = 0, int take = 10, bool pullFromServer = false);
        Task Close();
        void SetChallengeId(string challengeId);
        Task<List<ChallengeChatMessage>> GetMessagesFromServerNewerThan(string challengeId, DateTimeOffset date);

        /// <summary>
        /// Each announcement call reports its outcome as a bool; notify on update defaults to
        /// false.
        /// </summary>
        Task<bool> SendAnnouncementAsync(Guid challengeId, string message);
        Task<bool> UpdateAnnouncementAsync(Guid challengeId, Guid announcementId, string message, bool notify = false);
        Task<bool> DeleteAnnouncementAsync(Guid challengeId);
    }
}
