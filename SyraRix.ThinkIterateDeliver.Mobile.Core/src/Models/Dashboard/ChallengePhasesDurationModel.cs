/*
 * Bundles duration data for four phases; any phase left unset is null, so readers must check each
 * one.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard
{
    public class ChallengePhasesDurationModel
    {
        public ChallengePhaseDurationModel LearnPhase { get; set; }

        public ChallengePhaseDurationModel IdeatePhase { get; set; }

        public ChallengePhaseDurationModel VotePhase { get; set; }

        public ChallengePhaseDurationModel ExperimentPhase { get; set; }
    }
}
