/*
 * Activity that shows a web page in a SwipableWebView. It loads a fixed default page, or the URL
 * from a tid.rd.webview deep link rewritten to https. A custom client loads followed links in the
 * same web view.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Login
{
    public class OpenLinksInTheSameWebView_WebViewClinet : WebViewClient
    {
        public OpenLinksInTheSameWebView_WebViewClinet()
            : base()
        {
        }

        protected OpenLinksInTheSameWebView_WebViewClinet(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Loads the requested URL in this view itself and returns false.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            view.LoadUrl(request.Url.ToString());
            return false;
        }
    }

    /// <summary>
    /// Links with the tid.rd.webview scheme and any host open this activity through the VIEW
    /// action.
    /// </summary>
    [Activity(Label = "RequestDemoWebView")]
    [IntentFilter(new string[] { "android.intent.action.VIEW" },
        Categories = new[] { "android.intent.category.BROWSABLE", "android.intent.category.DEFAULT" },
        DataScheme = "tid.rd.webview",
        DataHost = "*",
        DataPathPrefix = "",
        Label = "Innovation Platform")]
    public class RequestDemoWebView : Activity
    {
        private WebView webView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            string URL = "https://www.vendor.example/en-us/privacy-policy/";
            if (Intent?.DataString != null)
            {
                URL = Intent.DataString.Replace("tid.rd.webview", "https");
            }

            webView = new SwipableWebView(this);
            webView.SetWebViewClient(new OpenLinksInTheSameWebView_WebViewClinet());
            // JavaScript is turned on for the loaded pages.
            webView.Settings.JavaScriptEnabled = true;
            webView.LoadUrl(URL);
            SetContentView(webView);
        }
    }
}
