/*
 * Declares a single check of whether an email within an organization must start the SSO flow.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Organization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Security
{
    public interface IOrganizationConfigurationService
    {
        bool HasToStartSSOFlow(string email, OrganizationModel organization);
    }
}
