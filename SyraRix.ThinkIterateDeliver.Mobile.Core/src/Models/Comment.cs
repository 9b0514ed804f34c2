/*
 * Models a comment as a SyncModel that Newtonsoft.Json maps to the server's keys. Display-only
 * values such as author, avatar, like flags and stage are marked JsonIgnore, so they never travel
 * in the payload. Replies point to a parent comment through ParentId. The relative creation text
 * uses the synced CreatedAt, or the creation date from createdDate when CreatedAt was never set.
 */
using System;
using MvvmCross.Commands;
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class Comment : SyncModel
    {
        [JsonIgnore]
        public string AvatarUrl { get; set; }
        [JsonIgnore]
        public string Author { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "parentId")]
        public Guid? ParentId { get; set; }

        [JsonProperty(PropertyName = "childCommentsCount")]
        public int? ChildCommentsCount { get; set; }

        [JsonProperty(PropertyName = "createdBy")]
        public string CreatedBy { get; set; }

        [JsonProperty(PropertyName = "createdDate")]
        public DateTimeOffset LocalCreatedAt { get; set; }

        /// <summary>
        /// The JSON key is ideaId, so payloads that carry that key fill ChallengeId.
        /// </summary>
        [JsonProperty(PropertyName = "ideaId")]
        public Guid ChallengeId { get; set; }

        [JsonProperty(PropertyName = "challengeCreatedBy")]
        public string ChallengeCreatedBy { get; set; }

        [JsonProperty(PropertyName = "originalUpdatedAt")]
        public DateTimeOffset OriginalUpdatedAt { get; set; }
        
        /// <summary>
        /// These two keys are written in Pascal case on serialization, unlike the lowercase keys
        /// around them.
        /// </summary>
        [JsonProperty(PropertyName = "LikesCount")]
        public int LikesCount { get; set; }

        [JsonProperty(PropertyName = "DislikesCount")]
        public int DislikesCount { get; set; }

        [JsonIgnore]
        public bool Liked { get; set; }
        [JsonIgnore]
        public bool Disliked { get; set; }
        [JsonIgnore]
        public ChallengePhases Stage { get; set; }

        /// <summary>
        /// These two have no attribute, so they serialize under their property names.
        /// </summary>
        public UserOpinion UserOpinion { get; set; }
        public UserProfile CreatorDetails { get; set; }

        /// <summary>
        /// If CreatedAt still holds default(DateTimeOffset), LocalCreatedAt is formatted instead.
        /// Only the DateTime part is passed on, so the offset is dropped before ToRelativeDate
        /// runs.
        /// </summary>
        [JsonIgnore]
        public override string CreatedAtRelativeInfo => (CreatedAt == default(DateTimeOffset)
            ? LocalCreatedAt
            : CreatedAt)
            .DateTime
            .ToRelativeDate();
    }
}
