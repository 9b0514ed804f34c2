/*
 * Declares syncing the offline cache, with an optional pull-to-refresh flag and an optional
 * CancellationTokenSource.
 */
using System.Threading;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IDataSyncService
    {
        Task SyncOfflineCacheAsync(bool isPullToRefresh = false, CancellationTokenSource cancellationTokenSource = null);
    }
}
