/*
 * Messenger message that hands one ChallengeStageMenuModel from the publisher to subscribers.
 */
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Challenge;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class VoteSubStageSelectedMessage : MvxMessage
    {
        /// <summary>
        /// Set once in the constructor and read-only from outside; a null argument is stored as
        /// given.
        /// </summary>
        public ChallengeStageMenuModel SelectedSubStage { get; private set; }

        public VoteSubStageSelectedMessage(object sender, ChallengeStageMenuModel subStage) : base(sender)
        {
            SelectedSubStage = subStage;
        }
    }
}
