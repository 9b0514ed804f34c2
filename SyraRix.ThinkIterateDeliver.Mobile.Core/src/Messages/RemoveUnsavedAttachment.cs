/*
 * Messenger message with no fields beyond its sender; the type is the signal.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class RemoveUnsavedAttachment : MvxMessage
    {
        public RemoveUnsavedAttachment(object sender) : base(sender)
        {
        }
    }
}
