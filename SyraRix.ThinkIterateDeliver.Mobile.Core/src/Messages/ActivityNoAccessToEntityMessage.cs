/*
 * Messenger message carrying nothing but its sender, so subscribers react to its type alone.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class ActivityNoAccessToEntityMessage : MvxMessage
    {
        public ActivityNoAccessToEntityMessage(object sender) : base(sender)
        {
        }
    }
}
