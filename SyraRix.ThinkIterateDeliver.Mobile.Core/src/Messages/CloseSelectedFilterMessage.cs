/*
 * Messenger message without payload; its arrival alone tells subscribers what to do.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class CloseSelectedFilterMessage : MvxMessage
    {
        public CloseSelectedFilterMessage(object sender) : base(sender)
        {
        }
    }
}
