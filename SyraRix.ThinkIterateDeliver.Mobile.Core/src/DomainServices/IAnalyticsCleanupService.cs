/*
 * Declares two asynchronous operations that renew the analytics cache and the combined analytics.
 */
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IAnalyticsCleanupService
    {
        Task RenewAnalyticsCache();

        Task RenewCombinedAnalytics();
    }
}
