// Stand-in for IdentityModel.OidcClient's options, requests, authorize state and results: plain data holders.
using System;
using System.Security.Claims;
using IdentityModel.OidcClient.Browser;

namespace IdentityModel.OidcClient
{
    public class OidcClientOptions
    {
        public enum AuthenticationFlow { AuthorizationCode, Hybrid }

        public string Authority { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string Scope { get; set; }
        public string RedirectUri { get; set; }
        public string PostLogoutRedirectUri { get; set; }
        public AuthenticationFlow Flow { get; set; } = AuthenticationFlow.Hybrid;
        public IBrowser Browser { get; set; }
    }

    public class LoginRequest
    {
        public DisplayMode BrowserDisplayMode { get; set; }
        public int BrowserTimeout { get; set; } = 300;
        public object FrontChannelExtraParameters { get; set; }
        public object BackChannelExtraParameters { get; set; }
    }

    public class LogoutRequest
    {
        public string IdTokenHint { get; set; }
        public DisplayMode BrowserDisplayMode { get; set; }
        public int BrowserTimeout { get; set; } = 300;
    }

    public class AuthorizeState
    {
        public string StartUrl { get; set; }
        public string State { get; set; }
        public string Nonce { get; set; }
        public string CodeVerifier { get; set; }
        public string RedirectUri { get; set; }
    }

    public class LoginResult : Results.Result
    {
        public LoginResult() { }
        public LoginResult(string error) { Error = error; }

        public ClaimsPrincipal User { get; set; }
        public string AccessToken { get; set; }
        public string IdentityToken { get; set; }
        public string RefreshToken { get; set; }
        public DateTime AccessTokenExpiration { get; set; }
        public DateTime AuthenticationTime { get; set; }
    }
}

namespace IdentityModel.OidcClient.Results
{
    public class Result
    {
        public virtual bool IsError => Error != null;
        public string Error { get; set; }
    }

    public class RefreshTokenResult : Result
    {
        public string AccessToken { get; set; }
        public string IdentityToken { get; set; }
        public string RefreshToken { get; set; }
        public int ExpiresIn { get; set; }
        public DateTime AccessTokenExpiration { get; set; }
    }
}
