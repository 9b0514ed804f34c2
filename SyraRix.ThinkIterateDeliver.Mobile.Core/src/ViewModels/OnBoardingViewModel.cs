/*
 * A welcome screen that shows the app version and leads to enrollment. It derives from
 * MvxViewModel directly rather than from the shared base view model. AppVersion is refreshed from
 * IAppVersionService each time the view is appearing, and SignInCommand opens the enrollment email
 * screen.
 */
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels
{
    public class OnBoardingViewModel : MvxViewModel
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IAppVersionService _appVersionService;
        private string _appVersion;

        public OnBoardingViewModel(IMvxNavigationService navigationService, IAppVersionService appVersionService)
        {
            _appVersionService = appVersionService;
            _navigationService = navigationService;
        }

        public override void ViewAppearing()
        {
            // Read on every appearance, not once in the constructor, before the base call runs.
            AppVersion = _appVersionService.GetAppVersion();

            base.ViewAppearing();
        }

        public string AppVersion
        {
            get => _appVersion;
            set
            {
                SetProperty(ref _appVersion, value);
            }
        }

        public ICommand SignInCommand =>
            new MvxCommand(async () =>
            {
                await _navigationService.Navigate<EnrollmentEmailViewModel>();
            });
    }
}
