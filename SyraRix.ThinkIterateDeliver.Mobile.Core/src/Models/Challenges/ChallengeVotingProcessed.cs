/*
 * Sync record pairing a sub-stage id with a user id under fixed camelCase JSON names.
 */
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Challenges
{
    public class ChallengeVotingProcessed : SyncModel
    {
        [JsonProperty(PropertyName = "subStageId")]
        public string SubStageId { get; set; }

        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; set; }
    }
}
