/*
 * Describes a team member: names, job title, avatar and idea count. FullName joins first, middle
 * and last names and collapses each run of whitespace to one space, so a missing middle name
 * leaves a single gap. A missing first or last name still leaves an edge space. EmptyCommand
 * returns a new no-op command on each read.
 */
using System.Windows.Input;
using MvvmCross.Commands;
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class Team : SyncModel
    {
        public string UserId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }
        public string AvatarUrl { get; set; }

        public string MiddleName { get; set; }

        public string JobTitle { get; set; }

        public int IdeasCount { get; set; }

        [JsonIgnore] public string FullName => System.Text.RegularExpressions.Regex.Replace(FirstName + " " + MiddleName + " " + LastName, @"\s+", " ");

        [JsonIgnore]
        public ICommand EmptyCommand => new MvxCommand(() => { });
    }
}
