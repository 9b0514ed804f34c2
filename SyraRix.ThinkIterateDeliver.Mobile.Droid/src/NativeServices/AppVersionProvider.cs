/*
 * Supplies the app's version text and opens the app's store listing on Android. The version
 * methods read the installed package's info through the global application context, and the store
 * method uses the application context resolved from MvvmCross when the object is built. GoToStore
 * first tries the market: scheme link and falls back to a web link only when no activity can
 * handle it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.NativeServices
{
    public class AppVersionProvider : IAppVersionProvider
    {
        private readonly Context _appContext;

        public AppVersionProvider()
        {
            // Resolved once in the constructor, so the MvvmCross Android globals must already be
            // registered before this provider is created.
            _appContext = MvxIoCProvider.Instance.Resolve<IMvxAndroidGlobals>().ApplicationContext;
        }

        public string GetAppVersion()
        {
            // Flag 0 asks the package manager for the basic package info only.
            string appVersion = Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionName;
            int appBuild = Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionCode;

            // For example, a version name of 1.2 and a version code of 45 give "1.2 (45)".
            return string.Format("{0} ({1})", appVersion, appBuild);
        }

        public string GetShortAppVersion()
        {
            string appVersion = Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionName;

            return appVersion;
        }

        public void GoToStore()
        {
            string appPackageName = "com.syrarixinc.tid";
            var uri = Android.Net.Uri.Parse("market://details?id=" + appPackageName);
            var intent = new Intent(Intent.ActionView, uri);
            // NewTask is needed because an activity started from an application context rather
            // than an activity has no task of its own to join.
            intent.AddFlags(ActivityFlags.NoHistory | ActivityFlags.ClearTask | ActivityFlags.NewTask);

            try
            {
                _appContext.StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
                var storeIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + appPackageName));
                storeIntent.AddFlags(ActivityFlags.NewTask);
                _appContext.StartActivity(storeIntent);
            }
        }
    }
}
