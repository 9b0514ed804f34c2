/*
 * Declares tracking of the last viewed chat message per challenge: lookup by challenge id, marking
 * a message read, and checking whether a chat has messages.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IChallengeChatLastViewedMessageService
    {
        /// <summary>
        /// pullFromServer defaults to true; pass false to skip it.
        /// </summary>
        Task<ChallengeChatLastViewedMessage> GetChallengeChatLastViewedMessageByChallengeId(string challengeId, bool pullFromServer = true);

        Task SetMessageReaded(ChallengeChatMessage challengeChatMessage);
        Task<bool> CheckIsExistsMessagesInChat(string challengeId);
    }
}
