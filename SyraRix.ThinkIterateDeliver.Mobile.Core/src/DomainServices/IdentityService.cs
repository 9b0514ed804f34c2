/*
 * Posts two account requests to the token service address taken from the current server context.
 * The forgot-password request goes through PostToSecretApiAsync with the constant secret. The
 * data-agreement acceptance goes through PostToAuthorizeApiAsync with the user's access token.
 * Neither method throws: failures are logged and reported through the return value.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.HttpClient.Interface;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.ForgotPassword;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Gdpr;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using System;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    /// <summary>
    /// Account requests to the token service: the reset-password mail (before sign-in, so it goes
    /// with the app secret) and the user's acceptance of the data agreement (with the user's token).
    /// </summary>
    public class IdentityService : IIdentityService
    {
        /// <summary>
        /// Sent as the client secret with the forgot-password request, the one call here made
        /// without a user token.
        /// </summary>
        private const string MobileSecret = "<MOBILE_SECRET>";

        private readonly IHttpClientManager _httpClientManager;
        private readonly IConfigurationManager _configurationManager;
        private readonly IUserContext _userContext;

        public IdentityService(IHttpClientManager httpClientManager, IConfigurationManager configurationManager, IUserContext userContext)
        {
            _httpClientManager = httpClientManager;
            _configurationManager = configurationManager;
            _userContext = userContext;
        }

        public async Task<ForgotPasswordResult> ForgotPasswordRequest(RequestResetPasswordViewModel request)
        {
            try
            {
                var result = await _httpClientManager.PostToSecretApiAsync<RequestResetPasswordViewModel, ForgotPasswordResult>(
                    $"{_configurationManager.ServerContext.Current.STSService}/api/account/forgotpassword", MobileSecret, request);

                // A successful call without a body still counts as success. A failed status gives
                // Success false with no UserMessage.
                return result.IsSuccess
                    ? result.Result ?? new ForgotPasswordResult { Success = true }
                    : new ForgotPasswordResult { Success = false };
            }
            catch (Exception ex)
            {
                Logger.LogError("Forgot password request failed: ", ex);
                // On an exception, the exception text is returned as UserMessage.
                return new ForgotPasswordResult { Success = false, UserMessage = ex.Message };
            }
        }

        public async Task<bool> AcceptGdpr(GdprInputModel request)
        {
            try
            {
                var result = await _httpClientManager.PostToAuthorizeApiAsync<GdprInputModel, bool>(
                    $"{_configurationManager.ServerContext.Current.STSService}/api/gdpr/accept", _userContext.AccessToken, request);

                // Acceptance needs both a successful call and a true body, so a false body or a
                // failed call both give false.
                return result.IsSuccess && result.Result;
            }
            catch (Exception ex)
            {
                Logger.LogError("Accepting the data agreement failed: ", ex);
                return false;
            }
        }
    }
}
