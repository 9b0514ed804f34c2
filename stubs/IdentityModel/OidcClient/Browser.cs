// Stand-in for IdentityModel.OidcClient.Browser: the interface through which OidcClient.LoginAsync shows the authorize page.
using System.Threading;
using System.Threading.Tasks;

namespace IdentityModel.OidcClient.Browser
{
    public enum DisplayMode { Visible, Hidden }

    public enum BrowserResultType { Success, HttpError, UnknownError, Timeout, UserCancel }

    public class BrowserOptions
    {
        public BrowserOptions(string startUrl, string endUrl) { StartUrl = startUrl; EndUrl = endUrl; }
        public string StartUrl { get; }
        public string EndUrl { get; }
        public DisplayMode DisplayMode { get; set; }
        public System.TimeSpan Timeout { get; set; } = System.TimeSpan.FromMinutes(5);
    }

    public class BrowserResult
    {
        public BrowserResultType ResultType { get; set; }
        public string Response { get; set; }
        public string Error { get; set; }
    }

    public interface IBrowser
    {
        Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default);
    }
}
