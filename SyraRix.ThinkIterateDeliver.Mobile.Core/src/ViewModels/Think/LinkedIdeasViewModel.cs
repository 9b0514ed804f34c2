/*
 * Shows the linked-idea cells handed over through navigation under a title that counts them, and
 * closes itself on request.
 */
using System.Collections.Generic;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using System.Threading;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think
{
    public class LinkedIdeasViewModel : BaseViewModel<List<ChallengeItemCellViewModel>>    {
        private List<ChallengeItemCellViewModel> _linkedIdeas;
        private IMvxNavigationService _navigationService;

        public List<ChallengeItemCellViewModel> LinkedIdeas
        {
            get => _linkedIdeas;
            set => SetProperty(ref _linkedIdeas, value);
        }

        public string Title { get; set; }

        public LinkedIdeasViewModel(IMvxNavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
        }
        
        public override void Prepare(List<ChallengeItemCellViewModel> parameter)
        {
            base.Prepare(parameter);
            LinkedIdeas = parameter;
            // Title is a plain property without change notification, so its value is fixed here:
            // one idea gives "1 Linked Idea", three give "3 Linked Ideas" and an empty list gives
            // "0 Linked Ideas".
            Title = LinkedIdeas.Count == 1 ? "1 Linked Idea" : $"{LinkedIdeas.Count} Linked Ideas";
        }

        public ICommand CloseViewCommand => new MvxCommand(async () =>
        {
            // CancellationToken.None means nothing can cancel this close once it starts.
            await _navigationService.Close(this, CancellationToken.None);
        });
    }
}
