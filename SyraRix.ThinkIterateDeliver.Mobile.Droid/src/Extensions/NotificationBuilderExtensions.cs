/*
 * Chooses how a notification is ranked, depending on the OS level.
 */
using AndroidX.Core.App;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Extensions
{
    public static class NotificationBuilderExtensions
    {
        public static NotificationCompat.Builder SetChanelOrPriority(this NotificationCompat.Builder builder, string chanel)
        {
            // From API level 26 notifications are ranked by their channel, so the channel id is
            // set. Earlier versions have no channels and get high priority instead.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
            {
                return builder.SetChannelId(chanel);
            }
            else
            {
                return builder.SetPriority((int)Android.App.NotificationPriority.High);
            }
        }
    }
}
