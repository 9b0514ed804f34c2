/*
 * Like and dislike counts, plus the user's own flags, for an item identified by a Guid.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public interface IHasOpinions
    {
        int LikesCount { get; set; }
        int DislikesCount { get; set; }

        bool Liked { get; set; }
        bool Disliked { get; set; }

        Guid Id { get; set; }
    }
}
