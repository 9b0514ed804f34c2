/*
 * Sync record with a challenge id and message text.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat
{
    public class ChatMessage : SyncModel
    {
        public string ChallengeId { get; set; }

        public string Message { get; set; }
    }
}
