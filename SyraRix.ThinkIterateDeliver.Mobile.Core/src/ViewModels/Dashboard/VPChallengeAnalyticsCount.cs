/*
 * Pairs two sets of challenge analytics counts for the dashboard: one for all challenges and one
 * for those related to the user.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard
{
    public class VPChallengeAnalyticsCount
    {
        public ChallengeAnalyticsCounts AllChallengeAnalytics { get; set; }
        public ChallengeAnalyticsCounts RelatedToChallengeAnalytics { get; set; }
        public VPChallengeAnalyticsCount()
        {
        }
        /// <summary>
        /// Takes the related-to-me counts first and the all counts second, the reverse of the
        /// property order.
        /// </summary>
        public VPChallengeAnalyticsCount(ChallengeAnalyticsCounts relatedToMeChallengeAnalytics, ChallengeAnalyticsCounts allChallengeAnanlytics)
        {
            AllChallengeAnalytics = allChallengeAnanlytics;
            RelatedToChallengeAnalytics = relatedToMeChallengeAnalytics;
        }
    }
}
