/*
 * Like and dislike counts for one item plus flags for whether the user liked or disliked it.
 * CreatedBy stays in memory only.
 */
using System;
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models;

public class UserOpinion : SyncModel
{
    public int LikesCount { get; set; }

    public int DislikesCount { get; set; }

    public bool UserLiked { get; set; }

    public bool UserDisliked { get; set; }

    public UserOpinionType Type { get; set; }

    [JsonIgnore]
    public string CreatedBy { get; set; }
}
