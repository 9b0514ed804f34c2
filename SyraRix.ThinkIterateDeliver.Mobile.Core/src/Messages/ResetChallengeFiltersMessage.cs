/*
 * Messenger message without payload; its delivery is the entire signal to subscribers.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class ResetChallengeFiltersMessage : MvxMessage
    {
        public ResetChallengeFiltersMessage(object sender) : base(sender)
        {
        }
    }
}
