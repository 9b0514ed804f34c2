// Stand-in for the Azure Mobile Apps client: MobileServiceClient over HttpClient with the app's handler chain, custom API calls, JSON settings and errors.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices.Eventing;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Microsoft.Azure.Mobile.Client
{
    // The app imports this namespace without naming a type from it.
    internal static class NamespaceMarker
    {
    }
}

namespace Microsoft.WindowsAzure.MobileServices
{
    public interface IMobileServiceClient
    {
        IMobileServiceEventManager EventManager { get; }
        IMobileServiceSyncContext SyncContext { get; }
        IMobileServiceTable<T> GetTable<T>();
        IMobileServiceSyncTable<T> GetSyncTable<T>();
        Task<T> InvokeApiAsync<T>(string apiName, CancellationToken cancellationToken = default);
        Task<T> InvokeApiAsync<T>(string apiName, HttpMethod method, IDictionary<string, string> parameters = null, CancellationToken cancellationToken = default);
        Task<U> InvokeApiAsync<T, U>(string apiName, T body, CancellationToken cancellationToken = default);
        Task<U> InvokeApiAsync<T, U>(string apiName, T body, HttpMethod method, IDictionary<string, string> parameters = null, CancellationToken cancellationToken = default);
    }

    public class MobileServiceClient : IMobileServiceClient
    {
        public MobileServiceClient(string mobileAppUri, params HttpMessageHandler[] handlers)
        {
            var url = mobileAppUri.Contains("://") ? mobileAppUri : "https://" + mobileAppUri;
            MobileAppUri = new Uri(url.TrimEnd('/') + "/");
            HttpClient = new HttpClient(CreatePipeline(handlers));
            SerializerSettings = new MobileServiceJsonSerializerSettings();
            EventManager = new MobileServiceEventManager();
            SyncContext = new MobileServiceSyncContext(this);
        }

        public Uri MobileAppUri { get; }
        public MobileServiceJsonSerializerSettings SerializerSettings { get; set; }
        public IMobileServiceEventManager EventManager { get; }
        public IMobileServiceSyncContext SyncContext { get; }
        internal HttpClient HttpClient { get; }
        internal JsonSerializer Serializer => JsonSerializer.Create(SerializerSettings);

        public IMobileServiceTable<T> GetTable<T>() => new MobileServiceTable<T>(this);

        public IMobileServiceSyncTable<T> GetSyncTable<T>() => new MobileServiceSyncTable<T>(this);

        public Task<T> InvokeApiAsync<T>(string apiName, CancellationToken cancellationToken = default)
            => InvokeApiAsync<T>(apiName, HttpMethod.Post, null, cancellationToken);

        public async Task<T> InvokeApiAsync<T>(string apiName, HttpMethod method, IDictionary<string, string> parameters = null, CancellationToken cancellationToken = default)
            => FromJson<T>(await SendAsync(method, MakeUri(ApiPath(apiName), parameters), null, cancellationToken).ConfigureAwait(false));

        public Task<U> InvokeApiAsync<T, U>(string apiName, T body, CancellationToken cancellationToken = default)
            => InvokeApiAsync<T, U>(apiName, body, HttpMethod.Post, null, cancellationToken);

        public async Task<U> InvokeApiAsync<T, U>(string apiName, T body, HttpMethod method, IDictionary<string, string> parameters = null, CancellationToken cancellationToken = default)
        {
            var json = body == null ? null : JsonConvert.SerializeObject(body, SerializerSettings);
            return FromJson<U>(await SendAsync(method, MakeUri(ApiPath(apiName), parameters), json, cancellationToken).ConfigureAwait(false));
        }

        // Sends one request through the handler chain; a non-success status throws MobileServiceInvalidOperationException.
        internal async Task<string> SendAsync(HttpMethod method, Uri uri, string json, CancellationToken cancellationToken)
        {
            var request = new HttpRequestMessage(method, uri);
            request.Headers.Add("ZUMO-API-VERSION", "2.0.0");
            if (json != null)
            {
                request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            }
            var response = await HttpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
            var text = response.Content == null ? null : await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                throw new MobileServiceInvalidOperationException(ErrorMessage(response, text), request, response);
            }
            return text;
        }

        // "name" -> api/name; "/x/y" -> x/y under the app URL; an absolute http(s) URL is used as given.
        private static string ApiPath(string apiName)
        {
            if (Uri.TryCreate(apiName, UriKind.Absolute, out var absolute) && (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps))
            {
                return apiName;
            }
            return apiName.StartsWith("/") ? apiName.TrimStart('/') : "api/" + apiName;
        }

        internal Uri MakeUri(string path, IDictionary<string, string> parameters, string query = null)
        {
            var url = path.Contains("://") ? path : MobileAppUri.AbsoluteUri + path;
            var parts = new List<string>();
            if (!string.IsNullOrEmpty(query))
            {
                parts.Add(query);
            }
            if (parameters != null)
            {
                parts.AddRange(parameters.Select(p => EscapeQuery(p.Key) + "=" + EscapeQuery(p.Value ?? string.Empty)));
            }
            if (parts.Count > 0)
            {
                url += (url.Contains("?") ? "&" : "?") + string.Join("&", parts);
            }
            return new Uri(url);
        }

        // Escapes only what would split a query value; Uri escapes spaces itself, and the app's handlers read filters in readable form.
        internal static string EscapeQuery(string value)
            => value.Replace("%", "%25").Replace("&", "%26").Replace("#", "%23").Replace("+", "%2B");

        internal T FromJson<T>(string text)
        {
            // Callers that expect no content name Task or Task<X> as the result type.
            if (string.IsNullOrWhiteSpace(text) || typeof(Task).IsAssignableFrom(typeof(T)))
            {
                return default;
            }
            var token = Json.Parse(text);
            return token.Type == JTokenType.Null ? default : token.ToObject<T>(Serializer);
        }

        private static string ErrorMessage(HttpResponseMessage response, string text)
        {
            try
            {
                if (Json.Parse(text) is JObject body && (body["message"] ?? body["error"]) is JToken message)
                {
                    return message.ToString();
                }
            }
            catch (JsonException)
            {
            }
            return $"The request could not be completed. ({response.ReasonPhrase})";
        }

        private static HttpMessageHandler CreatePipeline(HttpMessageHandler[] handlers)
        {
            HttpMessageHandler inner = new HttpClientHandler();
            var list = (handlers ?? new HttpMessageHandler[0]).Where(h => h != null).ToList();
            for (var i = list.Count - 1; i >= 0; i--)
            {
                if (list[i] is DelegatingHandler delegating)
                {
                    delegating.InnerHandler = inner;
                    inner = delegating;
                }
                else if (i == list.Count - 1)
                {
                    inner = list[i];
                }
                else
                {
                    throw new ArgumentException("Only the last handler may be a transport (non-delegating) handler.");
                }
            }
            return inner;
        }
    }

    public class MobileServiceUser
    {
    }

    public class MobileServiceInvalidOperationException : InvalidOperationException
    {
        public MobileServiceInvalidOperationException(string message, HttpRequestMessage request, HttpResponseMessage response)
            : base(message)
        {
            Request = request;
            Response = response;
        }

        public HttpRequestMessage Request { get; }
        public HttpResponseMessage Response { get; }
    }

    // Member names in JSON and in queries are camelCase unless a [JsonProperty] names them; table name = CLR type name.
    public class MobileServiceContractResolver : DefaultContractResolver
    {
        public MobileServiceContractResolver()
        {
            NamingStrategy = new CamelCaseNamingStrategy();
        }

        public virtual string ResolveTableName(Type type) => type.Name;

        internal string ResolveMemberName(Type type, string memberName)
            => (ResolveContract(type) as JsonObjectContract)?.Properties.FirstOrDefault(p => p.UnderlyingName == memberName)?.PropertyName
               ?? NamingStrategy.GetPropertyName(memberName, false);
    }

    public class MobileServiceJsonSerializerSettings : JsonSerializerSettings
    {
        public MobileServiceJsonSerializerSettings()
        {
            base.ContractResolver = new MobileServiceContractResolver();
            DateParseHandling = DateParseHandling.None;
        }

        public new MobileServiceContractResolver ContractResolver
        {
            get => (MobileServiceContractResolver)base.ContractResolver;
            set => base.ContractResolver = value;
        }
    }

    public static class HttpContentReadAsExtensions
    {
        public static async Task<T> ReadAsAsync<T>(this HttpContent content)
            => JsonConvert.DeserializeObject<T>(await content.ReadAsStringAsync().ConfigureAwait(false));
    }

    internal static class Json
    {
        // Dates stay strings, so stored and received values keep their exact text and offset.
        public static JToken Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return JValue.CreateNull();
            }
            using var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None };
            return JToken.ReadFrom(reader);
        }

        public static string Id(JObject item)
            => item.GetValue("id", StringComparison.OrdinalIgnoreCase) is JToken id && id.Type != JTokenType.Null ? id.ToString() : null;
    }
}
