/*
 * Shared base for items posted in a challenge, such as ideas, holding content, author, counters,
 * media and links back to the challenge. Members read from JSON hold server data. JsonIgnore
 * members, which Newtonsoft skips, carry the user's own reactions, the parent challenge and local
 * display state.
 */
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using System;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge
{
    public class GenericChallengeItem: IHasOpinions
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        public DateTime CreatedDate { get; set; }

        public bool IsPinned { get; set; }

        public int CommentsCount { get; set; }

        public int DislikesCount { get; set; }

        public int LikesCount { get; set; }

        [JsonIgnore]
        public bool Disliked { get; set; }

        [JsonIgnore]
        public bool Liked { get; set; }

        public UserProfile CreatorDetails { get; set; }

        [JsonIgnore]
        public ChallengeAccessLevel AccessLevel { get; set; }

        public string CoverUrl { get; set; }
        public string OriginalCoverUrl { get; set; }
        /// <summary>
        /// Not initialised here, so it stays null unless a payload, a subclass or a caller sets it.
        /// </summary>
        public List<Attachment> Attachments { get; set; }
        public Guid ChallengeId { get; set; }
        public byte[] RowVersion { get; set; }

        [JsonIgnore]
        public ChallengeListItemModel ParentChallenge { get; set; }

        [JsonIgnore]
        public int AttachmentsCount { get; set; }

        /// <summary>
        /// Computed from CreatedDate on each read, so the text can change over time without the
        /// item itself changing.
        /// </summary>
        [JsonIgnore]
        public string CreatedAtRelativeInfo => CreatedDate.ToRelativeDate();

        [JsonIgnore]
        public string CoverContent { get; set; }

        [JsonIgnore]
        public FileParams MediaFileParams { get; set; }

        [JsonIgnore]
        public bool IsDeleted { get; set; }

        [JsonIgnore]
        public bool IsParentChallengeClosed { get; set; }
    }
}
