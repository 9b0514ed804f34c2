/*
 * Groups challenge, iterate and deliver statistics under one StatisticsBase, so all three share
 * its date range and the Id built from it.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class CombinedStatistic : StatisticsBase
    {
        public ChallengeProjectStatistics ChallengeStatistic { get; set; }
        public IterateProjectStatistics IterateProjectStatistic { get; set; }
        public DeliverProjectStatistics DeliverProjectStatistic { get; set; }
    }
}
