/*
 * Holds challenge counts for the dashboard, both per stage and per condition. It also holds
 * StagesInfo, a list of four StatisticItem entries built in the constructor from the Learn,
 * Ideate, Vote and Experiment counts, in that order.
 */
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard
{
    public struct ChallengeAnalyticsCounts
    {
        /// <summary>
        /// Each of the eleven arguments goes to its matching property; only the four stage counts
        /// also feed StagesInfo.
        /// </summary>
        public ChallengeAnalyticsCounts(int activeChallengeCount, int experimentChallengeCount, int voteChallengeCount, int ideateChallengeCount, int learnChallengeCount, int countOfchallengeWithoutUserIdeas, int countOfchallengeWithoutUserSuggestion, int countOfchallengeWithoutUserVote, int countOpenToJoinChallenge, int onHoldChallengesCount, int urgentChallengesCount)
        {
            ActiveChallengeCount = activeChallengeCount;
            ExperimentChallengeCount = experimentChallengeCount;
            VoteChallengeCount = voteChallengeCount;
            IdeateChallengeCount = ideateChallengeCount;
            LearnChallengeCount = learnChallengeCount;
            CountOfchallengeWithoutUserVote = countOfchallengeWithoutUserVote;
            CountOfchallengeWithoutUserIdeas = countOfchallengeWithoutUserIdeas;
            CountOfchallengeWithoutUserSuggestion = countOfchallengeWithoutUserSuggestion;
            CountOpenToJoinChallenge = countOpenToJoinChallenge;
            OnHoldChallengesCount = onHoldChallengesCount;
            UrgentChallengesCount = urgentChallengesCount;
            // StagesInfo copies the int values at construction, so later assignments to
            // LearnChallengeCount or the other stage properties do not change it. Because this is
            // a struct, copies share the same list instance. A value made with default or new
            // ChallengeAnalyticsCounts() has StagesInfo set to null.
            StagesInfo = new List<StatisticItem>
            {
                new StatisticItem("Learn", learnChallengeCount),
                new StatisticItem("Ideate", ideateChallengeCount),
                new StatisticItem("Vote", voteChallengeCount),
                new StatisticItem("Experiment", experimentChallengeCount)
            };
        }

        public int ActiveChallengeCount { get; set; }
        public int ExperimentChallengeCount { get; set; }
        public int VoteChallengeCount { get; set; }
        public int IdeateChallengeCount { get; set; }
        public int LearnChallengeCount { get; set; }
        public int CountOfchallengeWithoutUserIdeas { get; set; }
        public int CountOfchallengeWithoutUserSuggestion { get; set; }
        public int CountOfchallengeWithoutUserVote { get; set; }
        public int CountOpenToJoinChallenge { get; set; }
        public int OnHoldChallengesCount { get; set; }
        public int UrgentChallengesCount { get; set; }

        public List<StatisticItem> StagesInfo;
    }
}
