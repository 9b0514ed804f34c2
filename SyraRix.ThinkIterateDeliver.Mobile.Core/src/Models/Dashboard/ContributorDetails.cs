/*
 * Contributor row with user id, names and image, plus display-only members that Newtonsoft.Json
 * skips.
 */
using MvvmCross.Commands;
using Newtonsoft.Json;
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard
{
    public class ContributorDetails
    {
        public Guid UserId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string ProfileImageUrl { get; set; }

        [JsonIgnore]
        public string FullName
        {
            get
            {
                // Whitespace runs collapse to one space, but ends are not trimmed; "Ann" with a
                // null last name gives "Ann ".
                var fullName = FirstName + " " + LastName;

                return Regex.Replace(fullName, @"\s+", " ");
            }
        }

        /// <summary>
        /// Stores information about user position inside top contributors table
        /// </summary>
        [JsonIgnore]
        public int PlaceInTopContributorTable { get; set; }

        /// <summary>
        /// Each read creates a new MvxCommand that does nothing.
        /// </summary>
        [JsonIgnore]
        public ICommand EmptyCommand { get { return new MvxCommand(() => { }); } }
    }
}
