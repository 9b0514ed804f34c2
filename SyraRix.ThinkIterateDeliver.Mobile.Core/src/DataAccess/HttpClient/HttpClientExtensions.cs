/*
 * Builds header sets through chainable dictionary calls, then copies them onto an HttpClient's
 * default headers. Every request sent by that client then carries them.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.HttpClient
{
    public static class HttpClientExtensions
    {
        private static string ZumoApiHeaderName = "ZUMO-API-VERSION";
        private static string SecretAuthorizationHeaderName = "Secret-Authorization";
        private static string AuthorizationHeaderName = "Authorization";

        /// <summary>
        /// Adds each header once to DefaultRequestHeaders and returns the same client for chaining.
        /// </summary>
        public static System.Net.Http.HttpClient AddHeaders(this System.Net.Http.HttpClient client, IEnumerable<KeyValuePair<string, string>> headers)
        {
            foreach (KeyValuePair<string, string> header in headers)
            {
                client.DefaultRequestHeaders.Add(header.Key, header.Value);
            }
            return client;
        }

        public static IDictionary<string, string> AddSecretAuthHeader(this IDictionary<string, string> dictionary, string secretKeyValue)
        {
            // Encodes the secret as UTF-8 bytes and then Base64, e.g. "abc" becomes "YWJj".
            var encodedKey = Convert.ToBase64String(Encoding.UTF8.GetBytes(secretKeyValue));
            // Dictionary.Add throws if the name is already present. Each Add* helper can therefore
            // be applied only once per dictionary.
            dictionary.Add(SecretAuthorizationHeaderName, encodedKey);
            return dictionary;
        }

        public static IDictionary<string, string> AddTokenAuthorizationHeader(this IDictionary<string, string> dictionary, string accessToken)
        {
            dictionary.Add(AuthorizationHeaderName, $"Bearer {accessToken}");
            return dictionary;
        }

        public static IDictionary<string, string> AddZumoApiHeader(this IDictionary<string, string> dictionary)
        {
            dictionary.Add(ZumoApiHeaderName, "2.0.0");
            return dictionary;
        }
    }
}
