/*
 * Signs in through the token service's web pages (SSO, onboarding, Google, Facebook): the hybrid flow
 * client makes the login URL, AuthWebViewActivity shows it until the service redirects to the app's
 * callback URL, and the client redeems that redirect. Logout shows the end-session page the same way.
 * Leaving the page before the redirect ends the login as failed.
 */
using System.Threading.Tasks;
using Android.App;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Login;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.NativeServices.ExternalLogin
{
    public class ExternalLoginService : IExternalLoginService
    {
        private readonly IHybridFlowClient _hybridFlowClient;

        public ExternalLoginService(IHybridFlowClient hybridFlowClient)
        {
            _hybridFlowClient = hybridFlowClient;
        }

        public async Task<AuthenticationResult> Login(Activity context, string tenantKey, string email, Flow flow)
        {
            var loginUrl = await _hybridFlowClient.PrepareLoginUrl(email, tenantKey, flow);
            var callbackUrl = await AuthWebViewActivity.Open(context, loginUrl, ClientsConfiguration.HybridClient.LoginUrl);
            if (string.IsNullOrEmpty(callbackUrl))
            {
                return new AuthenticationResult(AuthenticationErrorType.Unknown);
            }
            return await _hybridFlowClient.ProcessResponse(callbackUrl);
        }

        public async Task Logout(Activity context)
        {
            var logoutUrl = _hybridFlowClient.PrepareLogoutUrl();
            if (!string.IsNullOrEmpty(logoutUrl))
            {
                await AuthWebViewActivity.Open(context, logoutUrl, ClientsConfiguration.HybridClient.LogoutUrl);
            }
        }
    }
}
