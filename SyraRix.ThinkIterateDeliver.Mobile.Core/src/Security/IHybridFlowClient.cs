/*
 * Declares the contract for an OpenID Connect hybrid-flow client built on
 * IdentityModel.OidcClient: it builds login and logout URLs or requests, turns a callback URL into
 * an AuthenticationResult, refreshes tokens and checks GDPR approval.
 */
using System.Threading.Tasks;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Results;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Security
{
    public interface IHybridFlowClient
    {
        Task<string> PrepareLoginUrl(string email, string tenantKey, Flow flow);
        Task<AuthenticationResult> ProcessResponse(string url);
        string PrepareLogoutUrl();
        Task<RefreshTokenResult> RefreshToken(string refreshToken);
        /// <summary>
        /// Same refresh as the overload above, but the caller supplies a retry count.
        /// </summary>
        Task<RefreshTokenResult> RefreshToken(string refreshToken, int retryCount);
        Task<bool> IsGdprApproved(string accessToken);
        OidcClient GetClient();
        LoginRequest PrepareLoginRequest(string email, string tenantKey, Flow flow);
        LogoutRequest PrepareLogoutRequest();
    }
}
