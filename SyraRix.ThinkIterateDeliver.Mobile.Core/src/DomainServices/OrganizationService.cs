/*
 * Looks up the organizations linked to an email address through the discovery service of the
 * current server context, creating a new HttpClient for each call. The class is marked Obsolete,
 * so the compiler warns wherever it is still referenced.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Organization;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;
using System.Net.Http;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    [Obsolete]
    public class OrganizationService : IOrganizationService
    {
        private readonly IConfigurationManager _configurationManager;

        public OrganizationService(IConfigurationManager configurationManager)
        {
            _configurationManager = configurationManager;
        }

        public async Task<IEnumerable<OrganizationModel>> GetOrganizationsByEmail(string email)
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    // The authorization header carries the Base64 encoding of the UTF-8 bytes of a
                    // fixed string.
                    httpClient.DefaultRequestHeaders.Add("Secret-Authorization", Convert.ToBase64String(Encoding.UTF8.GetBytes("<MOBILE_SECRET>")));
                    httpClient.DefaultRequestHeaders.Add("ZUMO-API-VERSION", "2.0.0");

                    // The email is URL-escaped, and a null email is sent as an empty value.
                    var result = await httpClient.GetStringAsync($"{_configurationManager.ServerContext.Current.DiscoveryService}/api/organization?email={Uri.EscapeDataString(email ?? string.Empty)}");
                    return JsonConvert.DeserializeObject<IEnumerable<OrganizationModel>>(result);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to load organizations: ", ex);
                // Any failure, including a failed request or unparseable JSON, is logged and
                // yields null rather than an empty sequence.
                return default;
            }
        }
    }
}
