// Stand-in for the Android host's web view (Android.Webkit): nothing is rendered; a load remembers the URL and tells the clients it started and finished; an http(s) page is really fetched (LoadUrl) or posted to (PostUrl).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    public interface IWebResourceRequest : IJavaObject
    {
        Android.Net.Uri Url { get; }
        string Method { get; }
        bool IsForMainFrame { get; }
        bool HasGesture { get; }
        IDictionary<string, string> RequestHeaders { get; }
    }

    public interface IValueCallback : IJavaObject { void OnReceiveValue(Java.Lang.Object value); }

    internal sealed class WebResourceRequest : Java.Lang.Object, IWebResourceRequest
    {
        public WebResourceRequest(string url) { Url = Android.Net.Uri.Parse(url); }
        public Android.Net.Uri Url { get; }
        public string Method => "GET";
        public bool IsForMainFrame => true;
        public bool HasGesture => true;
        public IDictionary<string, string> RequestHeaders { get; } = new Dictionary<string, string>();
    }

    public class WebSettings : Java.Lang.Object
    {
        public enum PluginState { On = 0, OnDemand = 1, Off = 2 }
        public enum LayoutAlgorithm { Normal = 0, SingleColumn = 1, NarrowColumns = 2, TextAutosizing = 3 }
        public enum CacheModes { Default = -1, CacheElseNetwork = 1, NoCache = 2, CacheOnly = 3 }
        public bool JavaScriptEnabled { get; set; }
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public bool AllowContentAccess { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; }
        public bool LoadsImagesAutomatically { get; set; } = true;
        public bool MediaPlaybackRequiresUserGesture { get; set; } = true;
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 11) StandIn";
        public CacheModes CacheMode { get; set; }
        public LayoutAlgorithm Layout { get; private set; }
        public bool AppCacheEnabled { get; private set; }
        public PluginState Plugins { get; private set; }
        public void SetAppCacheEnabled(bool flag) => AppCacheEnabled = flag;
        public void SetPluginState(PluginState state) => Plugins = state;
        public void SetLayoutAlgorithm(LayoutAlgorithm l) => Layout = l;
        /// <summary>
        /// Both flags are dropped in this stub, while Android's WebSettings keeps them and reports
        /// them back through SupportZoom and SupportMultipleWindows.
        /// </summary>
        public void SetSupportZoom(bool support) { }
        public void SetSupportMultipleWindows(bool support) { }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public WebViewClient() { }
        protected WebViewClient(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => ShouldOverrideUrlLoading(view, request.Url.ToString());
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnLoadResource(WebView view, string url) { }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public WebChromeClient() { }
        protected WebChromeClient(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual void OnProgressChanged(WebView view, int newProgress) { }
        public virtual void OnReceivedTitle(WebView view, string title) { }
    }

    public class WebView : ViewGroup
    {
        readonly List<string> history = new List<string>();
        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public WebView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected WebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }

        public WebSettings Settings { get; } = new WebSettings();
        public WebViewClient WebViewClient { get; private set; }
        public WebChromeClient WebChromeClient { get; private set; }
        public string Url { get; private set; }
        public string Title { get; private set; }
        // The HTML given to LoadData, or answered to PostUrl, when that was the last load.
        public string Data { get; private set; }
        public int Progress { get; private set; }
        public int InitialScale { get; private set; }
        public void SetWebViewClient(WebViewClient client) => WebViewClient = client;
        public void SetWebChromeClient(WebChromeClient client) => WebChromeClient = client;
        public void SetInitialScale(int scaleInPercent) => InitialScale = scaleInPercent;

        /// <summary>
        /// A load runs to its end before this call returns: an http(s) page is fetched while the
        /// caller waits, and OnPageStarted, OnProgressChanged and OnPageFinished all fire inside
        /// the call. Android loads in the background and calls the clients later.
        /// </summary>
        public virtual void LoadUrl(string url)
        {
            Data = null;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) Fetch(url, http => http.GetAsync(url));
            else Load(url);
        }
        /// <summary>
        /// The extra headers are dropped in this stub, while Android sends them with the request.
        /// </summary>
        public virtual void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders) => LoadUrl(url);
        public virtual void LoadData(string data, string mimeType, string encoding) { Load("data:" + mimeType); Data = data; }
        public virtual void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) { Load(baseUrl ?? "about:blank"); Data = data; }

        void Load(string url)
        {
            Url = url;
            history.Add(url);
            WebViewClient?.OnPageStarted(this, url, null);
            Progress = 100;
            WebChromeClient?.OnProgressChanged(this, 100);
            WebViewClient?.OnPageFinished(this, url);
        }

        // Posts a form body (application/x-www-form-urlencoded) to an http(s) URL.
        public virtual void PostUrl(string url, byte[] postData)
        {
            var content = new System.Net.Http.ByteArrayContent(postData ?? Array.Empty<byte>());
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
            Fetch(url, http => http.PostAsync(url, content));
        }

        // A redirect answer is followed as a navigation, else the URL loads with the answer as its Data; a page that can't be reached loads empty.
        void Fetch(string url, Func<System.Net.Http.HttpClient, System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage>> send)
        {
            using var http = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { AllowAutoRedirect = false });
            System.Net.Http.HttpResponseMessage sent;
            try { sent = send(http).GetAwaiter().GetResult(); }
            catch (System.Net.Http.HttpRequestException) { Load(url); return; }
            using var answer = sent;
            var location = answer.Headers.Location;
            if ((int)answer.StatusCode / 100 == 3 && location != null) Navigate(location.IsAbsoluteUri ? location.OriginalString : new System.Uri(new System.Uri(url), location).AbsoluteUri);
            else { Load(url); Data = answer.Content.ReadAsStringAsync().GetAwaiter().GetResult(); }
        }

        // What following a link in the page does: the client may take the URL, else it loads.
        public void Navigate(string url)
        {
            if (WebViewClient != null && WebViewClient.ShouldOverrideUrlLoading(this, new WebResourceRequest(url))) return;
            LoadUrl(url);
        }

        readonly List<string> forward = new List<string>();
        public bool CanGoBack() => history.Count > 1;
        public void GoBack()
        {
            if (!CanGoBack()) return;
            forward.Add(history[history.Count - 1]);
            history.RemoveAt(history.Count - 1);
            var url = history[history.Count - 1];
            history.RemoveAt(history.Count - 1);
            Load(url);
        }
        public bool CanGoForward() => forward.Count > 0;
        public void GoForward()
        {
            if (!CanGoForward()) return;
            var url = forward[forward.Count - 1];
            forward.RemoveAt(forward.Count - 1);
            Load(url);
        }
        public void Reload() { if (Url != null) { history.RemoveAt(history.Count - 1); Load(Url); } }
        /// <summary>
        /// Does nothing here, because each load has already finished when its call returns. Android
        /// stops a load that is still in progress.
        /// </summary>
        public void StopLoading() { }
        public void ClearCache(bool includeDiskFiles) { }
        public void ClearHistory() => history.Clear();
        public void Destroy() { }
        /// <summary>
        /// The script is never run: the callback gets null at once. Android runs the script in the
        /// page and passes its result as a JSON string.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback) => resultCallback?.OnReceiveValue(null);
        /// <summary>
        /// The object is not exposed to any page here. Android makes its annotated methods callable
        /// from the page's JavaScript under interfaceName.
        /// </summary>
        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) { }
    }

    public class MimeTypeMap : Java.Lang.Object
    {
        static readonly Dictionary<string, string> types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["jpg"] = "image/jpeg", ["jpeg"] = "image/jpeg", ["png"] = "image/png", ["gif"] = "image/gif", ["webp"] = "image/webp", ["bmp"] = "image/bmp",
            ["mp4"] = "video/mp4", ["3gp"] = "video/3gpp", ["mov"] = "video/quicktime", ["mp3"] = "audio/mpeg", ["m4a"] = "audio/mp4", ["aac"] = "audio/aac", ["wav"] = "audio/x-wav",
            ["pdf"] = "application/pdf", ["doc"] = "application/msword", ["docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            ["xls"] = "application/vnd.ms-excel", ["xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            ["ppt"] = "application/vnd.ms-powerpoint", ["pptx"] = "application/vnd.openxmlformats-officedocument.presentationml.presentation",
            ["txt"] = "text/plain", ["csv"] = "text/csv", ["html"] = "text/html", ["htm"] = "text/html", ["json"] = "application/json", ["zip"] = "application/zip",
        };
        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();
        /// <summary>
        /// Only the extensions in the table above are known here, so any other extension gives
        /// null. Android's map knows many more.
        /// </summary>
        public string GetMimeTypeFromExtension(string extension) => extension != null && types.TryGetValue(extension, out var t) ? t : null;
        public string GetExtensionFromMimeType(string mimeType) => types.FirstOrDefault(kv => string.Equals(kv.Value, mimeType, StringComparison.OrdinalIgnoreCase)).Key;
        public bool HasExtension(string extension) => extension != null && types.ContainsKey(extension);
        public static string GetFileExtensionFromUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) return "";
            var path = url.Split('?', '#')[0];
            int dot = path.LastIndexOf('.'), slash = path.LastIndexOf('/');
            return dot > slash ? path.Substring(dot + 1) : "";
        }
    }

    public class CookieManager : Java.Lang.Object
    {
        public static CookieManager Instance { get; } = new CookieManager();
        /// <summary>
        /// No cookies are kept in this stub, and the callback gets true at once. Android passes
        /// true only if any cookies were removed.
        /// </summary>
        public void RemoveAllCookies(IValueCallback callback) => callback?.OnReceiveValue(true);
        public void Flush() { }
    }
}
