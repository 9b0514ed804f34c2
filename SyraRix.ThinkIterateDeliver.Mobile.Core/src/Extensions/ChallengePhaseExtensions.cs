/*
 * Ranks one challenge phase against the phase of the tab being shown and returns Current, Previous
 * or Future from fixed rules keyed on challengePhase.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions
{
    public static class ChallengePhaseExtensions
    {
        public static PhaseState GetPhaseState(this ChallengePhases currentTabPhase, ChallengePhases challengePhase)
        {
            // Equality is tested first, so any phase compared with itself is Current before the
            // rules below apply.
            if (challengePhase == currentTabPhase)
            {
                return PhaseState.Current;
            }

            // Learn is Future whenever it is not the tab phase.
            if (challengePhase == ChallengePhases.Learn)
            {
                return PhaseState.Future;
            }

            if (challengePhase == ChallengePhases.Ideate)
            {
                // Ideate is Previous only when the tab is Learn; for example, the Vote or
                // Experiment tab gives Future.
                return currentTabPhase == ChallengePhases.Learn ? PhaseState.Previous : PhaseState.Future;
            }

            if (challengePhase == ChallengePhases.Vote)
            {
                // Vote is Future only on the Experiment tab; the Learn or Ideate tab gives
                // Previous.
                return currentTabPhase == ChallengePhases.Experiment ? PhaseState.Future : PhaseState.Previous;
            }

            if (challengePhase == ChallengePhases.Experiment)
            {
                // Experiment is Previous whenever it is not the tab phase.
                return PhaseState.Previous;
            }

            // Any enum value not handled above falls back to Current.
            return PhaseState.Current;

        }
    }
}
