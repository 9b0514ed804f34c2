/*
 * Logs each request's method and URI and the response status. With body logging on, it also logs
 * request and response bodies, except for URIs containing "cover" or "attachment".
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.Handlers
{
    public class LoggingHandler : DelegatingHandler
    {
        private readonly bool _logRequestResponseBody;

        public LoggingHandler(bool logRequestResponseBody = false)
        {
            _logRequestResponseBody = logRequestResponseBody;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Logger.Log($"\nRequest: {request.Method} {request.RequestUri}\n");

            if (_logRequestResponseBody && request.Content != null)
            {
                // ReadAsStringAsync buffers the content, so the request can still be sent after it
                // has been read.
                var content = await request.Content.ReadAsStringAsync();
                // This condition guards only the next Logger.Log line. The body has already been
                // read even for excluded URIs.
                if(!request.RequestUri.ToString().Contains("cover") &&
                    !request.RequestUri.ToString().Contains("attachment"))
                Logger.Log(content);
            }

            var response = await base.SendAsync(request, cancellationToken);

            Logger.Log($"\nResponse: {response.StatusCode}\n");

            if (_logRequestResponseBody)
            {
                if( response != null && response.Content != null)
                {
                    string content = await response.Content.ReadAsStringAsync();

                    if (!request.RequestUri.ToString().Contains("cover") &&
                        !request.RequestUri.ToString().Contains("attachment"))
                        Logger.Log(content);
                }
            }

            return response;
        }
    }
}
