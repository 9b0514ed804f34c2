/*
 * Basic user profile read from fixed camelCase JSON names: id, first, middle and last name, email,
 * job title, image URL and an external flag.
 */
using Newtonsoft.Json;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat
{
    public class UserProfileBasicDetailsModel
    {
        [JsonProperty(PropertyName = "id")]
        public Guid Id { get; set; }

        [JsonProperty(PropertyName = "firstName")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "lastName")]
        public string LastName { get; set; }

        [JsonProperty(PropertyName = "middleName")]
        public string MiddleName { get; set; }

        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "jobTitle")]
        public string JobTitle { get; set; }

        [JsonProperty(PropertyName = "profileImageUrl")]
        public string ProfileImageUrl { get; set; }

        [JsonProperty(PropertyName = "isExternal")]
        public bool IsExternal { get; set; }

        /// <summary>
        /// Skips MiddleName and is never serialized; unlike ContributorDetails it does not collapse
        /// whitespace, so "Ann" with a null last name gives "Ann ".
        /// </summary>
        [JsonIgnore]
        public string FullName { get { return FirstName + " " + LastName; } }
    }
}
