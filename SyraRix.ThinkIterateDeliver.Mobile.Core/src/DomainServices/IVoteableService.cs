/*
 * Declares like and dislike counts, whether the current user likes or dislikes an item, and
 * sending a like or dislike, all keyed by parent id.
 */
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IVoteableService
    {
        Task<int> GetDislikeCount(string parentId);
        Task<int> GetLikesCount(string parentId);
        Task<bool> IsUserDislikeIdea(string parentId);
        Task<bool> IsUserLikeIdea(string parentId);
        Task SendDisike(string parentId);
        Task SendLike(string parentId);
    }
}
