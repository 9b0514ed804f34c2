/*
 * Flat set of challenge counts for a dashboard. It has one integer each for the learn, ideate,
 * vote and experiment phases, for closed, active, on-hold, urgent and open-to-join challenges, and
 * for three user-related filters. Any count missing from the JSON stays 0.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard
{
    public class ChallengeDashboardCounts
    {
        public int LearnChallengeCount { get; set; }

        public int IdeateChallengeCount { get; set; }

        public int VoteChallengeCount { get; set; }

        public int ExperimentChallengeCount { get; set; }

        public int ClosedChallengeCount { get; set; }

        public int ActiveChallengeCount { get; set; }

        public int UserIdeasChallengesCount { get; set; }

        public int UserSuggestionsChallengeCount { get; set; }

        public int UserNoVoteChallengeCount { get; set; }

        public int OpenToJoinChallengeCount { get; set; }

        public int OnHoldChallengeCount { get; set; }
        
        public int UrgentChallengeCount { get; set; }
    }
}
