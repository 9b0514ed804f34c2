/*
 * Declares user profile operations: hover info by id, paged searches of users and groups, and
 * updating or deleting a profile image.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IUserProfileService
    {
        Task<UserHoverInfoModel> GetUserInfoAsync(string id);
        Task<PagedListResultModel<DashboardUserInListModel>> GetAllUserProfilesAsync(UserSearchFilter filter);
        Task<PagedListResultModel<TeamsForAnalytics>> GetAllGroupsAsync(GroupPageFilter filter);
        /// <summary>
        /// The image update takes the user id, file name, file path and file data, all as strings.
        /// </summary>
        Task UpdateUserProfileImage(string uid, string fileName, string filePath, string fileData);
        Task DeleteUserProfileImage(string uid);
    }
}
