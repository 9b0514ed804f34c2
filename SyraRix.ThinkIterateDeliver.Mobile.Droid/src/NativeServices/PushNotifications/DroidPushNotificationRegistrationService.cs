/*
 * Registers this device's push token with the tenant's notification hub through the hub's REST
 * installation API: one installation per token (its id is derived from the token), carrying the tags
 * the Core computed, signed with a shared access signature made from the hub connection string.
 * An unregistration asked for while offline is remembered and done before the next hub call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.NativeServices.PushNotifications
{
    public class DroidPushNotificationRegistrationService : IPushNotificationRegistrationService
    {
        /// <summary>
        /// Sent as the api-version query parameter on every request that CreateRequest builds.
        /// </summary>
        private const string ApiVersion = "2015-01";
        /// <summary>
        /// One HttpClient is shared by all instances and all requests.
        /// </summary>
        private static readonly HttpClient Http = new HttpClient();
        /// <summary>
        /// This is static, so the pending id outlives the service instance. OfflineUnregister sets
        /// it, and it is cleared only after the delete succeeds. It holds a single id, so a second
        /// offline unregistration replaces the first.
        /// </summary>
        private static string _offlineUnregisteredInstallationId;

        private readonly ISettings _settings;

        public DroidPushNotificationRegistrationService(ISettings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// Recomputed on each read from the current token. The same token always gives the same id,
        /// and a new token gives a new id.
        /// </summary>
        private string InstallationId => CreateInstallationId(_settings.NotificationProviderToken);

        public async Task Register(string hubName, string connectionString, IEnumerable<string> tags)
        {
            // A pending offline unregistration is deleted first. If that delete throws, this
            // registration is not sent either.
            await DeleteOfflineUnregistered(hubName, connectionString);
            var installation = new
            {
                installationId = InstallationId,
                platform = "gcm",
                pushChannel = _settings.NotificationProviderToken,
                tags = tags.ToArray()
            };
            // The installation goes out as a PUT to a URL that ends in its own id.
            using var request = CreateRequest(HttpMethod.Put, hubName, connectionString, InstallationId);
            request.Content = new StringContent(JsonConvert.SerializeObject(installation), Encoding.UTF8, "application/json");
            using var response = await Http.SendAsync(request);
            // A non-success status throws HttpRequestException to the caller.
            response.EnsureSuccessStatusCode();
        }

        public async Task UnRegister(string hubName, string connectionString)
        {
            await DeleteOfflineUnregistered(hubName, connectionString);
            await DeleteInstallation(hubName, connectionString, InstallationId);
        }

        /// <summary>
        /// Only remembers the current id; no network call is made here.
        /// </summary>
        public Task OfflineUnregister()
        {
            _offlineUnregisteredInstallationId = InstallationId;
            return Task.CompletedTask;
        }

        private async Task DeleteOfflineUnregistered(string hubName, string connectionString)
        {
            var installationId = _offlineUnregisteredInstallationId;
            if (installationId != null)
            {
                await DeleteInstallation(hubName, connectionString, installationId);
                // Cleared only after the delete has succeeded, so a failed delete keeps the id for
                // the next Register or UnRegister.
                _offlineUnregisteredInstallationId = null;
            }
        }

        private static async Task DeleteInstallation(string hubName, string connectionString, string installationId)
        {
            using var request = CreateRequest(HttpMethod.Delete, hubName, connectionString, installationId);
            using var response = await Http.SendAsync(request);
            response.EnsureSuccessStatusCode();
        }

        private static string CreateInstallationId(string token)
        {
            using var sha = SHA256.Create();
            var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(token ?? string.Empty));
            // The id is the first 16 of the 32 SHA-256 bytes of the token, read as a Guid. A null
            // token is hashed as an empty string, so every device without a token gets the same
            // id.
            return new Guid(hash.Take(16).ToArray()).ToString();
        }

        /// <summary>
        /// The connection string has the form "Endpoint=sb://NAMESPACE.servicebus.windows.net/;
        /// SharedAccessKeyName=NAME;SharedAccessKey=KEY"; the hub is reached over https at the same host.
        /// </summary>
        private static HttpRequestMessage CreateRequest(HttpMethod method, string hubName, string connectionString, string installationId)
        {
            // Each part is split at its first '=' only, because the base64 key can itself end in
            // '='. Names are matched ignoring case. A missing Endpoint, SharedAccessKeyName or
            // SharedAccessKey throws KeyNotFoundException below, and a repeated name makes
            // ToDictionary throw.
            var parts = connectionString.Split(';', StringSplitOptions.RemoveEmptyEntries)
                .Select(part => part.Split('=', 2))
                .ToDictionary(pair => pair[0].Trim(), pair => pair.Length > 1 ? pair[1].Trim() : string.Empty, StringComparer.OrdinalIgnoreCase);
            // Replaces the sb scheme with https. Port -1 drops any explicit port, so the host is
            // reached on the default https port.
            var endpoint = new UriBuilder(parts["Endpoint"]) { Scheme = Uri.UriSchemeHttps, Port = -1 }.Uri;
            // The endpoint path ends in '/', so hubName is appended after the host rather than
            // replacing the last path segment.
            var resourceUri = new Uri(endpoint, $"{hubName}/installations/{installationId}");
            var request = new HttpRequestMessage(method, $"{resourceUri}?api-version={ApiVersion}");
            request.Headers.TryAddWithoutValidation("Authorization",
                CreateSasToken(resourceUri.ToString(), parts["SharedAccessKeyName"], parts["SharedAccessKey"]));
            return request;
        }

        private static string CreateSasToken(string resourceUri, string keyName, string key)
        {
            // The lowercased, escaped URI is both the string that is signed and the sr value that
            // is sent, so the two match.
            var encodedUri = Uri.EscapeDataString(resourceUri.ToLowerInvariant());
            // The token expires ten minutes from now, given in Unix seconds.
            var expiry = DateTimeOffset.UtcNow.AddMinutes(10).ToUnixTimeSeconds();
            using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key));
            // The signed text is the encoded URI, a newline, then the expiry. The HMAC key is the
            // UTF-8 bytes of the key string exactly as it appears in the connection string.
            var signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(encodedUri + "\n" + expiry)));
            // The signature is escaped because base64 can contain '+', '/' and '='.
            return $"SharedAccessSignature sr={encodedUri}&sig={Uri.EscapeDataString(signature)}&se={expiry}&skn={keyName}";
        }
    }
}
