/*
 * Has no fields of its own, so subscribers get only the sender from the base MvxMessage.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class ShowDraftIdeaInfoMessage : MvxMessage
    {
        public ShowDraftIdeaInfoMessage(object sender) : base(sender)
        {
        }
    }
}
