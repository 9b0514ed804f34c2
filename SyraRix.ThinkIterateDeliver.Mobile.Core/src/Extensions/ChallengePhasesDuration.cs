/*
 * Holds start and end text for the four phases (learn, ideate, vote and experiment). GetTimeline
 * creates it, and nothing here validates, formats or links the strings.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions
{
    public class ChallengePhasesDuration
    {
        public string LearnPhaseDurationStart { get; set; }

        public string LearnPhaseDurationEnd { get; set; }

        public string IdeatePhaseDurationStart { get; set; }

        public string IdeatePhaseDurationEnd { get; set; }

        public string VotePhaseDurationStart { get; set; }

        public string VotePhaseDurationEnd { get; set; }

        public string ExperimentPhaseDurationStart { get; set; }

        public string ExperimentPhaseDurationEnd { get; set; }

    }
}
