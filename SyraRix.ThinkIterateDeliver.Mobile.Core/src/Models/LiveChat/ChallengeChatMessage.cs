/*
 * Sync record of one challenge chat message. It holds the text together with the sender's id,
 * first and last name, job title and image URL. Each serialized property maps to a fixed camelCase
 * JSON name.
 */
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat
{
    public class ChallengeChatMessage : SyncModel
    {
        [JsonProperty(PropertyName = "challengeId")]
        public string ChallengeId { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "createdBy")]
        public string CreatedBy { get; set; }

        [JsonProperty(PropertyName = "firstName")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "lastName")]
        public string LastName { get; set; }

        [JsonProperty(PropertyName = "jobTitle")]
        public string JobTitle { get; set; }

        [JsonProperty(PropertyName = "profileImageUrl")]
        public string ProfileImageUrl { get; set; }

        /// <summary>
        /// IsUnread is local state and is never read from or written to JSON.
        /// </summary>
        [JsonIgnore]
        public bool IsUnread { get; set; }
    }
}
