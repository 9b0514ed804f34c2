/*
 * Records one user's opinion on an entity as a synced record. The entity id, opinion id and
 * creator map to lowercase JSON keys.
 */
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class EntityOpinion : SyncModel
    {
        [JsonProperty(PropertyName = "entityId")]
        public string EntityId { get; set; }

        [JsonProperty(PropertyName = "userOpinionId")]
        public string UserOpinionId { get; set; }

        [JsonProperty(PropertyName = "createdBy")]
        public string CreatedBy { get; set; }
    }
}
