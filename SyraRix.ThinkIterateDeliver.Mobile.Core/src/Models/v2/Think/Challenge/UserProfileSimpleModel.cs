/*
 * Simple user profile with Guid id, names, job title, image URL and a computed full name.
 */
using System;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Attachments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Mentions;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge
{
    public class UserProfileSimpleModel
    {
        public Guid Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string JobTitle { get; set; }
        public string ProfileImageUrl { get; set; }

        [JsonIgnore]
        public string FullName => Regex.Replace($"{FirstName} {LastName}", @"\s+", " ");
    }
}
