/*
 * Holds no payload beyond the sender; subscribers react only to the fact that it was published.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class ShowAchievementInfoMessage : MvxMessage
    {
        public ShowAchievementInfoMessage(object sender) : base(sender)
        {
        }
    }
}
