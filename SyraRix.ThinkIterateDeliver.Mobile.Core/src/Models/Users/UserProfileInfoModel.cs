/*
 * User profile page data.
 */
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users
{
    /// <summary>
    /// Holds names, job title, email, image, an office location, long activity counters and a
    /// deleted flag.
    /// </summary>
    public class UserProfileInfoModel
    {
        /// <summary>
        /// JsonIgnore means UserId is not filled by deserialisation and must be set in code.
        /// </summary>
        [JsonIgnore]
        public string UserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }

        public string JobTitle { get; set; }
        public string Email { get; set; }
        public string ProfileImageUrl { get; set; }
        public OfficeLocationModel Office { get; set; }
        /// <summary>
        /// Counters are long values.
        /// </summary>
        public long ChallengesCount { get; set; }
        public long SuggestionCount { get; set; }
        public long IdeasCount { get; set; }
        public long VotesCount { get; set; }
        public long ProjectsCount { get; set; }
        public long CommentsCount { get; set; }
        public long LikesCount { get; set; }
        public long DislikesCount { get; set; }
        public bool IsDeleted { get; set; }

        [JsonIgnore]
        public string FullName => Regex.Replace($"{FirstName} {MiddleName} {LastName}", @"\s+", " ");
    }
}
