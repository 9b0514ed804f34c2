/*
 * Declares one Handle overload per token result type (TokenResponse, LoginResult,
 * RefreshTokenResult), each turning the response for a tenant and Flow into an
 * AuthenticationResult.
 */
using IdentityModel.Client;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Results;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Security
{
    public interface ILoginResponseHandler
    {
        AuthenticationResult Handle(string tenantKey, TokenResponse response, Flow flow);
        AuthenticationResult Handle(string tenantKey, LoginResult response, Flow flow);
        AuthenticationResult Handle(string tenantKey, RefreshTokenResult response, Flow flow);
    }
}
