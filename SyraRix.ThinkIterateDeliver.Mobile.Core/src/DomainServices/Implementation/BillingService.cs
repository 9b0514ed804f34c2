/*
 * Talks to the tenant's billing host and tenant API host directly through the HTTP client manager,
 * and authorises each call with the current user's access token. Both remote methods fetch the
 * tenant configuration first. They return a neutral value (null or false) when the base URL they
 * need is missing, or when an HttpRequestException or TaskCanceledException is raised.
 * GetPaymentStatusInfo also stores the configuration in a field, and GetContactBillingEmail reads
 * only that field, so it returns an empty string until GetPaymentStatusInfo has been called at
 * least once.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.HttpClient.Interface;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Billing;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Implementation
{
    public class BillingService : Interfaces.IBillingService
    {
        private readonly IUserContext _userContext;
        private readonly IHttpClientManager _httpManager;
        private readonly ITenantConfigurationReceiver _tenantConfigurationReceiver;
        private readonly IConnectivityService _connectivityService;
        /// <summary>
        /// Set by GetPaymentStatusInfo and read by GetContactBillingEmail. ContactToAdmin does not
        /// update it.
        /// </summary>
        private TenantConfiguration _tenantConfig;

        public BillingService(IUserContext userContext, IHttpClientManager httpClientManager, ITenantConfigurationReceiver tenantConfiguration, IConnectivityService connectivityService)
        {
            _userContext = userContext;
            _httpManager = httpClientManager;
            _tenantConfigurationReceiver = tenantConfiguration;
            _connectivityService = connectivityService;
        }

        public async Task<PaymentStatusInfo> GetPaymentStatusInfo()
        {
            _tenantConfig = await _tenantConfigurationReceiver.GetConfiguration(true);
            // A null, empty or whitespace billing URL means no status can be fetched, so null is
            // returned before any request is made.
            if (string.IsNullOrWhiteSpace(_tenantConfig.BillingBaseUrl))
            {
                return null;
            }

            try
            {
                var url = _tenantConfig.BillingBaseUrl + "/api/payment/status";
                var result = await _httpManager.GetFromAuthorizeApiAsync<PaymentStatusInfo>(url, _userContext.AccessToken);
                // A non-success result maps to null, the same as a missing URL or a caught
                // exception, so callers cannot tell these cases apart.
                return result.IsSuccess ? result.Result : null;
            }
            catch (HttpRequestException ex)
            {
                Logger.LogError($"{ex.Message}");
                return null;
            }
            catch (TaskCanceledException ex)
            {
                Logger.LogError($"{ex.Message}");
                return null;

            }
        }

        public async Task<bool> ContactToAdmin(string userMessage)
        {
            // Only reachability is checked here, not the internet flag that the other services
            // also test.
            if (!await _connectivityService.IsAppServiceReachable())
            {
                return false;
            }

            try
            {
                var tenantConfig = await _tenantConfigurationReceiver.GetConfiguration(true);
                // Only a null URL is rejected. An empty string would still be used to build the
                // request path.
                if (tenantConfig.TenantApiUrl == null)
                {
                    return false;
                }
                var url = tenantConfig.TenantApiUrl + "/api/payment/contactadmin";
                var result = await _httpManager.PostToAuthorizeApiAsync<string, bool>(url, _userContext.AccessToken, userMessage);
                // The bool payload of the response is not read; the success flag of the call alone
                // decides the return value.
                return result.IsSuccess;

            }
            catch (HttpRequestException ex)
            {
                Logger.LogError($"{ex.Message}");
                return false;
            }
            catch (TaskCanceledException ex)
            {
                Logger.LogError($"{ex.Message}");
                return false;
            }
        }

        public string GetContactBillingEmail()
        {
            if(_tenantConfig != null)
            {
                return _tenantConfig.ContactBillingEmail;
            }

            return string.Empty;
        }
    }
}
