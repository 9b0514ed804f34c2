/*
 * Starts Microsoft App Center with its Analytics and Crashes services, identified by AppId, in a
 * single Configure call.
 */
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc
{
    public class AppCenterConfig
    {
        private static string AppId = "<app-center-app-secret>";

        public static void Configure()
        {
            AppCenter.Start(AppId, typeof(Analytics), typeof(Crashes));
        }
    }
}
