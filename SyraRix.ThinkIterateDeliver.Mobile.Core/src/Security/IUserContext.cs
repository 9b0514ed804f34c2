/*
 * Declares the signed-in user's session: tokens and their expiry, identity, tenant, roles,
 * organization and payment state. Every member except OrgType is read-only here, so state arrives
 * through SetContext from LoginResponseValues, while SetGDPRAcepted records GDPR acceptance
 * afterwards.
 */
using System;
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Security
{
    public interface IUserContext
    {
        string AccessToken { get; }
        string IdToken { get; }
        DateTime ExpiresAt { get; }
        string RefreshToken { get; }
        string Email { get; }
        string TenantKey { get; }
        string UID { get; }
        Flow Flow { get; }
        IList<string> Roles { get; }
        long OrgId { get; }
        PaymentStatuses IsPaid { get; }
        bool IsGDPRAccepted { get; }
        string EmailWithoutTenant { get; }
        bool HasAccesToDeliver { get; }
        char OrgType { get; set; }

        void SetContext(LoginResponseValues loginResult);
        void SetGDPRAcepted();
    }
}
