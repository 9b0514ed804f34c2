/*
 * Aggregate vote count and average vote value for an idea, read from the camel-case JSON keys
 * shown.
 */
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Votes
{
    public class ChallengeIdeaVotingStatistics: SyncModel
    {
        [JsonProperty(PropertyName = "ideaVotesCount")]
        public int IdeaVotesCount { get; set; }

        [JsonProperty(PropertyName = "averageVotesValue")]
        public double AverageVotesValue { get; set; }
    }
}
