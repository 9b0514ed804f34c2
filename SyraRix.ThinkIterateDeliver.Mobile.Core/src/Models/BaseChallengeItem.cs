/*
 * Shared base for content items posted under a challenge. Counters, authorship, pinning and
 * timestamps map to JSON. The user profile, cover fields, like state and parent challenge are
 * client-side only and marked JsonIgnore. The relative date falls back to LocalCreatedAt when the
 * inherited CreatedAt is unset.
 */
using System;
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class BaseChallengeItem : SyncModel
    {
        /// <summary>
        /// UserProfile starts as an empty model, so it is not null on a freshly created item.
        /// </summary>
        public BaseChallengeItem()
        {
            UserProfile = new UserProfileInfoModel();
        }
        [JsonIgnore]
        public UserProfileInfoModel UserProfile { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "commentsCount")]
        public int CommentsCount { get; set; }
        [JsonProperty(PropertyName = "likesCount")]
        public int LikesCount { get; set; }
        [JsonProperty(PropertyName = "dislikesCount")]
        public int DislikesCount { get; set; }
        [JsonProperty(PropertyName = "attachmentCount")]
        public int AttachmentsCount { get; set; }
        /// <summary>
        /// The attribute binds to ChallengeId below; the doc comment between them does not change
        /// that.
        /// </summary>
        [JsonProperty(PropertyName = "challengeId")]

        /// <summary>
        /// Required when contributor adds Content
        /// </summary>
        public string ChallengeId { get; set; }

        /// <summary>
        /// Local creation ensures, that ordering is kept when casting content in an offline-mode
        /// </summary>
        [JsonProperty(PropertyName = "localCreatedAt")]
        public DateTimeOffset LocalCreatedAt { get; set; }

        [JsonIgnore]
        public string CoverUrl { get; set; }

        /// <summary>
        /// Used for pushing back into Azure
        /// </summary>
        [JsonIgnore]
        public string CoverContent { get; set; }

        [JsonProperty(PropertyName = "createdBy")]
        public string CreatedBy { get; set; }

        [JsonProperty(PropertyName = "challengeCreatedBy")]
        public string ChallengeCreatedBy { get; set; }

        [JsonProperty(PropertyName = "isPinned")]
        public bool IsPinned { get; set; }

        [JsonIgnore]
        public string OriginalUrl { get; set; }

        [JsonIgnore]
        public bool Liked { get; set; }
        [JsonIgnore]
        public bool Disliked { get; set; }

        [JsonIgnore]
        public Challenge ParentChallenge { get; set; }

        [JsonIgnore]
        public override string CreatedAtRelativeInfo
        {
            get
            {
                // A default (unset) CreatedAt falls back to LocalCreatedAt. For example, an item
                // with CreatedAt unset and LocalCreatedAt at 10:00 shows its age from 10:00.
                // DateTime keeps the wall-clock value and drops the offset.
                var createdAt = CreatedAt == default ? LocalCreatedAt : CreatedAt;
                return createdAt.DateTime.ToRelativeDate();
            }
        }

        /// <summary>
        /// Read-only alias that returns ChallengeId.
        /// </summary>
        [JsonIgnore]
        public string ParentChallengeId => ChallengeId;

        /// <summary>
        /// This is the last edit of the Content
        /// </summary>
        [JsonProperty(PropertyName = "originalUpdatedAt")]
        public DateTimeOffset OriginalUpdatedAt { get; set; }

    }
}
