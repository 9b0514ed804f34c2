/*
 * Configures the Mobile Apps client with the current server context's mobile service address and a
 * chain of message handlers that requests pass through in the order listed.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.Handlers;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess
{
    public class ServiceClient : MobileServiceClient
    {
        public ServiceClient(
            IConfigurationManager config,
            IUserContext context,
            LoggingHandler loggingHandler,
            CamelCaseHandler camelCaseHandler,
            ResponseErrorHandler responseErrorHandler,
            AppVersionHandler appVersionHandler,
            UpdatedAtHandler filterHandler,
            AuthMessageHandler authHandler) :
            base(config.ServerContext.Current.MobileService,
                loggingHandler,
                camelCaseHandler,
                responseErrorHandler,
                appVersionHandler,
                filterHandler,
                authHandler)
        {
        }

        /// <summary>
        /// Declared with new, so it hides the base method only for callers holding a ServiceClient
        /// reference. It returns null rather than a task, so its result must not be awaited.
        /// </summary>
        public new Task<MobileServiceUser> RefreshUserAsync()
        {
            return null;
        }
    }
}
