/*
 * Messenger message carrying a badge visibility flag fixed in the constructor.
 * PushNotificationUrlParser publishes it with true after each notification.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class NotificationBadgeVisibilityChangedMessage : MvxMessage
    {
        public bool IsNotificationBadgeVisible { get; private set; }

        public NotificationBadgeVisibilityChangedMessage(object sender, bool isNotificationBadgeVisible) : base(sender)
        {
            IsNotificationBadgeVisible = isNotificationBadgeVisible;
        }
    }
}
