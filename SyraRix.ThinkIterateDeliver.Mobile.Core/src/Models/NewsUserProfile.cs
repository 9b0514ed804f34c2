/*
 * Adds a profile image URL to UserProfile, marked JsonProperty under its own name.
 */
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class NewsUserProfile : UserProfile
    {
        [JsonProperty]
        public string ProfileImageUrl { get; set; }
    }
}
