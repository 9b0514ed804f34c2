/*
 * Detailed chat message with text, creation time, announcement and modified flags, creator profile
 * and project id.
 */
using Newtonsoft.Json;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat
{
    public class ChatMessageDetails : SyncModel
    {
        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "createdDate")]
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// These members have no JsonProperty, so Newtonsoft.Json uses their C# names, matched
        /// case-insensitively when reading.
        /// </summary>
        public bool IsAnnouncement { get; set; }

        public bool IsModified { get; set; }

        [JsonProperty(PropertyName = "creatorDetails")]
        public UserProfileBasicDetailsModel CreatorDetails { get; set; }

        [JsonIgnore]
        public bool IsUnread { get; set; }

        public Guid ProjectId { get; set; }
    }
}
