/*
 * Inspects every response after it returns. When the server marks the app version as unsupported,
 * it shows an update alert. It also reports success or failure to the local messaging service. The
 * shared UpdateAppDialogState keeps alerts from stacking when several responses carry the flag.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.PubSub;
using MvvmCross;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.Handlers
{
    public class ResponseErrorHandler : DelegatingHandler
    {
        const string AppVersionNotSupportedHeader = "AppVersionNotSupported";

        private readonly ILocalMessagingService _localMessagingService;
        private readonly IDialogService _dialogService;
        private readonly IAppVersionProvider _appVersionProvider;
        private readonly UpdateAppDialogState _memento;

        public ResponseErrorHandler(
            ILocalMessagingService localMessagingService, 
            IDialogService dialogService, 
            IAppVersionProvider appVersionProvider,
            UpdateAppDialogState memento)
        {
            _dialogService = dialogService;
            _appVersionProvider = appVersionProvider;
            _localMessagingService = localMessagingService;
            _memento = memento;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var response = await base.SendAsync(request, cancellationToken);
            Logger.Log($"\nResponse: {response.StatusCode}\n");
            // This check runs on every response, whatever its status code.
            if (response.Headers.Contains(AppVersionNotSupportedHeader))
            {
                // The flag is cleared only when the user taps Update. Until then, later flagged
                // responses show no further alert.
                bool showDialog;
                lock (_memento)
                {
                    showDialog = !_memento.IsDialogVisible;
                    if (showDialog)
                    {
                        _memento.IsDialogVisible = true;
                    }
                }
                if (showDialog)
                {
                    _dialogService.ShowAlertWithAction("Update your app", "Your app version is not supported anymore. Please update your app.", "Update", () =>
                    {
                        _memento.IsDialogVisible = false;
                        _appVersionProvider.GoToStore();
                    });
                }
            }

            // Counted as OK: any success status, a DELETE answered with 404, and 505
            // HttpVersionNotSupported. E.g. GET 404 raises OnResponseError, while DELETE 404
            // raises OnResponseOk.
            bool isDeleteNotFound = request.Method == HttpMethod.Delete && response.StatusCode == HttpStatusCode.NotFound;
            if (!response.IsSuccessStatusCode && !isDeleteNotFound && response.StatusCode != HttpStatusCode.HttpVersionNotSupported)
            {
                _localMessagingService.OnResponseError();
            }
            else
            {
                _localMessagingService.OnResponseOk();
            }

            return response;
        }
    }
}
