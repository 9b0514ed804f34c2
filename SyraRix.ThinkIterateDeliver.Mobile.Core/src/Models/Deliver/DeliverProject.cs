/*
 * Sync record for a deliver project. It links an iterate project and a challenge idea by string id
 * and holds the business objective, name, description, key-result count, stage and creator. Each
 * serialized property maps to a fixed camelCase JSON name.
 */
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Deliver
{
    public class DeliverProject : SyncModel
    {
        [JsonProperty(PropertyName = "iterateProjectId")]
        public string IterateProjectId { get; set; }

        [JsonProperty(PropertyName = "challengeIdeaId")]
        public string ChallengeIdeaId { get; set; }

        [JsonProperty(PropertyName = "businessObjective")]
        public string BusinessObjective { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "keyResultCount")]
        public int KeyResultCount { get; set; }

        /// <summary>
        /// Newtonsoft.Json writes the enum as a number unless a string enum converter is
        /// configured.
        /// </summary>
        [JsonProperty(PropertyName = "stage")]
        public DeliverProjectStages Stage { get; set; }

        [JsonProperty(PropertyName = "createdBy")]
        public string CreatedBy { get; set; }

        /// <summary>
        /// CoverUrl never comes from JSON and must be filled in code.
        /// </summary>
        [JsonIgnore]
        public string CoverUrl { get; set; }
    }
}
