/*
 * Identity provider kinds; the only one is Azure Active Directory, at 1.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Organization
{
    public enum IdentityType
    {
        AzureActiveDirectory = 1
    }
}
