/*
 * Declares paged loading of deliver projects and removal of projects that are not available.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Deliver;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IDeliverProjectService
    {
        /// <summary>
        /// skip and take default to the first 10 items; pullFromServer defaults to false.
        /// </summary>
        Task<List<DeliverProject>> GetDeliver(int skip = 0, int take = 10, bool pullFromServer = false);
        Task RemoveNotAvaliableDeliverProjects();
    }
}
