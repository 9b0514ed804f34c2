/*
 * A screen whose only action is going back. BackCommand closes this view model through the
 * MvvmCross navigation service, which is also passed to the base class.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using System.Windows.Input;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels
{
    public class EducationalVideoViewModel : BaseViewModel
    {
        private readonly IMvxNavigationService _navigationService;
        public EducationalVideoViewModel(IMvxNavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
        }

        /// <summary>
        /// Because it is expression-bodied, each read builds a new command.
        /// </summary>
        public ICommand BackCommand =>
            new MvxCommand(async () =>
            {
                await _navigationService.Close(this);
            });
    }
}
