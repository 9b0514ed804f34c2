/*
 * Declares user activity analytics: overall statistics and statistics per team, per user and per
 * challenge. It also declares searchable, paged lists of challenges, users and groups.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Mentions;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IUserActivityService
    {
        Task<List<ChallengesForAnalytics>> GetChallengeList(string searchKey, int skip, int take);
        /// <summary>
        /// Overall activity can be requested by DateRange, where isCustomPeriod defaults to false,
        /// or by StatisticsPeriod.
        /// </summary>
        Task<OverallUserActivityStatistics> GetOverallUserActivity(DateRange dateRangem, bool isCustomPeriod = false);
        Task<OverallUserActivityStatistics> GetOverallUserActivity(StatisticsPeriod period);
        Task PullOveralUserActivity();
        /// <summary>
        /// Team statistics and user statistics each have two overloads: one takes a
        /// StatisticsPeriod with an id, the other takes a range model.
        /// </summary>
        Task<UserActivityByTeamStatistics> GetUserActivityPerTeam(StatisticsPeriod period, string groupId);
        Task<UserActivityByTeamStatistics> GetUserActivityPerTeam(UserActivityTeamRangeModel range);
        Task<UserActivityByUserStatistics> GetUserActivityPerUser(StatisticsPeriod period, string userId);
        Task<UserActivityByUserStatistics> GetUserActivityPerUser(UserActivityUserRangeModel range);
        /// <summary>
        /// The list lookups page with skip and take, and neither has a default.
        /// </summary>
        Task<List<UsersForAnalytics>> GetUserList(string searchKey, int skip, int take);
        Task<List<TeamsForAnalytics>> GetGroupList(string searchKey, int skip, int take);
        Task<UserActivityByChallengeStatistics> GetUserStatisticsByChallenge(string challengeId);
    }
}
