/*
 * One news item: entity id and type, notification type, creation time, creator details and extra
 * data.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.News
{
    public class NewsDetails
    {
        public NewsDetails() { }

        public Guid EntityId { get; set; }
        public NewsEntityTypes EntityType { get; set; }
        public NotificationType NotificationType { get; set; }
        public DateTime CreatedDate { get; set; }
        public UserProfileDetailsModel CreatorDetails { get; set; }
        /// <summary>
        /// Extra data is held as a string, not a typed object.
        /// </summary>
        public string AdditionalData { get; set; }
    }
}
