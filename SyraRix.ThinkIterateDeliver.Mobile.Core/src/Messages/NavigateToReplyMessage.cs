/*
 * Messenger message carrying only its sender, with no other fields.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class NavigateToReplyMessage : MvxMessage
    {
        public NavigateToReplyMessage(object sender) : base(sender)
        {
        }
    }
}
