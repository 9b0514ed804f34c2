/*
 * Holds one ranking row: points, user id, full name and avatar URL from JSON, plus a place in the
 * table that is set locally and never serialized. EmptyCommand returns a new no-op command on each
 * read.
 */
using System.Windows.Input;
using MvvmCross.Commands;
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class TopContributor : SyncModel
    {
        [JsonProperty(PropertyName = "points")]
        public int Points { get; set; }

        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; set; }

        [JsonProperty(PropertyName = "fullName")]
        public string FullName { get; set; }

        [JsonProperty(PropertyName = "avatarUrl")]
        public string AvatarUrl { get; set; }
        
        [JsonIgnore]
        public int PlaceInTopContributorTable { get; set; }

        [JsonIgnore]
        public ICommand EmptyCommand => new MvxCommand(() => { });
    }
}
