/*
 * Challenge summary with a Guid id and optional start and end dates; null means no date was given.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class ChallengesForAnalytics
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }
}
