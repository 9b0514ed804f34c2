/*
 * One user's vote on one idea for one criterion in one sub-stage, with camel-case JSON keys.
 */
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Votes
{
    /// <summary>
    /// This entity defines vote per idea for each user seperatly
    /// </summary>
    public class ChallengeIdeaVote: SyncModel
    {
        [JsonProperty(PropertyName = "ideaId")]
        public string IdeaId { get; set; }

        [JsonProperty(PropertyName = "votingCriteriaId")]
        public string VotingCriteriaId { get; set; }

        [JsonProperty(PropertyName = "subStageId")]
        public string SubStageId { get; set; }

        /// <summary>
        /// Stored as a double, so fractional scores pass through unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "vote")]
        public double Vote { get; set; }

        [JsonProperty(PropertyName = "createdBy")]
        public string CreatedBy { get; set; }
    }
}
