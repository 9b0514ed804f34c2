/*
 * Holds the signed-in user's tokens and claims as an immutable value built by
 * LoginResponseHandler.SignIn or EmptyInstance. Every property is get-only, so a change of login
 * means a new instance, stored again in secure storage and the user context.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Security
{
    /// <summary>
    /// What a successful login leaves behind: the tokens and the user's claims. Kept as JSON in
    /// secure storage (ISecureStorageService.LoginInfo) and loaded into IUserContext.
    /// </summary>
    public class LoginResponseValues
    {
        /// <summary>
        /// Json.NET rebuilds stored values through this constructor, matching parameter names to
        /// the saved property names without regard to case, so uid fills UID and isPaid fills
        /// IsPaid. Renaming a parameter would leave that value at its default.
        /// </summary>
        [JsonConstructor]
        public LoginResponseValues(
            string accessToken,
            string idToken,
            DateTime expiresAt,
            string refreshToken,
            string email,
            IList<string> userRoles,
            string uid,
            string tenantKey,
            Flow flow,
            bool gdprApproved,
            long orgId,
            char orgType,
            PaymentStatuses isPaid)
        {
            AccessToken = accessToken;
            IdToken = idToken;
            ExpiresAt = expiresAt;
            RefreshToken = refreshToken;
            Email = email;
            // A null role list becomes an empty one, so UserRoles is never null.
            UserRoles = userRoles ?? new List<string>();
            UID = uid;
            TenantKey = tenantKey;
            Flow = flow;
            GdprApproved = gdprApproved;
            OrgId = orgId;
            OrgType = orgType;
            IsPaid = isPaid;
        }

        public string AccessToken { get; }
        public string IdToken { get; }
        public DateTime ExpiresAt { get; }
        public string RefreshToken { get; }
        public string Email { get; }
        public IList<string> UserRoles { get; }
        public string UID { get; }
        public string TenantKey { get; }
        public Flow Flow { get; }
        public bool GdprApproved { get; }
        public long OrgId { get; }
        public char OrgType { get; }
        public PaymentStatuses IsPaid { get; }

        /// <summary>
        /// No user: empty tokens and UID, so the app starts at enrollment.
        /// </summary>
        public static LoginResponseValues EmptyInstance()
        {
            // OrgType is the null character and OrgId is 0, the same values SignIn yields when
            // those claims are missing.
            return new LoginResponseValues(string.Empty, string.Empty, DateTime.MinValue, string.Empty, string.Empty,
                new List<string>(), string.Empty, string.Empty, Flow.ResourceOwner, false, 0, default, PaymentStatuses.Inactive);
        }
    }
}
