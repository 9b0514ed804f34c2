/*
 * Per-tenant settings read from JSON by Newtonsoft.Json, mapping camelCase keys onto these
 * properties.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Config
{
    public class TenantConfiguration
    {
        /// <summary>
        /// Id, WebJobUrl and SearchUrl have no JsonProperty, so they bind by property name, which
        /// Newtonsoft.Json matches case-insensitively by default.
        /// </summary>
        public string Id { get; set; }

        [JsonProperty("notificationHubName")]
        public string NotificationHubName { get; set; }

        [JsonProperty("notificationHubConnectionString")]
        public string NotificationHubConnectionString { get; set; }

        [JsonProperty("chatUrl")]
        public string ChatUrl { get; set; }

        [JsonProperty("namingConfig")]
        public List<NamingConfig> NamingConfig { get; set; }

        [JsonProperty("billingBaseUrl")]
        public string BillingBaseUrl { get; set; }

        [JsonProperty("contactBillingEmail")]
        public string ContactBillingEmail { get; set; }

        [JsonProperty("tenantApiUrl")]
        public string TenantApiUrl { get; set; }

        public string WebJobUrl { get; set; }

        public string SearchUrl { get; set; }
    }
}
