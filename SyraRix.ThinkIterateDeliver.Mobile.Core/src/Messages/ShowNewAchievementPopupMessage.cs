/*
 * Carries no data beyond its sender; it acts as a pure trigger on the messenger.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class ShowNewAchievementPopupMessage : MvxMessage
    {
        public ShowNewAchievementPopupMessage(object sender) : base(sender)
        {
        }
    }
}
