/*
 * Describes one leaderboard row: rank, role names, user identity, job title, image, score and
 * level.
 */
using Newtonsoft.Json;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Achievements
{
    public class LeadersBoardItem
    {
        public int OrderNumber { get; set; }

        public string RoleNames { get; set; }

        public Guid UserId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string JobTitle { get; set; }

        public string ProfileImageUrl { get; set; }

        public int Score { get; set; }

        public short Level { get; set; }

        /// <summary>
        /// Newtonsoft.Json skips ItemNumber, so it is never read from or written to JSON and must
        /// be set in code.
        /// </summary>
        [JsonIgnore]
        public int ItemNumber { get; set; }
    }
}
