/*
 * Holds a duration model for each of four phases: learn, ideate, vote and experiment. Each stays
 * null until set.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class ChallengePhasesModel
    {
        public PhaseDurationModel LearnPhase { get; set; }
        public PhaseDurationModel IdeatePhase { get; set; }
        public PhaseDurationModel VotePhase { get; set; }
        public PhaseDurationModel ExperimentPhase { get; set; }
    }
}
