/*
 * Turns a token-service answer (password flow, hybrid login or refresh) into the signed-in user:
 * the tokens and the claims of the access token (falling back to the identity token) are stored
 * in secure storage and loaded into the user context. Claims read: sub, email (or name), role,
 * org_id, org_type, gdpr_approved, is_paid.
 */
using System;
using IdentityModel.Client;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Results;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Security
{
    public class LoginResponseHandler : ILoginResponseHandler
    {
        /// <summary>
        /// Both are written on every successful sign-in. The user context is read here only for the
        /// refresh fallbacks.
        /// </summary>
        private readonly IUserContext _userContext;
        private readonly ISecureStorageService _secureStorage;

        public LoginResponseHandler(IUserContext userContext, ISecureStorageService secureStorage)
        {
            _userContext = userContext;
            _secureStorage = secureStorage;
        }

        public AuthenticationResult Handle(string tenantKey, TokenResponse response, Flow flow)
        {
            // A null response or an error result is logged and mapped to an error type; nothing is
            // stored.
            if (response == null || response.IsError)
            {
                Logger.LogError("Token request failed: ", response?.Error);
                return new AuthenticationResult(GetErrorType(response));
            }

            // ExpiresIn counts seconds from now on the local clock, so 3600 gives an expiry one
            // hour after this line runs.
            return SignIn(tenantKey, response.AccessToken, response.IdentityToken, response.RefreshToken,
                DateTime.Now.AddSeconds(response.ExpiresIn), flow);
        }

        public AuthenticationResult Handle(string tenantKey, LoginResult response, Flow flow)
        {
            if (response == null || response.IsError)
            {
                Logger.LogError("Login failed: ", response?.Error);
                // A null LoginResult maps to Unknown, whereas a null TokenResponse above maps to
                // Maintenance.
                return new AuthenticationResult(GetErrorType(response?.Error, null));
            }

            return SignIn(tenantKey, response.AccessToken, response.IdentityToken, response.RefreshToken,
                response.AccessTokenExpiration, flow);
        }

        public AuthenticationResult Handle(string tenantKey, RefreshTokenResult response, Flow flow)
        {
            if (response == null || response.IsError)
            {
                Logger.LogError("Token refresh failed: ", response?.Error);
                // A failed refresh stores nothing and reports its error the same way as a failed
                // login.
                return new AuthenticationResult(GetErrorType(response?.Error, null));
            }

            // A token service that does not rotate refresh tokens answers without one.
            return SignIn(tenantKey, response.AccessToken, response.IdentityToken ?? _userContext.IdToken,
                response.RefreshToken ?? _userContext.RefreshToken, response.AccessTokenExpiration, flow);
        }

        private AuthenticationResult SignIn(string tenantKey, string accessToken, string idToken, string refreshToken,
            DateTime expiresAt, Flow flow)
        {
            // An empty access token fails as Unknown, even when an identity token is present.
            if (string.IsNullOrEmpty(accessToken))
            {
                return new AuthenticationResult(AuthenticationErrorType.Unknown);
            }

            var claims = TokenClaims.FromJwt(accessToken).Merge(TokenClaims.FromJwt(idToken));
            // If neither token has a subject claim, the result is NoAccount, even though the
            // tokens themselves were issued.
            var uid = claims.Get(TokenClaims.Subject);
            if (string.IsNullOrEmpty(uid))
            {
                return new AuthenticationResult(AuthenticationErrorType.NoAccount);
            }

            // Only the first character of org_type is kept: "B" gives 'B', and a missing claim
            // gives the null character.
            var orgType = claims.Get(TokenClaims.OrgType);
            var values = new LoginResponseValues(
                accessToken,
                idToken,
                expiresAt,
                refreshToken,
                claims.Get(TokenClaims.Email) ?? claims.Get(TokenClaims.Name),
                claims.GetAll(TokenClaims.Role),
                uid,
                tenantKey,
                flow,
                claims.GetBool(TokenClaims.GdprApproved),
                claims.GetLong(TokenClaims.OrgId),
                string.IsNullOrEmpty(orgType) ? default : orgType[0],
                claims.GetBool(TokenClaims.IsPaid) ? PaymentStatuses.Active : PaymentStatuses.Inactive);

            // The values are persisted first and then loaded into the user context, so both
            // receive the same instance.
            _secureStorage.LoginInfo = values;
            _userContext.SetContext(values);

            // A successful result also carries the gdpr_approved claim.
            return new AuthenticationResult(true, values.GdprApproved);
        }

        private static AuthenticationErrorType GetErrorType(TokenResponse response)
        {
            // A missing response, or one that failed by an exception rather than by an error
            // answer, is treated as Maintenance.
            if (response == null || response.ErrorType == ResponseErrorType.Exception)
            {
                return AuthenticationErrorType.Maintenance;
            }
            return GetErrorType(response.Error, response.ErrorDescription);
        }

        // error_description may name the reason directly (NoAccount, NoPermission, UserExists, Maintenance).
        private static AuthenticationErrorType GetErrorType(string error, string description)
        {
            // Case is ignored, so "noaccount" gives NoAccount. IsDefined rejects numeric text such
            // as "99", which TryParse accepts as an undefined value. A null description simply
            // fails to parse.
            if (Enum.TryParse(description, true, out AuthenticationErrorType named) && Enum.IsDefined(typeof(AuthenticationErrorType), named))
            {
                return named;
            }

            // Otherwise the OAuth error code decides: invalid_grant means bad credentials, the two
            // denial codes mean no permission, and anything else, including null, is Unknown.
            switch (error)
            {
                case "invalid_grant":
                    return AuthenticationErrorType.InvalidCredentials;
                case "unauthorized_client":
                case "access_denied":
                    return AuthenticationErrorType.NoPermission;
                default:
                    return AuthenticationErrorType.Unknown;
            }
        }
    }
}
