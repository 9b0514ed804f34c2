/*
 * Sync record tying an idea id to a sub-stage id, with creator and modifier ids. JsonProperty
 * fixes the camelCase JSON names, so renaming a C# property keeps the wire format.
 */
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Challenges
{
    public class ChallengeIdeaSubStage : SyncModel
    {
        [JsonProperty(PropertyName = "ideaId")]
        public string IdeaId { get; set; }

        [JsonProperty(PropertyName = "subStageId")]
        public string SubStageId { get; set; }

        [JsonProperty(PropertyName = "createdBy")]
        public string CreatedBy { get; set; }

        [JsonProperty(PropertyName = "modifiedBy")]
        public string ModifiedBy { get; set; }
    }
}
