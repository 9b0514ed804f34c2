/*
 * Launcher splash screen, single-task, that prepares dialogs and AppCenter around MvvmCross's
 * splash startup.
 */
using Acr.UserDialogs;
using Android.App;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Platforms.Android.Views;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views
{
    [Activity(Theme = "@style/SplashTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTask, ResizeableActivity = false)]
    public class SplashActivity : MvxSplashScreenActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            // Needs the activity, and runs before base.OnCreate starts the framework setup.
            UserDialogs.Init(this);
            base.OnCreate(bundle);
            AppCenterConfig.Configure();
        }
    }
}
