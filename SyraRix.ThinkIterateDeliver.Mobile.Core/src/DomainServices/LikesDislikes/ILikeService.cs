/*
 * Declares like tracking for items: whether the user voted, voting and unvoting, loading like
 * objects by parent ids, and pulling by parent id.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.LikesDislikes
{
    public interface ILikeService
    {
        Task<bool> IsUserVoted(string itemId);
        Task UnVote(string userId, string itemId);
        Task Vote(string userId, string itemId);
        Task<List<LikeDislikeBase> > GetObjectsByParentIds(IEnumerable<string> parentIds);
        Task Pull(string parentId);
    }

    /// <summary>
    /// The generic form adds a repository of TLikable, which must derive from LikeDislikeBase and
    /// have a parameterless constructor.
    /// </summary>
    public interface ILikeService<TLikable> : ILikeService
        where TLikable : LikeDislikeBase, new()
    {
        IGenericSyncRepository<TLikable> LikableObjectTable { get; }
    }
}
