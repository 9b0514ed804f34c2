/*
 * Holds the Azure Notification Hub settings for push notifications: the listen connection string
 * and the hub name.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.NativeServices.PushNotifications
{
    public static class Constants
    {
        public const string ListenConnectionString = "Endpoint=sb://ns11223344.servicebus.windows.net/;SharedAccessKeyName=DefaultFullSharedAccessSignature;SharedAccessKey=YOUR_SHARED_ACCESS_KEY";
        public const string NotificationHubName = "11ee";
    }
}
