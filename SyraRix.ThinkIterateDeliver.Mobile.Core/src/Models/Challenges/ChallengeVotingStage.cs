/*
 * Sync record giving a sub-stage's voting type and an optional maximum idea count.
 */
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Challenges
{
    public class ChallengeVotingStage : SyncModel
    {
        [JsonProperty(PropertyName = "subStageId")]
        public string SubStageId { get; set; }

        [JsonProperty(PropertyName = "votingType")]
        public VotingTypes VotingType { get; set; }

        /// <summary>
        /// Nullable, so a JSON null or a missing value stays null rather than becoming 0.
        /// </summary>
        [JsonProperty(PropertyName = "maxIdeasCount")]
        public int? MaxIdeasCount { get; set; }
    }
}
