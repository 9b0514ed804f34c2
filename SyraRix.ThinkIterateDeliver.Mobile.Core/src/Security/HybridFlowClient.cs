/*
 * The browser (hybrid) sign-in against the token service: PrepareLoginUrl gives the authorize URL
 * to open, ProcessResponse redeems the redirect the browser comes back with. The pending login is
 * kept in static fields, since each resolve of this type is a new instance.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using IdentityModel.Client;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Results;
using Newtonsoft.Json.Linq;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.AsyncHelpers;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Security
{
    public class HybridFlowClient : IHybridFlowClient
    {
        /// <summary>
        /// These are static so the redirect can be redeemed by a different instance than the one
        /// that started the login. Only one login can be pending, since each PrepareLoginUrl
        /// overwrites all three.
        /// </summary>
        private static AuthorizeState _pendingState;
        private static string _pendingTenantKey;
        private static Flow _pendingFlow;

        private readonly IConfigurationManager _config;
        private readonly IUserContext _userContext;
        private readonly ILoginResponseHandler _responseHandler;

        public HybridFlowClient(IConfigurationManager config, IUserContext userContext, ILoginResponseHandler responseHandler)
        {
            _config = config;
            _userContext = userContext;
            _responseHandler = responseHandler;
        }

        /// <summary>
        /// A new client is built on every call, so a change of server context applies to the next
        /// request.
        /// </summary>
        public OidcClient GetClient()
        {
            return new OidcClient(new OidcClientOptions
            {
                Authority = _config.ServerContext.Current.STSService,
                ClientId = ClientsConfiguration.HybridClient.ClientName,
                ClientSecret = ClientsConfiguration.HybridClient.ClientSecret,
                Scope = ClientsConfiguration.HybridClient.Scopes,
                RedirectUri = ClientsConfiguration.HybridClient.LoginUrl,
                PostLogoutRedirectUri = ClientsConfiguration.HybridClient.LogoutUrl,
                Flow = OidcClientOptions.AuthenticationFlow.Hybrid
            });
        }

        /// <summary>
        /// login_hint carries the email; acr_values the tenant and, for social sign-in, the provider.
        /// </summary>
        public LoginRequest PrepareLoginRequest(string email, string tenantKey, Flow flow)
        {
            var acrValues = "tenant:" + tenantKey;
            // Only social flows name a provider. Google with tenant t1 gives "tenant:t1
            // idp:Google", while other flows give just "tenant:t1".
            if (flow == Flow.Facebook || flow == Flow.Google || flow == Flow.AppleId)
            {
                acrValues += " idp:" + flow;
            }

            return new LoginRequest
            {
                FrontChannelExtraParameters = new Dictionary<string, string>
                {
                    { "login_hint", email },
                    { "acr_values", acrValues }
                }
            };
        }

        public LogoutRequest PrepareLogoutRequest()
        {
            return new LogoutRequest { IdTokenHint = _userContext.IdToken };
        }

        public async Task<string> PrepareLoginUrl(string email, string tenantKey, Flow flow)
        {
            var request = PrepareLoginRequest(email, tenantKey, flow);
            // The extra parameters are added to the authorize URL. The returned state carries what
            // ProcessResponse needs to validate and redeem the redirect.
            var state = await GetClient().PrepareLoginAsync(request.FrontChannelExtraParameters);

            _pendingState = state;
            _pendingTenantKey = tenantKey;
            _pendingFlow = flow;

            return state.StartUrl;
        }

        public async Task<AuthenticationResult> ProcessResponse(string url)
        {
            // With no pending login, the result is an Unknown error and the token service is not
            // contacted. This happens, for example, on a second redirect, or on one arriving after
            // the process restarted and the statics were reset.
            if (_pendingState == null)
            {
                return new AuthenticationResult(AuthenticationErrorType.Unknown);
            }

            var state = _pendingState;
            // Cleared before the await so the same state is never redeemed twice.
            _pendingState = null;

            var result = await GetClient().ProcessResponseAsync(url, state);
            // The tenant key and flow are not cleared; they keep the values from the latest
            // PrepareLoginUrl.
            return _responseHandler.Handle(_pendingTenantKey, result, _pendingFlow);
        }

        public string PrepareLogoutUrl()
        {
            try
            {
                // Blocks the calling thread until the logout URL is built. Any failure is logged
                // and gives null.
                return AsyncHelpers.RunSync(() => GetClient().PrepareLogoutAsync(PrepareLogoutRequest()));
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                return null;
            }
        }

        public Task<RefreshTokenResult> RefreshToken(string refreshToken)
        {
            // A single attempt with the current client settings.
            return GetClient().RefreshTokenAsync(refreshToken);
        }

        public async Task<RefreshTokenResult> RefreshToken(string refreshToken, int retryCount)
        {
            // Tries up to retryCount times back to back, with no delay, and stops at the first
            // result without an error. For example, 3 with two failures returns the third answer.
            // When all attempts fail, the last error result is returned, and a retryCount of 0 or
            // less returns null.
            var currentRetry = 0;
            var response = default(RefreshTokenResult);
            while (currentRetry < retryCount)
            {
                response = await RefreshToken(refreshToken);
                if (!response.IsError)
                {
                    return response;
                }
                currentRetry++;
            }
            return response;
        }

        /// <summary>
        /// Asks the token service's userinfo endpoint for the user's gdpr_approved claim.
        /// </summary>
        public async Task<bool> IsGdprApproved(string accessToken)
        {
            try
            {
                // Discovery is fetched on every call to find the userinfo endpoint.
                var discovery = await DiscoveryClient.GetAsync(_config.ServerContext.Current.STSService);
                // A failed discovery is reported as not approved, the same as a false claim.
                if (discovery.IsError || string.IsNullOrEmpty(discovery.UserInfoEndpoint))
                {
                    return false;
                }

                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                    var userInfo = await httpClient.GetStringAsync(discovery.UserInfoEndpoint);
                    // A missing claim, or one not parsing as true, gives false. Network, status or
                    // JSON failures are caught below and also give false.
                    return new TokenClaims(JObject.Parse(userInfo)).GetBool(TokenClaims.GdprApproved);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                return false;
            }
        }
    }
}
