/*
 * Adds "Authorization: Bearer {access token}" of the signed-in user to every outgoing request of
 * the mobile-service client. Requests made before sign-in (no token yet) go out unchanged.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.Handlers
{
    public class AuthMessageHandler : DelegatingHandler
    {
        private readonly IUserContext _userContext;

        public AuthMessageHandler(IUserContext userContext)
        {
            _userContext = userContext;
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var accessToken = _userContext.AccessToken;
            if (!string.IsNullOrEmpty(accessToken))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            }

            return base.SendAsync(request, cancellationToken);
        }
    }
}
