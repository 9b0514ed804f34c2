/*
 * Flat profile summary with contact and office details, activity counts per kind, and role names.
 * There is no constructor, so Roles stays null unless the payload or a caller sets it.
 */
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class UserProfileStatisticsModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string OfficeName { get; set; }
        public string OfficeAddress { get; set; }
        /// <summary>
        /// Coordinates are held as strings, so callers must parse them before using them on a map
        /// or for distances.
        /// </summary>
        public string OfficeLatitude { get; set; }
        public string OfficeLongitude { get; set; }
        public string JobTitle { get; set; }
        public int Challenges { get; set; }
        public int Ideas { get; set; }
        public int Votes { get; set; }
        public int Projects { get; set; }
        public int Comments { get; set; }
        public int Likes { get; set; }
        public string AvatarUrl { get; set; }
        public string AvatarOriginalUrl { get; set; }
        public List<string> Roles { get; set; }
        public bool Deleted { get; set; }
        public bool IsCurrentUser { get; set; }
    }
}
