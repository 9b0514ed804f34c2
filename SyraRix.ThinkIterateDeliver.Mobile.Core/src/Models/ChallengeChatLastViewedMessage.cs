/*
 * Synced record linking a challenge and its creator to a chat message id and that message's update
 * time.
 */
using System;
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class ChallengeChatLastViewedMessage : SyncModel
    {
        [JsonProperty(PropertyName = "createdBy")]
        public string CreatedBy { get; set; }

        [JsonProperty(PropertyName = "challengeId")]
        public string ChallengeId { get; set; }

        [JsonProperty(PropertyName = "messageId")]
        public string MessageId { get; set; }

        /// <summary>
        /// Stored as DateTimeOffset, so the offset of the message's update time is kept alongside
        /// the id.
        /// </summary>
        [JsonProperty(PropertyName = "messageUpdatedAt")]
        public DateTimeOffset MessageUpdatedAt { get; set; }

        /// <summary>
        /// Shows that we already have a chat notificaiton with specied messageId
        /// </summary>
        [JsonProperty(PropertyName = "isExistsNewMessage")]
        public bool IsExistsNewMessage { get; set; }
    }
}
