/*
 * Declares loading the tenant configuration; useCacheOnly defaults to false.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface ITenantConfigurationReceiver
    {
        Task<TenantConfiguration> GetConfiguration(bool useCacheOnly = false);
    }
}
