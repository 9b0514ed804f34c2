/*
 * Holds comment data shared by idea and suggestion comments: author, opinion, like and dislike
 * counts, an optional parent and child count. Members marked JsonIgnore are filled or computed
 * locally.
 */
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Comments
{
    public class GenericCommentDetails : IHasOpinions
    {
        public Guid Id { get; set; }

        public string Message { get; set; }

        public Guid? ParentId { get; set; }

        public int? ChildCommentsCount { get; set; }

        public DateTime CreatedDate { get; set; }

        public UserProfile CreatorDetails { get; set; }

        public UserOpinion UserOpinion { get; set; }

        public int LikesCount { get; set; }

        public int DislikesCount { get; set; }

        /// <summary>
        /// Read from and written to the JSON keys UserLiked and UserDisLiked rather than the
        /// property names.
        /// </summary>
        [JsonProperty(PropertyName = "UserLiked")]
        public bool Liked { get; set; }

        [JsonProperty(PropertyName = "UserDisLiked")]
        public bool Disliked { get; set; }

        /// <summary>
        /// Newtonsoft.Json never fills Stage, so code must set it.
        /// </summary>
        [JsonIgnore]
        public ChallengePhases Stage { get; set; }

        /// <summary>
        /// Recomputed from CreatedDate through ToRelativeDate on every read and never serialized.
        /// </summary>
        [JsonIgnore]
        public string CreatedAtRelativeInfo
        {
            get
            {
                return CreatedDate.ToRelativeDate();
            }
        }
    }
}
