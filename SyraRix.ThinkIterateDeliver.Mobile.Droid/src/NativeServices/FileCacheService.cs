/*
 * Removes images from FFImageLoading's caches, either the entry for one URL or everything at once.
 */
using FFImageLoading;
using FFImageLoading.Cache;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using System;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.NativeServices
{
    public class FileCacheService : IFileCacheService
    {
        private readonly IImageService _imageFileService;

        public FileCacheService()
        {
            _imageFileService = ImageService.Instance;
        }

        public async Task CleanUpFromCache(string fileUrl)
        {
            try
            {
                // If invalidating one entry fails, the error is logged and not passed on, so
                // callers never see it. Clearing all caches lets its exceptions reach the caller.
                await ImageService.Instance.InvalidateCacheEntryAsync(fileUrl, CacheType.All, true);
            }
            catch (Exception ex)
            {
                Core.Logger.Log(ex);
            }
        }

        public async Task CreanUpAllCache()
        {
            await _imageFileService.InvalidateCacheAsync(CacheType.All);
        }
    }
}
