/*
 * Demo request form sent as JSON.
 */
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Login
{
    /// <summary>
    /// Each property's JsonProperty attribute fixes its camelCase JSON name, so renaming a C#
    /// property does not change the wire format.
    /// </summary>
    public class DemoRequest
    {
        [JsonProperty(PropertyName = "firstName")]
        public string FirstName { get; set; }
        [JsonProperty(PropertyName = "lastName")]
        public string LastName { get; set; }
        [JsonProperty(PropertyName = "companyName")]
        public string CompanyName { get; set; }
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }
        [JsonProperty(PropertyName = "phoneNumber")]
        public string PhoneNumber { get; set; }
        [JsonProperty(PropertyName = "usagePurpose")]
        public string UsagePurpose { get; set; }
        [JsonProperty(PropertyName = "tellUsMore")]
        public string TellUsMore { get; set; }

        /// <summary>
        /// Serialised under "platform" using the Platform enum type.
        /// </summary>
        [JsonProperty(PropertyName = "platform")]
        public Platform Platform { get; set; }

        /// <summary>
        /// Flag recording whether the request has been published to the external service named in
        /// the property.
        /// </summary>
        [JsonProperty(PropertyName = "publishedToHubSpot")]
        public bool PublishedToHubSpot { get; set; }

        /// <summary>
        /// Client IP address as plain text.
        /// </summary>
        [JsonProperty(PropertyName = "ipAddress")]
        public string IpAddress { get; set; }
    }
}
