/*
 * Chat message payload plus a flag for notifying participants.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat
{
    public class EditAnnouncementModel : ChatMessageModel
    {
        public bool DoNotifyParticipants { get; set; }
    }
}
