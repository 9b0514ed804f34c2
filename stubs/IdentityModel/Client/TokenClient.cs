// Stand-in for IdentityModel.Client's TokenClient and TokenResponse (3.x form): form posts to the token endpoint with the client id and secret in the body.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace IdentityModel.Client
{
    public class TokenResponse : ProtocolResponse
    {
        public TokenResponse(string raw) : base(raw) { }
        public TokenResponse(Exception exception) : base(exception) { }
        public TokenResponse(HttpStatusCode status, string reason, string content = null) : base(status, reason, content) { }

        public string AccessToken => TryGet("access_token");
        public string IdentityToken => TryGet("id_token");
        public string RefreshToken => TryGet("refresh_token");
        public string TokenType => TryGet("token_type");
        public string ErrorDescription => TryGet("error_description");
        public int ExpiresIn => int.TryParse(TryGet("expires_in"), out var seconds) ? seconds : 0;
    }

    public class TokenClient : IDisposable
    {
        public TokenClient(string address, string clientId, string clientSecret = null)
        {
            Address = address ?? throw new ArgumentNullException(nameof(address));
            ClientId = clientId;
            ClientSecret = clientSecret;
        }

        public string Address { get; }
        public string ClientId { get; }
        public string ClientSecret { get; }

        // Holds no connection of its own: requests go through the shared Http helper.
        public void Dispose() { }

        public async Task<TokenResponse> RequestAsync(IDictionary<string, string> form, CancellationToken cancellationToken = default)
        {
            form["client_id"] = ClientId;
            if (!string.IsNullOrEmpty(ClientSecret)) form["client_secret"] = ClientSecret;
            try
            {
                var (status, reason, body, ok) = await Http.PostFormAsync(Address, form, cancellationToken).ConfigureAwait(false);
                // A failed request with a JSON "error" member is a protocol error, else an HTTP error.
                return ok ? new TokenResponse(body) : new TokenResponse(status, reason, body);
            }
            catch (Exception e)
            {
                return new TokenResponse(e);
            }
        }

        private static Dictionary<string, string> Form(string grantType, object extra, params (string, string)[] fields)
        {
            var form = new Dictionary<string, string> { ["grant_type"] = grantType };
            foreach (var (key, value) in fields) form[key] = value;
            Http.AddExtra(form, extra);
            return form;
        }

        public Task<TokenResponse> RequestRefreshTokenAsync(string refreshToken, object extra = null, CancellationToken cancellationToken = default) =>
            RequestAsync(Form("refresh_token", extra, ("refresh_token", refreshToken)), cancellationToken);

        public Task<TokenResponse> RequestAuthorizationCodeAsync(string code, string redirectUri, string codeVerifier = null, object extra = null, CancellationToken cancellationToken = default) =>
            RequestAsync(Form("authorization_code", extra, ("code", code), ("redirect_uri", redirectUri), ("code_verifier", codeVerifier)), cancellationToken);

        internal Task<TokenResponse> RequestPasswordAsync(string userName, string password, string scope, object extra, CancellationToken cancellationToken) =>
            RequestAsync(Form("password", extra, ("username", userName), ("password", password), ("scope", scope)), cancellationToken);
    }

    public static class TokenClientExtensions
    {
        public static Task<TokenResponse> RequestResourceOwnerPasswordAsync(this TokenClient client, string userName, string password,
            string scope = null, object extra = null, CancellationToken cancellationToken = default) =>
            client.RequestPasswordAsync(userName, password, scope, extra, cancellationToken);
    }
}
