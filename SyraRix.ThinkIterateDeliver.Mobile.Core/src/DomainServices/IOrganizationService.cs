/*
 * Declares asynchronous lookup of the organizations linked to an email address, returned as
 * OrganizationModel items.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Organization;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IOrganizationService
    {
        Task<IEnumerable<OrganizationModel>> GetOrganizationsByEmail(string email);
    }
}
