// Stand-in for IdentityModel.Client's DiscoveryClient and DiscoveryResponse (3.x form): fetches {authority}/.well-known/openid-configuration (no HTTPS or issuer policy checks).
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace IdentityModel.Client
{
    /// <summary>
    /// Fetches the discovery document from the authority with the well-known path appended unless
    /// already present, and returns the body, a failed status, or any exception except a requested
    /// cancellation (including an empty authority) as a response.
    /// </summary>
    public class DiscoveryResponse : ProtocolResponse
    {
        public DiscoveryResponse(string raw) : base(raw) { }
        public DiscoveryResponse(Exception exception) : base(exception) { }
        public DiscoveryResponse(HttpStatusCode status, string reason, string content = null) : base(status, reason, content) { }

        public string Issuer => TryGet("issuer");
        public string AuthorizeEndpoint => TryGet("authorization_endpoint");
        public string TokenEndpoint => TryGet("token_endpoint");
        public string UserInfoEndpoint => TryGet("userinfo_endpoint");
        public string RevocationEndpoint => TryGet("revocation_endpoint");
        public string EndSessionEndpoint => TryGet("end_session_endpoint");
        public string JwksUri => TryGet("jwks_uri");
    }

    public static class DiscoveryClient
    {
        public const string DiscoveryPath = ".well-known/openid-configuration";

        public static string DiscoveryUrl(string authority) =>
            authority.EndsWith(DiscoveryPath, StringComparison.OrdinalIgnoreCase) ? authority : authority.TrimEnd('/') + "/" + DiscoveryPath;

        public static async Task<DiscoveryResponse> GetAsync(string url, CancellationToken cancellationToken = default)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(url)) throw new ArgumentNullException(nameof(url), "No authority given");
                using var response = await Http.Client.GetAsync(DiscoveryUrl(url), cancellationToken).ConfigureAwait(false);
                var body = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                return response.IsSuccessStatusCode
                    ? new DiscoveryResponse(body)
                    : new DiscoveryResponse(response.StatusCode, $"Error connecting to {DiscoveryUrl(url)}: {response.ReasonPhrase}", body);
            }
            catch (Exception e) when (e is not OperationCanceledException || !cancellationToken.IsCancellationRequested)
            {
                return new DiscoveryResponse(e);
            }
        }
    }
}
