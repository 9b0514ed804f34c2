/*
 * Shape for a challenge-date-updated news event.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.News
{
    /// <summary>
    /// Shares the entity, event-time and organisation fields with NewsAdditionalData but carries
    /// AdditionalData as a typed AdditionalDataInfo instead of a string.
    /// </summary>
    public class NewsChallengeDateUpdated
    {
        public AdditionalDataInfo AdditionalData { get; set; }
        public string Description { get; set; }

        public string EntityId { get; set; }
        public string EntityName { get; set; }
        public short EntityStatusId { get; set; }
        public DateTimeOffset EventDateUtc { get; set; }
        public int OrganizationId { get; set; }
    }
}
