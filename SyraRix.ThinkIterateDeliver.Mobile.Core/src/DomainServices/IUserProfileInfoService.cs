/*
 * Declares loading a user's profile statistics with cancellation, a role check over a list of role
 * names, and a pluralization helper.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IUserProfileInfoService
    {
        Task<UserProfileStatisticsModel> GetUserProfileInfo(string userId, CancellationToken cancellationToken);
        
        bool IsUserRole_VP_Director_Co_Pilot(List<string> roles);
        
        /// <summary>
        /// ApplyPluralization is synchronous and takes a count and a template string.
        /// </summary>
        string ApplyPluralization(int value, string template);
    }
}
