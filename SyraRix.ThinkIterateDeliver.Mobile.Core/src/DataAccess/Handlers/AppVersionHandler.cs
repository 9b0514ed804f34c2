/*
 * Adds an AppVersion header carrying the app's short version to every outgoing request. The
 * request is then passed down the pipeline otherwise unchanged.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json.Linq;
using MvvmCross;
using SyraRix.ThinkIterateDeliver.Mobile.Core.PubSub;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.Handlers
{
    public class AppVersionHandler : DelegatingHandler
    {
        private const string appVersionHeaderName = "AppVersion";

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The provider is resolved from the MvvmCross container on each send, so it must be
            // registered before the first request.
            var appVersionProvider = Mvx.IoCProvider.Resolve<IAppVersionProvider>();
            var version = appVersionProvider.GetShortAppVersion();
            request.Headers.Add(appVersionHeaderName, version);
            
            return base.SendAsync(request, cancellationToken);
        }
    }
}
