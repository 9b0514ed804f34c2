/*
 * Keeps link navigation in a WebView behind an internet check, and exposes page start and finish
 * as events for loading indicators. Both ShouldOverrideUrlLoading overloads return true, so the
 * app always handles navigation itself. When online it loads the URL into the same WebView. When
 * offline it shows the no-connection dialog and the current page stays.
 */
using Android.Annotation;
using Android.Graphics;
using Android.Webkit;
using MvvmCross;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc
{
    public class GDPRWebViewClient : WebViewClient
    {
        private readonly IConnectivityService _connectivity;
        private readonly IDialogService _dialogService;

        public event Action OnLoadingStarted;
        public event Action OnLoadingFinished;

        /// <summary>
        /// Services come from the MvvmCross container, so the client must be created after
        /// IDialogService and IConnectivityService are registered.
        /// </summary>
        public GDPRWebViewClient() : base()
        {
            _dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            _connectivity = Mvx.IoCProvider.Resolve<IConnectivityService>();
        }

        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);

            OnLoadingStarted?.Invoke();
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);

            OnLoadingFinished?.Invoke();
        }

        /// <summary>
        /// The request-based overload is used on newer Android versions, and the string overload
        /// below on older ones. Both must keep the same logic.
        /// </summary>
        [TargetApi(Value = 24)]
        public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            if (_connectivity.IsConnectedToInternet)
            {
                view.LoadUrl(request.Url.ToString());
            }
            else
            {
                _dialogService.ShowNoConnection();
            }

            return true;
        }

        [Obsolete]
        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            if (_connectivity.IsConnectedToInternet)
            {
                view.LoadUrl(url);
            }
            else
            {
                _dialogService.ShowNoConnection();
            }

            return true;
        }
    }
}
