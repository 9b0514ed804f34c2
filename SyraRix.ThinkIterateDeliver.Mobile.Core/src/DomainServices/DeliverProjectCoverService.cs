/*
 * Keeps deliver project covers in the local synced table. After each insert, update or delete it
 * pushes pending local changes to the server, but only when the device reports internet. When
 * offline, the change stays in the local store until a later push. Lookups read only the local
 * table.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Deliver;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    /// <summary>
    /// Covers of deliver projects in the synced table DeliverProjectCover; changes are pushed at
    /// once when online.
    /// </summary>
    public class DeliverProjectCoverService : IDeliverProjectCoverService
    {
        private readonly IAppService _appService;
        private readonly IConnectivityService _connectivityService;
        /// <summary>
        /// Fetched once in the constructor, so every method of this instance works on the same
        /// table handle.
        /// </summary>
        private readonly IGenericSyncRepository<DeliverProjectCover> _deliverProjectCoverRepository;

        public DeliverProjectCoverService(IAppService appService, IConnectivityService connectivityService)
        {
            _appService = appService;
            _connectivityService = connectivityService;
            _deliverProjectCoverRepository = appService.GetSyncTable<DeliverProjectCover>();
        }

        public async Task AddNewItemAsync(DeliverProjectCover item)
        {
            await _deliverProjectCoverRepository.Insert(item);
            await PushChangesAsync();
        }

        public async Task DeleteItemAsync(DeliverProjectCover item)
        {
            await _deliverProjectCoverRepository.Delete(item);
            await PushChangesAsync();
        }

        public Task<DeliverProjectCover> GetItemByIdAsync(string id)
        {
            return _deliverProjectCoverRepository.Lookup(id);
        }

        public async Task UpdateItemAsync(DeliverProjectCover item)
        {
            await _deliverProjectCoverRepository.Update(item);
            await PushChangesAsync();
        }

        /// <summary>
        /// Only the device's internet flag is checked, not whether the app service is reachable. If
        /// the push fails, the exception reaches the caller after the local change has already been
        /// saved.
        /// </summary>
        private async Task PushChangesAsync()
        {
            if (_connectivityService.IsConnectedToInternet)
            {
                await _appService.PushOfflineCacheAsync();
            }
        }
    }
}
