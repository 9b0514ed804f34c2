/*
 * Holds static lookup data shared by other code: three navigation type strings, plus two arrays
 * built from those strings and from notification types. There is no logic here, so callers test
 * membership themselves. Both arrays are public static fields that can be changed, so a change
 * made anywhere is seen by every caller.
 */
using MvvmCross.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.News;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters
{           
    public static class IsDeletedToTextColorConverterHelper
    {
        /// <summary>
        /// Navigation type keys compared as exact strings. Because they are const, their values are
        /// compiled into any calling code.
        /// </summary>
        public const string childNavigationType = "child";
        public const string parentNavigationType = "parent";
        public const string linkedIdeasNavigationType = "linked_ideas";

        /// <summary>
        /// Notification types grouped here as not navigatable. The array itself enforces nothing,
        /// so callers must check membership, for example with Contains.
        /// </summary>
        public static NotificationType[] nonNavigatableNotificationTypes = new NotificationType[]
            {
                NotificationType.DeliverProjectCreated,
                NotificationType.DeliverProjectCreatedForVp,
                NotificationType.IterateProjectCreated,
                NotificationType.IterateProjectCreatedForVP,
                NotificationType.IterateProjectAssigned,
                NotificationType.IterateProjectClosed,
                NotificationType.IterateProjectDeleted,
                NotificationType.DeliverProjectAssignedForNews,
                NotificationType.DeliverProjectDeleted,
                NotificationType.DeliverProjectClosed,
                NotificationType.WorkshopClosed,
                NotificationType.AssumptionCreated,
                NotificationType.AssumptionClosed,
                NotificationType.AssumptionDeleted,
                NotificationType.AssumptionResponsiblePeopleAssigned,
                NotificationType.AssumptionResponsiblePeopleAssigned,
                NotificationType.AssumptionUpdated,
                NotificationType.DeliverKeyResultAfterEndDateValueUpdate,
                NotificationType.DeliverKeyResultAssigned,
                NotificationType.DeliverKeyResultAssignedForNews,
                NotificationType.DeliverKeyResultBeforeEndDateValueUpdate,
                NotificationType.DeliverKeyResultClosed,
                NotificationType.DeliverKeyResultCreated,
                NotificationType.DeliverKeyResultDeleted,
                NotificationType.DeliverKeyResultSuccessValueAchieved,
                NotificationType.DeliverKeyResultSurveyPublished,
                NotificationType.DeliverKeyResultTargetValueAchieved,
                NotificationType.DeliverKeyResultUpdated,
                NotificationType.DeliverKeyResultValueUpdate,
                NotificationType.JoinIterate
            };

        /// <summary>
        /// Gathers the three navigation type constants above in child, parent, linked ideas order,
        /// so callers can test whether a received type is a known one.
        /// </summary>
        public static string[] knownNavigationType = 
            {
                childNavigationType,
                parentNavigationType,
                linkedIdeasNavigationType
            };

    }
}
