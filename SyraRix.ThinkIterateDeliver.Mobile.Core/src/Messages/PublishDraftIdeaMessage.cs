/*
 * Messenger message that holds only its sender and carries no further data.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class PublishDraftIdeaMessage : MvxMessage
    {
        public PublishDraftIdeaMessage(object sender) : base(sender)
        {
        }
    }
}
