using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Deliver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    /// <summary>
    /// Deliver projects from the synced table DeliverProject, newest first, each with the URL of its
    /// cover (DeliverProjectCover rows have the id of their project).
    /// </summary>
    public class DeliverProjectService : IDeliverProjectService
    {
        private readonly IGenericSyncRepository<DeliverProject> _deliverProjectRepository;
        private readonly IGenericSyncRepository<DeliverProjectCover> _deliverProjectCoverRepository;

        public DeliverProjectService(IAppService appService)
        {
            _deliverProjectRepository = appService.GetSyncTable<DeliverProject>();
            _deliverProjectCoverRepository = appService.GetSyncTable<DeliverProjectCover>();
        }

        public async Task<List<DeliverProject>> GetDeliver(int skip = 0, int take = 10, bool pullFromServer = false)
        {
            if (pullFromServer)
            {
                await _deliverProjectCoverRepository.PullFromServer();
            }

            var projects = await _deliverProjectRepository.GetWithPaging<DateTimeOffset>(pullFromServer, x => x.CreatedAt, true, skip, take);

            var ids = projects.Select(x => x.Id).ToList();
            var covers = await _deliverProjectCoverRepository.Where(x => ids.Contains(x.Id)).ToListAsync();
            foreach (var project in projects)
            {
                project.CoverUrl = covers.FirstOrDefault(c => c.Id == project.Id)?.Url;
            }

            return projects;
        }

        /// <summary>
        /// Drops from the local store the projects the server has marked deleted.
        /// </summary>
        public Task RemoveNotAvaliableDeliverProjects()
        {
            return _deliverProjectRepository.Purge(_deliverProjectRepository.Where(x => x.Deleted));
        }
    }
}
