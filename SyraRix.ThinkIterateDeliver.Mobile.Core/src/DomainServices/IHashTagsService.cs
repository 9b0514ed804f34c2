/*
 * Declares asynchronous lookup of hashtags that match a search key, returned as a list of
 * HashTagModel.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IHashTagsService
    {
        Task<List<HashTagModel>> GetHashTags(string searchKey);
    }
}
