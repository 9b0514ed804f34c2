/*
 * Links a user to a challenge as a synced record. The user, challenge and challenge-creator ids
 * map to lowercase JSON keys. Here the creator is a Guid, while in Comment it is a string.
 */
using System;
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class Contributor : SyncModel
    {
        [JsonProperty(PropertyName = "userId")]
        public Guid UserId { get; set; }

        [JsonProperty(PropertyName = "challengeCreatedBy")]
        public Guid ChallengeCreatedBy { get; set; }

        [JsonProperty(PropertyName = "challengeId")]
        public Guid ChallengeId { get; set; }
    }
}
