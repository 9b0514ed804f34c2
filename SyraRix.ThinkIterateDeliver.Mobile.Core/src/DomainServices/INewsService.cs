/*
 * Declares paged news loading with skip and take, which default to the first 10, and an optional
 * refresh flag.
 */
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.News;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface INewsService
    {
        Task<VirtualizationResult<NewsDetails>> GetNews(int skip = 0, int take = 10, bool refresh = false);
    }
}
