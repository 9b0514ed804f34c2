/*
 * Holds the signed-in user's tokens, identity, tenant, roles and organisation details in memory.
 * SetContext fills every value from a login result and records the email as the last logged-in
 * user in settings. SetGDPRAcepted flips the GDPR flag and writes a rebuilt login record back to
 * secure storage so the change persists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Security
{
    public class UserContext : IUserContext
    {
        private readonly ISecureStorageService _secureStorage;
        private readonly ISettings _settings;

        public string AccessToken { get; private set; }
        public string IdToken { get; private set; }
        public DateTime ExpiresAt { get; private set; }
        public string RefreshToken { get; private set; }
        public string Email { get; private set; }
        public string EmailWithoutTenant
        {
            get
            {
                var replaceableString = TenantKey + @"\";
                if (!string.IsNullOrEmpty(Email) && Email.Contains(replaceableString))
                {
                    return Email.Replace(replaceableString, string.Empty);
                }
                return Email;
            }
        }
        public string TenantKey { get; private set; }
        public Flow Flow { get; private set; }
        public long OrgId { get; private set; }

        public bool IsGDPRAccepted { get; private set; }
        public char OrgType { get; set; }
        public PaymentStatuses IsPaid { get; private set; }

        /// <summary>
        /// The user id by Azure
        /// </summary>
        public string UID { get; private set; }

        /// <summary>
        /// Should you a copy (by value) - this is not an immutable type!
        /// </summary>
        public IList<string> Roles { get; private set; }
        public bool HasAccesToDeliver
        {
            get
            {
                return false;
            }
        }
        public UserContext(ISecureStorageService secureStorage, ISettings settings)
        {
            _secureStorage = secureStorage;
            _settings = settings;
        }
        /// <summary>
        /// Values are assigned as given, and Roles keeps the very list instance from the login
        /// result.
        /// </summary>
        public void SetContext(LoginResponseValues loginResult)
        {
            AccessToken = loginResult.AccessToken;
            IdToken = loginResult.IdToken;
            RefreshToken = loginResult.RefreshToken;
            ExpiresAt = loginResult.ExpiresAt;
            Email = loginResult.Email;
            TenantKey = loginResult.TenantKey;
            UID = loginResult.UID;
            Roles = loginResult.UserRoles;
            Flow = loginResult.Flow;
            OrgId = loginResult.OrgId;
            IsGDPRAccepted = loginResult.GdprApproved;
            OrgType = loginResult.OrgType;
            IsPaid = loginResult.IsPaid;

            // LastLogginedUser receives the full email, including any tenant prefix it carries.
            _settings.LastLogginedUser = Email;
        }

        public void SetGDPRAcepted()
        {
            IsGDPRAccepted = true;
            // Other fields are copied from the stored login info, not from this object, so
            // LoginInfo must be non-null; only the GDPR flag changes.
            var prevInfo = _secureStorage.LoginInfo;
            var updatedInfo = new LoginResponseValues(
                prevInfo.AccessToken,
                prevInfo.IdToken,
                prevInfo.ExpiresAt,
                prevInfo.RefreshToken,
                prevInfo.Email,
                prevInfo.UserRoles,
                prevInfo.UID,
                prevInfo.TenantKey,
                prevInfo.Flow,
                IsGDPRAccepted,
                prevInfo.OrgId,
                prevInfo.OrgType,
                prevInfo.IsPaid);

            _secureStorage.LoginInfo = updatedInfo;
        }
    }
}
