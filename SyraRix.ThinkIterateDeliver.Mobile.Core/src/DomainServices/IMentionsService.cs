/*
 * Declares lookup of users to mention within a challenge by search key; take defaults to 4.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Mentions;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IMentionsService
    {
        Task<List<UserProfileShortModel>> GetMentions(string challengeId, string searchKey, int take = 4);
    }
}
