/*
 * Declares the asynchronous contract for achievements: reading achievement settings, listing
 * earned and missing achievements, marking a badge as viewed, switching a popup on or off, and
 * fetching a leaderboard.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Achievements;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IAchievementService
    {
        Task<AchievementsSettingModel> GetAchievementSettings();
        Task<List<AchievementModel>> GetEarnedAchievement();
        Task<List<AchievementModel>> GetMissingAchievement();
        Task SetViewedBadges(Badges badgeId);
        Task EnablePopup();
        Task DisablePopup();
        /// <summary>
        /// The PagingModel filter selects which page of the leaderboard is returned.
        /// </summary>
        Task<LeadersBoardModel> GetLeadersBoardList(PagingModel filter);
    }
}
