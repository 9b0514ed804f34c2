/*
 * Carries nothing but its sender, so publishing it through the MvvmCross messenger only signals
 * subscribers.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class ResponceCropImageMessage : MvxMessage
    {
        public ResponceCropImageMessage(object sender) : base(sender)
        {
        }
    }
}
