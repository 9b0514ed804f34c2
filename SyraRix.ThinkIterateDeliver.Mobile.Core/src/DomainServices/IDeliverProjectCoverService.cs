/*
 * Declares asynchronous add, delete and update of DeliverProjectCover items, and lookup of one
 * item by string id.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Deliver;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IDeliverProjectCoverService
    {
        Task AddNewItemAsync(DeliverProjectCover item);

        Task DeleteItemAsync(DeliverProjectCover item);

        Task<DeliverProjectCover> GetItemByIdAsync(string id);

        Task UpdateItemAsync(DeliverProjectCover item);
    }
}
