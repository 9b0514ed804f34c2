// Part of the plain stand-in of the platform's servers: one request as the handlers see it (caller, body, route and query values) and the JSON answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public class Ctx
    {
        public HttpContext Http;
        public User Me;
        public Org Org;
        public JToken Body;
        public IFormFile File;

        public string BaseUrl => Web.BaseUrl(Http);
        public string Route(string name) => Http.Request.RouteValues[name]?.ToString();
        public Guid Id(string name = "id") => Guid.TryParse(Route(name), out var g) ? g : Guid.Empty;
        public string Query(string name) => Http.Request.Query[name].FirstOrDefault();
        public string Header(string name) => Http.Request.Headers[name].FirstOrDefault();

        // Body members are read case-insensitively: the mobile-service client sends camelCase, plain HttpClient calls PascalCase.
        public JToken B(string name) => Web.Get(Body, name);
        public string S(string name) => B(name)?.Type is JTokenType.Null or null ? null : B(name).ToString();
        public int I(string name, int fallback = 0) => int.TryParse(S(name), out var v) ? v : fallback;
        public Guid G(string name) => Guid.TryParse(S(name), out var v) ? v : Guid.Empty;
        public bool IsMine(Guid userId) => Me != null && Me.Id == userId;
    }

    public static class Web
    {
        public static readonly JsonSerializerSettings JsonSettings = new() { DateTimeZoneHandling = DateTimeZoneHandling.Utc };

        public static string BaseUrl(HttpContext http) => http.Request.Scheme + "://" + http.Request.Host.Value + http.Request.PathBase.Value;

        // A number sent as a number or as numeric text; null otherwise.
        public static long? Num(JToken t) => t?.Type is JTokenType.Integer or JTokenType.Float ? (long)t : long.TryParse(t?.ToString(), out var n) ? n : null;

        public static JToken Get(JToken body, string name)
        {
            if (body is JObject o) return o.GetValue(name, StringComparison.OrdinalIgnoreCase);
            return null;
        }

        // Stored URLs of this server's own files start with "{base}"; each answer puts the base URL the caller used in its place,
        // and for the files (under /files/) the https address they are served on.
        public const string Base = "{base}";
        public static string FilesUrl = "";

        public static string Resolve(string text, string baseUrl) => text.Replace(Base + "/files/", FilesUrl + "/files/").Replace(Base, baseUrl);

        public static IResult Json(object value, int status = 200) =>
            new JsonText(value is JToken token ? token.ToString(Formatting.None) : JsonConvert.SerializeObject(value, JsonSettings), status);

        private class JsonText : IResult
        {
            private readonly string _text;
            private readonly int _status;
            public JsonText(string text, int status) { _text = text; _status = status; }

            public Task ExecuteAsync(HttpContext http)
            {
                http.Response.StatusCode = _status;
                http.Response.ContentType = "application/json; charset=utf-8";
                return http.Response.WriteAsync(Resolve(_text, BaseUrl(http)));
            }
        }

        // The mobile-service client shows an error body's "message"; 404s carry the text the app looks for to mark an item deleted.
        public static IResult Error(int status, string message) => Json(new JObject { ["message"] = message }, status);
        public static IResult NotFound() => Error(404, "The request could not be completed.  (Not Found)");
        public static IResult Forbidden(string why = "Not allowed") => Error(403, why);
        public static IResult Bad(string why) => Error(400, why);
        public static IResult Empty() => Results.Ok();

        public static JObject Page<T>(IEnumerable<T> all, int skip, int take, Func<T, JToken> map)
        {
            var list = all.ToList();
            take = take <= 0 ? list.Count : take;
            return new JObject { ["Items"] = new JArray(list.Skip(skip).Take(take).Select(map)), ["HasNext"] = skip + take < list.Count };
        }

        public static async Task<JToken> ReadBody(HttpRequest request)
        {
            if (request.HasFormContentType || request.ContentLength == 0) return null;
            using var reader = new StreamReader(request.Body);
            var text = await reader.ReadToEndAsync();
            if (string.IsNullOrWhiteSpace(text)) return null;
            try
            {
                using var json = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None };
                return JToken.ReadFrom(json);
            }
            catch (JsonException) { return new JValue(text); }
        }

        // Maps one route: the body is read, then the handler runs under the store's lock with the caller found from the bearer token.
        public static void On(this WebApplication app, string method, string pattern, Func<Ctx, object> handler, bool anonymous = false)
        {
            app.MapMethods(pattern, new[] { method }, async (HttpContext http) =>
            {
                var ctx = new Ctx { Http = http, Body = await ReadBody(http.Request) };
                if (http.Request.HasFormContentType)
                {
                    var form = await http.Request.ReadFormAsync();
                    ctx.File = form.Files.FirstOrDefault();
                }
                lock (Store.Gate)
                {
                    (ctx.Me, ctx.Org) = Identity.Caller(http);
                    if (ctx.Me == null && !anonymous) return Error(401, "Authorization has been denied for this request.");
                    var result = handler(ctx);
                    return result as IResult ?? Json(result);
                }
            });
        }
    }
}
