/*
 * User details for a hover card.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users
{
    /// <summary>
    /// Holds roles, names, email, job title, image, activity counts, score, level, achievements,
    /// office and state flags.
    /// </summary>
    public class UserHoverInfoModel
    {
        public List<string> RoleNames { get; set; }
        public string FirstName { get; set; }
        public string Email { get; set; }
        public string LastName { get; set; }

        [JsonIgnore]
        public string FullName => Regex.Replace($"{FirstName} {LastName}", @"\s+", " ");

        public string JobTitle { get; set; }
        public string ProfileImageUrl { get; set; }
        public int IdeasCount { get; set; }
        public int CommentsCount { get; set; }
        public int LikesCount { get; set; }
        public int Score { get; set; }
        public short Level { get; set; }
        public int AchievementsCount { get; set; }
        public string OfficeName { get; set; }
        public bool IsExternal { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// JsonIgnore means UserId is never read from JSON; code must set it.
        /// </summary>
        [JsonIgnore]
        public string UserId { get; set; }
    }
}
