/*
 * Signal-only messenger message: the sender is the only thing subscribers can read from it.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class UpdateDraftsTabForNewIdea : MvxMessage
    {
        public UpdateDraftsTabForNewIdea(object sender) : base(sender)
        {
        }
    }
}
