/*
 * Details screen for one deliver project. Prepare keeps the passed cell view model, and
 * NavigateToAboutDeliverPage opens AboutDeliverViewModel with it.
 */
using System;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Deliver
{
    public class DeliverProjectDetailsViewModel : BaseViewModel<DeliverProjectItemCellViewModel>
    {
        private readonly IMvxNavigationService _navigationService;
        public DeliverProjectItemCellViewModel Deliver { get; set; }

        public IMvxCommand<DeliverProjectDetailsViewModel> NavigateToAboutDeliverPage =>
            new MvxCommand<DeliverProjectDetailsViewModel>(async deliver =>
            {
                try
                {
                    // Passes Deliver, the item stored by Prepare, to the About page.
                    await _navigationService.Navigate<AboutDeliverViewModel, DeliverProjectItemCellViewModel>(Deliver);
                }
                catch (Exception e)
                {
                    // Navigation failures are logged and swallowed here, so the command does not
                    // throw back to the view.
                    Logger.LogError($"{nameof(DeliverProjectDetailsViewModel)} {nameof(NavigateToAboutDeliverPage)} Unable to perform navigation", e);
                }
            });


        public DeliverProjectDetailsViewModel(IMvxNavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
        }

        public override void Prepare(DeliverProjectItemCellViewModel parameter)
        {
            base.Prepare(parameter);
            Deliver = parameter;
        }
    }
}
