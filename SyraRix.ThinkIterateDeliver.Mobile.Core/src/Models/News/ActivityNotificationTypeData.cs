/*
 * Display hints for one activity notification: flags, a start offset for the entity name, and
 * message texts.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.News
{
    public class ActivityNotificationTypeData
    {
        /// <summary>
        /// The explicit initialisers match the C# defaults: every flag starts false.
        /// </summary>
        public bool IsDeleted { get; set; } = false;
        public bool IsCliclable { get; set; } = false;
        public bool IsDefault { get; set; } = false;
        /// <summary>
        /// Offset in the message where the entity name starts.
        /// </summary>
        public int EntityNameStartPositionInMessage { get; set; } = 0;
        public string ActivityIfoMessage { get; set; }
        public string OtherPersonOrYourself { get; set; }

    }
}
