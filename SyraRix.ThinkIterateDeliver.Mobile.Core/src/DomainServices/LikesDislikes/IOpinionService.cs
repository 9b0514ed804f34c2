/*
 * Declares sending a like or a dislike for any item that implements IHasOpinions.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.LikesDislikes
{
    public interface IOpinionService
    {
        Task SendDislike(IHasOpinions item);
        Task SendLike(IHasOpinions item);
    }
}
