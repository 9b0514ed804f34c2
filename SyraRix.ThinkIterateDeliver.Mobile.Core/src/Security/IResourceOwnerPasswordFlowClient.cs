/*
 * Declares a password-grant client: login with tenant, email and password, token refresh with or
 * without a retry count, and Logout returning a revocation response.
 */
using System.Threading.Tasks;
using IdentityModel.Client;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Security
{
    public interface IResourceOwnerPasswordFlowClient
    {
        Task<AuthenticationResult> Login(string tenantKey, string userEmail, string password);
        Task<TokenResponse> RefreshToken(string refreshToken, int retryCount);
        Task<TokenResponse> RefreshToken(string refreshToken);
        Task<TokenRevocationResponse> Logout();
    }
}
