/*
 * Attachment belonging to a challenge, adding the challengeId JSON field to the base attachment
 * fields.
 */
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class ChallengeAttachment : Attachment
    {
        [JsonProperty(PropertyName = "challengeId")]
        public string ChallengeId { get; set; }
    }
}
