/*
 * Asks the user once to rate the app and opens its store page. RequesForRate shows a confirm
 * dialog only when secure storage says the app is not yet rated and the login count has reached
 * 10. It then marks the app as rated whatever the answer, so choosing LATER also stops further
 * prompts. RateOrGiveFeedbackApp tries the store app's market link first and falls back to the web
 * store page.
 */
using Android.Content;
using Android.Net;
using MvvmCross;
using MvvmCross.Platforms.Android;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.NativeServices
{
    public class RateProvider : IRateProvider
    {
        private readonly ISecureStorageService _secureStorage;
        private readonly Core.Misc.IDialogService _dialogService;
        private readonly Context _appContext;

        public RateProvider(ISecureStorageService secureStorage, Core.Misc.IDialogService dialogService)
        {
            _secureStorage = secureStorage;
            // Activities are started from the application context, which is why every intent here
            // carries the NewTask flag.
            _appContext = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>().ApplicationContext;
            _dialogService = dialogService;
        }

        public async void RequesForRate()
        {
            if (!_secureStorage.IsAlreadyRated)
            {
                int minClicksToRate = 10;
                if (_secureStorage.LogInCount >= minClicksToRate)
                {
                    bool result = await _dialogService.ConfirmAsync("If you like our app, please take a moment to rate it in play store", "Give a Feedback", "RATE APP", "LATER");
                    _secureStorage.IsAlreadyRated = true;

                    if (result)
                    {
                        RateOrGiveFeedbackApp();
                    }
                }
            }
        }

        public void RateOrGiveFeedbackApp()
        {
            var appPackageName = "com.syrarixinc.tid";

            var uri = Android.Net.Uri.Parse("market://details?id=" + appPackageName);
            var goToMarket = new Intent(Intent.ActionView, uri);

            goToMarket.AddFlags(ActivityFlags.NoHistory | ActivityFlags.ClearTask | ActivityFlags.NewTask);
            try
            {
                _appContext.StartActivity(goToMarket);
            }
            catch (ActivityNotFoundException)
            {
                // Reached when no installed app handles market links, so the store page opens
                // through the web address instead.
                _appContext.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + appPackageName)).AddFlags(ActivityFlags.NewTask));
            }
        }
    }
}
