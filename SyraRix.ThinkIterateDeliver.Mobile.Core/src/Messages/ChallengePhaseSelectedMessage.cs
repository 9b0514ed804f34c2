/*
 * Messenger message announcing a chosen ChallengePhases value. The constructor's subStage becomes
 * SelectedPhase, which subscribers can read but not change.
 */
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class ChallengePhaseSelectedMessage : MvxMessage
    {
        public ChallengePhases SelectedPhase { get; private set; }

        public ChallengePhaseSelectedMessage(
            object sender,
            ChallengePhases subStage
            ) : base(sender)
        {
            SelectedPhase = subStage;
        }
    }
}
