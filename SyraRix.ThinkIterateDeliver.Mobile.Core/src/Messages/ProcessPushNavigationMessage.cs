/*
 * Messenger message without payload; subscribers act on receiving this type alone.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class ProcessPushNavigationMessage : MvxMessage
    {
        public ProcessPushNavigationMessage(object sender) : base(sender)
        {
        }
    }
}
