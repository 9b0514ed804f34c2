using System.Net.Http;
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class Attachment
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "size")]
        public int Size { get; set; }
        [JsonProperty(PropertyName = "fileName")]
        public string FileName { get; set; }
        [JsonProperty(PropertyName = "url")]
        public string Url { get; set; }

        [JsonIgnore]
        public MultipartFormDataContent MultipartContent { get; set; }

        [JsonIgnore]
        public string Content { get; set; }

        [JsonIgnore]
        public string LocalFilePath { get; set; }

        /// <summary>
        /// For implemetation phases like novation, challenge insight etc. this field contans phase key otherwise null
        /// </summary>
        [JsonIgnore]
        public string Key { get; set; }

        /// <summary>
        /// From which phase the attachement was added.
        /// This field displays in mat-dialog for challenge view page which shows attachenemts from all phases
        /// </summary>
        [JsonIgnore]
        public ChallengePhases Phase { get; set; }
    }
}
