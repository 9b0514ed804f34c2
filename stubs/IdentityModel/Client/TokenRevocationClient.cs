// Stand-in for IdentityModel.Client's TokenRevocationClient (3.x form): posts token and token_type_hint to the revocation endpoint.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace IdentityModel.Client
{
    public class TokenRevocationRequest
    {
        public string Token { get; set; }
        public string TokenTypeHint { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
    }

    public class TokenRevocationResponse : ProtocolResponse
    {
        public TokenRevocationResponse() { }
        public TokenRevocationResponse(Exception exception) : base(exception) { }
        public TokenRevocationResponse(HttpStatusCode status, string reason, string content = null) : base(status, reason, content) { }
    }

    public class TokenRevocationClient
    {
        public TokenRevocationClient(string endpoint, string clientId = null, string clientSecret = null)
        {
            Address = endpoint ?? throw new ArgumentNullException(nameof(endpoint));
            ClientId = clientId;
            ClientSecret = clientSecret;
        }

        public string Address { get; }
        public string ClientId { get; }
        public string ClientSecret { get; }

        public async Task<TokenRevocationResponse> RevokeAsync(TokenRevocationRequest request, CancellationToken cancellationToken = default)
        {
            var form = new Dictionary<string, string>
            {
                ["token"] = request.Token,
                ["token_type_hint"] = request.TokenTypeHint,
                ["client_id"] = request.ClientId ?? ClientId,
                ["client_secret"] = request.ClientSecret ?? ClientSecret
            };
            try
            {
                var (status, reason, body, ok) = await Http.PostFormAsync(Address, form, cancellationToken).ConfigureAwait(false);
                return ok ? new TokenRevocationResponse() : new TokenRevocationResponse(status, reason, body);
            }
            catch (Exception e)
            {
                return new TokenRevocationResponse(e);
            }
        }
    }
}
