/*
 * Messenger message holding just its sender and no other data at all.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class FilterCategorySelectMessage : MvxMessage
    {
        public FilterCategorySelectMessage(object sender) : base(sender)
        {
        }
    }
}
