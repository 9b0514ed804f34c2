/*
 * Asynchronously removes one cached file by URL, or the whole cache.
 */
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices
{
    public interface IFileCacheService
    {
        Task CleanUpFromCache(string fileUrl);
        Task CreanUpAllCache();
    }
}
