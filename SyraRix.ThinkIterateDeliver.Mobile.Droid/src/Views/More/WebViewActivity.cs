/*
 * Shows a web page in portrait. WebViewActivity loads the "url" extra from its starting Intent,
 * falling back to a fixed address when the Intent has no extras. It hides its progress bar once
 * CustomWebChromeClient reports a load at 100.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using System;
using WebView = Android.Webkit.WebView;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.More
{
    /// <summary>
    /// SingleTop reuses an instance already on top. Only OnCreate reads the url, so a second launch
    /// into that instance does not load a new page.
    /// </summary>
    [Activity(Label = "WebViewActivity", ScreenOrientation = ScreenOrientation.Portrait, ResizeableActivity = false, LaunchMode = LaunchMode.SingleTop)]
    public class WebViewActivity : Activity
    {
        ProgressBar progressBar;
        WebView webView;
        CustomWebChromeClient client;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_web_view);
            client = new CustomWebChromeClient();
            webView = (WebView)FindViewById(Resource.Id.webView);
            webView.SetWebChromeClient(client);
            progressBar = FindViewById<ProgressBar>(Resource.Id.progress_bar);
            // Subscribed before LoadUrl so the completion callback cannot be missed. The bar
            // starts visible and is hidden on the first report of 100.
            client.OnProgressChange += HideProgressBar;
            progressBar.Visibility = ViewStates.Visible;
            webView.Settings.JavaScriptEnabled = true;

            var url = Intent.Extras;

            var uri = "http://www.google.com";

            if (url != null)
            {
                uri = url.GetString("url");
            }

            webView.LoadUrl(uri);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the handler so the client no longer references this activity's progress bar.
            client.OnProgressChange -= HideProgressBar;
        }

        private void HideProgressBar()
        {
            progressBar.Visibility = ViewStates.Gone;
        }
    }

    public class CustomWebChromeClient : WebChromeClient
    {
        public event Action OnProgressChange;

        /// <summary>
        /// Intermediate values are ignored and the event fires only at exactly 100. Hiding an
        /// already hidden bar has no further effect.
        /// </summary>
        public override void OnProgressChanged(WebView view, int newProgress)
        {
            if (newProgress == 100)
            {
                OnProgressChange?.Invoke();
            }         
            base.OnProgressChanged(view, newProgress);
        }
    }
}
