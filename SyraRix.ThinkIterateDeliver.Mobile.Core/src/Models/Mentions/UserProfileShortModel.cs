/*
 * Short user profile for mentions, with JSON names mapped to different C# names and a computed
 * display name.
 */
using System;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Login;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Mentions
{
    public class UserProfileShortModel
    {
        /// <summary>
        /// The JSON key "Id" is read into UserId.
        /// </summary>
        [JsonProperty(PropertyName = "Id")] public Guid UserId { get; set; }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }

        [JsonIgnore]
        public string FullName => Regex.Replace($"{FirstName} {MiddleName} {LastName}", @"\s+", " ");

        /// <summary>
        /// The JSON key "ProfileImageUrl" is read into AvatarUrl.
        /// </summary>
        [JsonProperty(PropertyName = "ProfileImageUrl")]
        public string AvatarUrl { get; set; }
    }
}
