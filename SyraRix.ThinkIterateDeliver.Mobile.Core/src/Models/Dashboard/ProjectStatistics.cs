/*
 * Groups challenge, iterate and deliver project statistics; each part stays null until it is set.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard
{
    public class ProjectStatistics
    {
        public ChallengeProjectStatistics ChallengeProjectStatistics { get; set; }
        
        public IterateProjectStatistics IterateProjectStatistics { get; set; }

        public DeliverProjectStatistics DeliverProjectStatistics { get; set; }
    }
}
