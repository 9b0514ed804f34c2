/*
 * Holds one user's progress toward one badge, as a long counter keyed by user id and badge.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Achievements
{
    public class AchievementModel
    {
        public System.Guid UserId { get; set; }

        public Badges BadgeId { get; set; }

        public long Progress { get; set; }
    }
}
