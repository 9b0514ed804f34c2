/*
 * Moves the lower bound of an "UpdatedAt ge datetimeoffset'...'" filter forward by one
 * millisecond. Incremental pulls then skip rows stamped exactly at the previous bound.
 */
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.Handlers
{
    public class UpdatedAtHandler : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var requestUri = request.RequestUri.ToString();
            if (Regex.IsMatch(requestUri, @"UpdatedAt ge datetimeoffset'([^']+)", RegexOptions.IgnoreCase))
            {
                // Only the first match is changed. The old text is taken from the raw URI string
                // so that Replace can find it, while parsing uses the unescaped form.
                var oldValue = Regex.Matches(requestUri, @"UpdatedAt ge datetimeoffset'([^']+)", RegexOptions.IgnoreCase)[0].Groups[1].Value;
                if (DateTimeOffset.TryParse(Regex.Matches(Uri.UnescapeDataString(requestUri), @"UpdatedAt ge datetimeoffset'([^']+)", RegexOptions.IgnoreCase)[0].Groups[1].Value, out var changeDate))
                {
                    changeDate = changeDate.AddMilliseconds(1);
                    // Keeps milliseconds and the offset, e.g. ...12.345+00:00 becomes
                    // ...12.346+00:00, and the result is then escaped. Precision finer than a
                    // millisecond is dropped.
                    var newValue = $"{Uri.EscapeDataString(changeDate.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffK"))}";
                    request.RequestUri = new Uri(request.RequestUri.ToString().Replace(oldValue, newValue));
                }
            }

            return base.SendAsync(request, cancellationToken);
        }
    }
}
