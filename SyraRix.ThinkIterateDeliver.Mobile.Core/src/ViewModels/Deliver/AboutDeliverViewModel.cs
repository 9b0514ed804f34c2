/*
 * Shows details for one deliver project passed in through navigation. Prepare stores the cell view
 * model in Deliver before Initialize runs, and Initialize starts LoadAdditionalData. StageFormated
 * reads the stage from Deliver.
 */
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Deliver
{
    public class AboutDeliverViewModel :BaseViewModel<DeliverProjectItemCellViewModel>
    {
        private readonly IAppService _appService;
        private string _createdByName;
        public DeliverProjectItemCellViewModel Deliver { get; set; }

        /// <summary>
        /// Raises the change notification on every assignment, even when the value is unchanged,
        /// unlike SetProperty.
        /// </summary>
        public string CreatedByName
        {
            get => _createdByName;
            set
            {
                _createdByName = value;
                RaisePropertyChanged(nameof(CreatedByName));
            }
        }

        /// <summary>
        /// Throws NullReferenceException if it is read before Prepare has set Deliver.
        /// </summary>
        public string StageFormated => Deliver.Stage.ToFormatedString();

        public AboutDeliverViewModel(IAppService appService, MvvmCross.Navigation.IMvxNavigationService navigationService) : base(navigationService)
        {
            _appService = appService;
        }
        public override void Prepare(DeliverProjectItemCellViewModel parameter)
        {
            Deliver = parameter;
        }

        public override Task Initialize()
        {
            return LoadAdditionalData();
        }

        private Task LoadAdditionalData()
        {
            return LoadUserProfileInfoFromCache();
        }

        private async Task LoadUserProfileInfoFromCache()
        {
        }
    }
}
