/*
 * Sends one-off JSON HTTP calls to server APIs. Each public method builds a header dictionary
 * through AddZumoApiHeader plus either AddSecretAuthHeader or AddTokenAuthorizationHeader, then
 * hands a verb-specific lambda to one of two private helpers. A helper creates a new HttpClient
 * for the call, applies the headers and runs the lambda. The non-generic helper reports only
 * success, while the generic one reads and deserializes the body only for a success status.
 * Exceptions from sending or deserializing are not caught here and reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.HttpClient.Interface;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.HttpClient.Model;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.HttpClient
{
    public class HttpClientManager : IHttpClientManager
    {
        public Task<HttpCallResult<TResult>> GetFromSecretApiAsync<TResult>(
            string apiUrl,
            string secretValue)
            => this
                .СallHttpClient<TResult>(
                    new Dictionary<string, string>()
                        .AddZumoApiHeader()
                        .AddSecretAuthHeader(secretValue),
                    httpContext => httpContext.GetAsync(apiUrl));

        /// <summary>
        /// Non-generic variant: the response body is never read, only the success status is
        /// returned.
        /// </summary>
        public Task<HttpCallResult> PostToSecretApiAsync<TRequest>(
            string apiUrl,
            string secretValue,
            TRequest requestModel)
            => this
                .СallHttpClient(
                    new Dictionary<string, string>()
                        .AddZumoApiHeader()
                        .AddSecretAuthHeader(secretValue),
                    httpContext =>
                        httpContext.PostAsync(apiUrl, GetRequestContent<TRequest>(requestModel)));

        public Task<HttpCallResult<TResult>> PostToSecretApiAsync<TRequest, TResult>(
            string apiUrl,
            string secretValue,
            TRequest requestModel)
            => this
                .СallHttpClient<TResult>(
                    new Dictionary<string, string>()
                        .AddZumoApiHeader()
                        .AddSecretAuthHeader(secretValue),
                    httpContext =>
                        httpContext.PostAsync(apiUrl, GetRequestContent<TRequest>(requestModel)));

        public Task<HttpCallResult<TResult>> PostToAuthorizeApiAsync<TRequest, TResult>(
            string apiUrl,
            string accessToken,
            TRequest requestModel)
            => this
                .СallHttpClient<TResult>(
                    new Dictionary<string, string>()
                        .AddZumoApiHeader()
                        .AddTokenAuthorizationHeader(accessToken),
                    httpContext =>
                        httpContext.PostAsync(apiUrl, GetRequestContent<TRequest>(requestModel)));

        public Task<HttpCallResult<TResult>> PutToAuthorizeApiAsync<TRequest, TResult>(
            string apiUrl,
            string accessToken,
            TRequest requestModel)
            => this
                .СallHttpClient<TResult>(
                    new Dictionary<string, string>()
                        .AddZumoApiHeader()
                        .AddTokenAuthorizationHeader(accessToken),
                    httpContext =>
                        httpContext.PutAsync(apiUrl, GetRequestContent<TRequest>(requestModel)));

        public Task<HttpCallResult<TResult>> DeleteToAuthorizeApiAsync<TRequest, TResult>(
            string apiUrl,
            string accessToken)
            => this
                .СallHttpClient<TResult>(
                    new Dictionary<string, string>()
                        .AddZumoApiHeader()
                        .AddTokenAuthorizationHeader(accessToken),
                    httpContext =>
                        httpContext.DeleteAsync(apiUrl));

        public Task<HttpCallResult<TResult>> GetFromAuthorizeApiAsync<TResult>(
            string apiUrl,
            string accesToken)
            => this
                .СallHttpClient<TResult>(
                    new Dictionary<string, string>()
                        .AddZumoApiHeader()
                        .AddTokenAuthorizationHeader(accesToken),
                    httpContext => httpContext.GetAsync(apiUrl));

        /// <summary>
        /// Serializes with Json.NET default settings into a UTF-8 application/json body; a null
        /// model becomes the JSON text null.
        /// </summary>
        private static StringContent GetRequestContent<TRequest>(TRequest requestModel)
            => new StringContent(JsonConvert.SerializeObject(requestModel), Encoding.UTF8, "application/json");

        #region Helpers
        private async Task<HttpCallResult> СallHttpClient(
            IEnumerable<KeyValuePair<string, string>> headers,
            Func<System.Net.Http.HttpClient, Task<HttpResponseMessage>> httpClientCall)
        {
            HttpResponseMessage response;

            // The client lives only for this call and is disposed once the lambda's response task
            // completes.
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                response = await httpClientCall(httpClient.AddHeaders(headers));
            }

            return new HttpCallResult
            {
                IsSuccess = response.IsSuccessStatusCode,
            };
        }

        private async Task<HttpCallResult<TResult>> СallHttpClient<TResult>(
            IEnumerable<KeyValuePair<string, string>> headers,
            Func<System.Net.Http.HttpClient, Task<HttpResponseMessage>> httpClientCall)
        {
            HttpResponseMessage response;

            using (var httpClient = new System.Net.Http.HttpClient())
            {
                response = await httpClientCall(httpClient.AddHeaders(headers));
            }

            // On a non-success status, Result stays at its default and the body is not read.
            if (!response.IsSuccessStatusCode)
            {
                return new HttpCallResult<TResult>
                {
                    IsSuccess = false,
                };
            }

            var responseContent = await response.Content.ReadAsStringAsync();
            var httpCallResult = new HttpCallResult<TResult>
            {
                IsSuccess = true,
            };

            // An empty success body, such as a 204 response, leaves Result at default(TResult)
            // while IsSuccess stays true.
            if (!string.IsNullOrEmpty(responseContent))
            {
                httpCallResult.Result = JsonConvert.DeserializeObject<TResult>(responseContent);
            }

            return httpCallResult;
        }
        #endregion
    }
}
