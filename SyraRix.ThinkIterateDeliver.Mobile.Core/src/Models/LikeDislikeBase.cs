/*
 * Base for synced like or dislike records. Each subclass supplies its own ParentId, which is kept
 * out of JSON. The user, creator and modifier ids share lowercase keys, and only subclasses can
 * construct an instance.
 */
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public abstract class LikeDislikeBase : SyncModel
    {
        [JsonIgnore]
        public abstract string ParentId { get; set; }

        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; set; }

        [JsonProperty(PropertyName = "createdBy")]
        public string CreatedBy { get; set; }

        [JsonProperty(PropertyName = "modifiedBy")]
        public string ModifiedBy { get; set; }

        protected LikeDislikeBase() { }
    }
}
