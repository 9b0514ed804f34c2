// Stand-in for IdentityModel.Client's response base (3.x form): raw body, parsed JSON and the error state of one protocol request.
using System;
using System.Net;
using Newtonsoft.Json.Linq;

namespace IdentityModel.Client
{
    public enum ResponseErrorType { None, Protocol, Http, Exception, PolicyViolation }

    public abstract class ProtocolResponse
    {
        protected ProtocolResponse() { }

        protected ProtocolResponse(string raw, HttpStatusCode status = HttpStatusCode.OK)
        {
            Raw = raw;
            HttpStatusCode = status;
            try { Json = raw != null && raw.TrimStart().StartsWith("{") ? JObject.Parse(raw) : null; }
            catch (Newtonsoft.Json.JsonException) { }
            if (Json?["error"] != null) ErrorType = ResponseErrorType.Protocol;
            else if (status == HttpStatusCode.OK && !string.IsNullOrWhiteSpace(raw) && Json == null)
            {
                Exception = new InvalidOperationException("The response is not a JSON object");
                ErrorType = ResponseErrorType.Exception;
            }
        }

        protected ProtocolResponse(Exception exception)
        {
            Exception = exception;
            ErrorType = ResponseErrorType.Exception;
        }

        protected ProtocolResponse(HttpStatusCode status, string reason, string content = null) : this(content, status)
        {
            HttpErrorReason = reason;
            if (ErrorType == ResponseErrorType.None) ErrorType = ResponseErrorType.Http;
        }

        public string Raw { get; }
        public JObject Json { get; }
        public Exception Exception { get; }
        public ResponseErrorType ErrorType { get; }
        public HttpStatusCode HttpStatusCode { get; }
        public string HttpErrorReason { get; }

        public bool IsError => ErrorType != ResponseErrorType.None;

        public string Error => ErrorType switch
        {
            ResponseErrorType.None => null,
            ResponseErrorType.Exception => Exception?.Message,
            _ => TryGet("error") ?? HttpErrorReason ?? HttpStatusCode.ToString()
        };

        public string TryGet(string name) => Json?[name]?.Type == JTokenType.Null ? null : Json?[name]?.ToString();
    }
}
