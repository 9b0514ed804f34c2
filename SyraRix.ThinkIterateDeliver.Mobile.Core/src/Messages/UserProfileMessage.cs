/*
 * No payload of its own; subscribers get only the sender from the base class.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class UserProfileMessage : MvxMessage
    {
        public UserProfileMessage(object sender) : base(sender)
        {
        }
    }
}
