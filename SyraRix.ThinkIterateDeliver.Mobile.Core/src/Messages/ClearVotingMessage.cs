/*
 * Messenger message with only a sender; receiving this type is itself the whole signal.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class ClearVotingMessage : MvxMessage
    {
        public ClearVotingMessage(object sender) : base(sender)
        {
        }
    }
}
