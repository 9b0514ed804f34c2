/*
 * A bare messenger signal: the base MvxMessage keeps the sender, and nothing else is carried.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class ShowChallengeInfoMessage : MvxMessage
    {
        public ShowChallengeInfoMessage(object sender) : base(sender)
        {
        }
    }
}
