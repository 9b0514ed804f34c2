/*
 * Backs a date-range picker screen that is opened with a bool and closes with the chosen DateRange
 * as its result. Prepare stores the bool in ShouldIncludeToday. The view sets СurrentDateRange,
 * and DoneCommand returns that range to the caller only once the app service answers as reachable.
 * CloseCommand dismisses the screen without a result.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System;
using System.Windows.Input;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard
{
    public class CalendarViewModel : BaseViewModel<bool, DateRange>
    {
        private readonly IConnectivityService _connectivityService;
        private readonly IMvxNavigationService _navigationService;
        private readonly IDialogService _dialogService;
        private readonly ISettings _settings;

        public bool ShouldIncludeToday { get; set; }
        /// <summary>
        /// Falls back to a fixed local date when the settings value is default(DateTime), meaning
        /// none was stored, so the view always has a lower bound.
        /// </summary>
        public DateTime TenantCreatinDate => _settings.TenantCreationDate == default(DateTime) ? new DateTime(2017, 1, 1, 0, 0, 0, DateTimeKind.Local) :
            _settings.TenantCreationDate;

        private bool _isDateRangeSelected;
        public bool IsDateRangeSelected
        {
            get => _isDateRangeSelected;
            set => SetProperty(ref _isDateRangeSelected, value);
        }

        private DateRange _currentDateRange;
        public DateRange СurrentDateRange
        {
            get => _currentDateRange;
            set
            {
                SetProperty(ref _currentDateRange, value);
                // Any non-null range sets IsDateRangeSelected and null clears it, so the view can
                // bind to the flag instead of testing the range.
                IsDateRangeSelected = value != null;
            }
        }

        public override void Prepare(bool parameter)
        {
            ShouldIncludeToday = parameter;
        }
        

        public CalendarViewModel(IConnectivityService connectivityService, IMvxNavigationService navigationService,
            IDialogService dialogService, ISettings settings, IConfigurationManager configurationManager) : base(navigationService)
        {
            _connectivityService = connectivityService;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _settings = settings;
        }

        /// <summary>
        /// A new command object is built on each read. When the service is unreachable, the alert
        /// is shown and the screen stays open with the chosen range kept, so the user can try
        /// again.
        /// </summary>
        public ICommand DoneCommand => new MvxCommand(async () =>
        {
            if (await _connectivityService.IsAppServiceReachable())
            {
                await _navigationService.Close(this, _currentDateRange);
            }
            else
            {
                await _dialogService.ShowAlertAsync("No Internet Connection", "Please check your Internet connection and try again.");
            }
        });

        /// <summary>
        /// Closes with no result value, unlike DoneCommand.
        /// </summary>
        public ICommand CloseCommand => new MvxCommand(async () =>
        {
            await _navigationService.Close(this);
        });
    }
}
