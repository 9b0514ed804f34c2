/*
 * Profile image record with a file name, size, key, content and link. The Url property reads and
 * writes the JSON key "avatarUrl", not "url".
 */
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class UserProfileImage : SyncModel
    {
        [JsonProperty(PropertyName = "fileName")]
        public string FileName { get; set; }

        [JsonProperty(PropertyName = "size")]
        public int Size { get; set; }

        [JsonProperty(PropertyName = "key")]
        public string Key { get; set; }

        [JsonProperty(PropertyName = "avatarUrl")]
        public string Url { get; set; }

        [JsonProperty(PropertyName = "content")]
        public string Content { get; set; }
    }
}
