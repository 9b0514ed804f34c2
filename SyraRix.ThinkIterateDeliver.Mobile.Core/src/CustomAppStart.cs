/*
 * Picks the first screen at app start from saved login state. With no last logged-in user it opens
 * onboarding. Missing or incomplete login info, no GDPR approval, or no saved environment sends
 * the user to enrollment. Otherwise it restores the user context and server environment, then
 * opens the main screen.
 */
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using MvvmCross;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core
{
    public class CustomAppStart : MvxAppStart
    {
        public CustomAppStart(IMvxApplication application, IMvxNavigationService navigationService) : base(application, navigationService)
        {
        }

        protected override async Task NavigateToFirstViewModel(object hint = null)
        {
            var secureStorage = Mvx.IoCProvider.Resolve<ISecureStorageService>();
            var settings = Mvx.IoCProvider.Resolve<ISettings>();
            LoginResponseValues loginInfo = secureStorage.LoginInfo;

            // A null settings object counts as no last user, so onboarding is shown.
            if (string.IsNullOrEmpty(settings?.LastLogginedUser))
            {
                await NavigationService.Navigate<OnBoardingViewModel>();
            }
            else if (string.IsNullOrEmpty(loginInfo?.UID))
            {
                // Because of the null-conditional check, reaching the later branches means
                // loginInfo is non-null.
                await NavigationService.Navigate<EnrollmentEmailViewModel>();
            }
            else if (loginInfo.OrgId < 0)
            {
                // An OrgId of -1 goes to enrollment, while 0 passes this check.
                await NavigationService.Navigate<EnrollmentEmailViewModel>();
            }
            else if (!loginInfo.GdprApproved)
            {
                await NavigationService.Navigate<EnrollmentEmailViewModel>();
            }
            else if (secureStorage.LastEnvironment.IsEmpty())
            {
                await NavigationService.Navigate<EnrollmentEmailViewModel>();
            }
            else
            {
                // Both values come from the secure storage checked above and are applied before
                // navigating.
                Mvx.IoCProvider.Resolve<IUserContext>().SetContext(loginInfo);
                Mvx.IoCProvider.Resolve<IConfigurationManager>().ServerContext.SetCurrent(secureStorage.LastEnvironment);
                await NavigationService.Navigate<MainViewModel>();
            }
        }
    }
}
