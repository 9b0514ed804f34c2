/*
 * Holds the OAuth client names, shared secret, redirect URIs and scopes for the two login clients.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Security
{
    public static class ClientsConfiguration
    {
        /// <summary>
        /// Both nested classes point their ClientSecret at this one constant.
        /// </summary>
        private const string secret = "<client-secret>";

        public static class HybridClient
        {
            public const string ClientName = "tid.mobile.hybrid";
            public const string ClientSecret = secret;
            public const string LoginUrl = "com.albevia.tid://callback";
            public const string LogoutUrl = "com.albevia.tid://signout";
            /// <summary>
            /// Scopes are one space-separated string, as OpenID Connect expects; offline_access
            /// asks for a refresh token.
            /// </summary>
            public const string Scopes = "openid profile tid.mobile.api offline_access tid.platform.api";
        }

        public static class ResourceOwnerClient
        {
            public const string ClientName = "tid.mobile";
            public const string ClientSecret = secret;
        }
    }
}
