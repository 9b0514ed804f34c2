using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    /// <summary>
    /// Drops the offline cache: the local database is deleted and created again empty.
    /// </summary>
    public class CleanDataService : ICleanDataService
    {
        private readonly IAppService _appService;

        public CleanDataService(IAppService appService)
        {
            _appService = appService;
        }

        public Task CleanData()
        {
            return _appService.PurgeOfflineCacheAsync();
        }
    }
}
