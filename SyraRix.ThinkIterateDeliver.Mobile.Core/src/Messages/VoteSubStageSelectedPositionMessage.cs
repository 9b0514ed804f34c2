/*
 * Holds no payload beyond its sender, so it only signals subscribers and carries no position
 * value.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class VoteSubStageSelectedPositionMessage : MvxMessage
    {
        public VoteSubStageSelectedPositionMessage(object sender) : base(sender)
        {
        }
    }
}
