using System;
using System.Linq;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Organization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Security
{
    /// <summary>
    /// Chooses the sign-in: single sign-on (the browser flow) when the organization has an active
    /// identity provider for the email's domain, the password flow otherwise.
    /// </summary>
    public class OrganizationConfigurationService : IOrganizationConfigurationService
    {
        public bool HasToStartSSOFlow(string email, OrganizationModel organization)
        {
            if (organization?.OrganizationIdentities == null || !organization.IsActiveOrganizationIdentity)
            {
                return false;
            }

            var domain = email?.Split('@').LastOrDefault()?.Trim() ?? string.Empty;

            // An identity without a domain list covers every email of the organization.
            return organization.OrganizationIdentities.Any(identity => identity.IsActive
                && (identity.AllowedDomains == null
                    || !identity.AllowedDomains.Any()
                    || identity.AllowedDomains.Any(allowed => string.Equals(allowed?.Trim().TrimStart('@'), domain, StringComparison.OrdinalIgnoreCase))));
        }
    }
}
