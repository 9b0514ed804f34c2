/*
 * An entry screen with two routes: one command opens the onboarding screen and the other opens the
 * enrollment email screen. Both use parameterless navigation through the MvvmCross navigation
 * service.
 */
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels
{
    public class InitialViewModel : BaseViewModel
    {
        private readonly IMvxNavigationService _navigationService;

        public InitialViewModel(IMvxNavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
        }

        public ICommand NavigateToOnBoardingCommand =>
            new MvxCommand(async () =>
            {
                await _navigationService.Navigate<OnBoardingViewModel>();
            });

        /// <summary>
        /// Opens enrollment; the email screen's Start then pre-fills the address from the last
        /// signed-in user.
        /// </summary>
        public ICommand NavigateToEnrollmentEmailCommand =>
            new MvxCommand(async () =>
            {
                await _navigationService.Navigate<EnrollmentEmailViewModel>();
            });
    }
}
