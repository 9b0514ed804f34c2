/*
 * Declares two ways to get top contributors: as an enumerable of TopContributor or as a list of
 * ContributorDetails.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface ITopContributorService
    {
        Task<IEnumerable<TopContributor>> GetTopContributors();
        
        Task<List<ContributorDetails>> GetTopContributorsAsync();
    }
}
