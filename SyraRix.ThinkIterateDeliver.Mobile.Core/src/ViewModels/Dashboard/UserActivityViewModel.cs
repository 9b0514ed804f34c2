/*
 * Drives a dashboard screen of user activity statistics that can be filtered by a time period and
 * by scope: overall, one challenge, one user or one team. Setting ActiveDateRange or
 * SelectedUserActivity starts a load through LoadUserActivityInfo, which runs calls to
 * GetUserActivityInfo one at a time. GetUserActivityInfo picks a service call from
 * ActiveUserActivityType and ActiveDateRange and stores the result in UsersActivityInfo. The
 * UsersActivityInfo setter then updates the empty and zero-state flags and rebuilds
 * UserActivityByDate, one dated item per statistic value, plus the phase timelines for a
 * challenge. A custom period is kept in _lastCustomPeriodDeateRange and reused by every later load
 * while ActiveDateRange is CustomPeriod. Because setters start loads, ActiveUserActivityType has
 * to be set before SelectedUserActivity so that the load reads the new scope.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard
{
    /// <summary>
    /// This ViewModel describes User Activity view
    /// </summary>
    public class UserActivityViewModel : BaseViewModel
    {
        /// <summary>
        /// Services are injected through the constructor and kept for the view model's lifetime;
        /// the navigation service is also passed to the base class.
        /// </summary>
        private readonly IUserActivityService _userActivityService;
        private readonly IDialogService _dialogService;
        private readonly IConnectivityService _connectivityService;
        private readonly IMvxNavigationService _navigationService;
        private readonly IDevice _device;
        private readonly INamingService _namingService;

        /// <summary>
        /// Last range returned by the calendar. Every load while ActiveDateRange is CustomPeriod
        /// sends this range, so it must be set before the period switches to CustomPeriod; it stays
        /// null until a range has been picked.
        /// </summary>
        private DateRange _lastCustomPeriodDeateRange;
        private bool _busy;
        /// <summary>
        /// Single-permit semaphore, so loads started by property setters run one after another
        /// instead of overlapping and writing UsersActivityInfo out of order.
        /// </summary>
        private readonly SemaphoreSlim _loadLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Raised with true before a fetch starts and with false once it has finished, so a view
        /// can show and hide a loading state.
        /// </summary>
        public event Action<bool> OnActivityChanged;

        /// <summary>
        /// Set to true around each command's work; SetProperty only notifies when the value
        /// actually changes.
        /// </summary>
        public bool Busy 
        { 
            get { return _busy; }
            set { SetProperty(ref _busy, value); }
        }

        // Need for translate DateTime to custom format string for ignore devices settings format
        CultureInfo _enUS = new CultureInfo("en-US");

        // Initialize new instance of UserActivityViewModel.
        public UserActivityViewModel(IUserActivityService userActivityService, IDialogService dialogService, IConnectivityService connectivityService, 
                                     IMvxNavigationService navigationService, IDevice device, INamingService namingService) : base(navigationService)
        {
            _userActivityService = userActivityService;
            _dialogService = dialogService;
            _connectivityService = connectivityService;
            _navigationService = navigationService;
            _device = device;
            _namingService = namingService;
            // The phase timeline details start collapsed; only OpenPhaseDetail shows them, and
            // only in the per-challenge scope.
            IsTimeLineDetailHidden = true;
        }

        // Initialize the ViewModel.
        public override async Task Initialize()
        {
            // Setting the period runs its setter, which sets the range title and starts a load
            // right away; setting the scope afterwards only updates its title and starts no load.
            ActiveDateRange = StatisticsPeriod.Last7Days;
            ActiveUserActivityType = UserActivityType.Overall;
            // Its result is not used here; the statistics on screen come from the load started by
            // the period setter.
            await _userActivityService.PullOveralUserActivity();
        }

        #region Get User Activity
        // Gets source data for Statistics
        private async Task GetUserActivityInfo(bool isDefault)
        {
            // Signals the start of a fetch; the closing false comes at the end of the method.
            OnActivityChanged?.Invoke(true);

            // Get default statistics
            if (isDefault)
            {
                // With isDefault set, overall statistics are fetched whatever
                // ActiveUserActivityType is; the callers pass true right after resetting the scope
                // to Overall.
                if (ActiveDateRange != StatisticsPeriod.CustomPeriod)
                {
                    UsersActivityInfo = await _userActivityService.GetOverallUserActivity(ActiveDateRange);
                }
                else
                {
                    UsersActivityInfo = await _userActivityService.GetOverallUserActivity(_lastCustomPeriodDeateRange, true);
                }
            }
            else
            {
                // Otherwise the scope decides the call. Overall, ByUser and ByTeam honour the
                // period, while ByChallenge ignores the period and sends only the selected
                // challenge id.
                switch (ActiveUserActivityType)
                {
                    case UserActivityType.Overall:
                        if (ActiveDateRange != StatisticsPeriod.CustomPeriod)
                        {
                            UsersActivityInfo = await _userActivityService.GetOverallUserActivity(ActiveDateRange);
                        }
                        else
                        {
                            UsersActivityInfo = await _userActivityService.GetOverallUserActivity(_lastCustomPeriodDeateRange, true);
                        }

                        break;
                    case UserActivityType.ByChallenge:
                        {
                            // The per-item scopes need a selection; without one the method returns
                            // and UsersActivityInfo keeps its previous value.
                            if (SelectedUserActivity == null)
                            {
                                return;
                            }

                            UserActivityByChallengeStatistics challengeUsersActivity = await _userActivityService.GetUserStatisticsByChallenge(SelectedUserActivity.Id);
                            UsersActivityInfo = challengeUsersActivity;
                            break;
                        }
                    case UserActivityType.ByUser:
                        if (SelectedUserActivity == null)
                        {
                            return;
                        }

                        if (ActiveDateRange != StatisticsPeriod.CustomPeriod)
                        {
                            UsersActivityInfo = await _userActivityService.GetUserActivityPerUser(ActiveDateRange, SelectedUserActivity.Id);
                        }
                        else
                        {
                            // For a custom period the user id and the stored calendar bounds are
                            // packed into one request model.
                            UserActivityUserRangeModel range = new UserActivityUserRangeModel
                            {
                                UserId = SelectedUserActivity.Id, StartDate = _lastCustomPeriodDeateRange.StartDate, EndDate = _lastCustomPeriodDeateRange.EndDate
                            };

                            UsersActivityInfo = await _userActivityService.GetUserActivityPerUser(range);
                        }

                        break;
                    case UserActivityType.ByTeam:
                        if (SelectedUserActivity == null)
                        {
                            return;
                        }

                        UserActivityByTeamStatistics teamStatistics;

                        if (ActiveDateRange != StatisticsPeriod.CustomPeriod)
                        {
                            teamStatistics = await _userActivityService.GetUserActivityPerTeam(ActiveDateRange, SelectedUserActivity.Id);
                            UsersActivityInfo = teamStatistics;
                        }
                        else
                        {
                            // Same pattern as per user, with the selection's id sent as the group
                            // id.
                            UserActivityTeamRangeModel range = new UserActivityTeamRangeModel
                            {
                                GroupId = SelectedUserActivity.Id, StartDate = _lastCustomPeriodDeateRange.StartDate, EndDate = _lastCustomPeriodDeateRange.EndDate
                            };

                            teamStatistics = await _userActivityService.GetUserActivityPerTeam(range);
                            UsersActivityInfo = teamStatistics;
                        }

                        break;
                }
            }

            OnActivityChanged?.Invoke(false);
        }

        /// <summary>
        /// Every assignment, including null, recomputes the flags below and rebuilds the dated
        /// series, so the view is refreshed from one place.
        /// </summary>
        public UserActivityBase UsersActivityInfo
        {
            get { return _usersActivityInfo; }
            set
            {
                SetProperty(ref _usersActivityInfo, value);
                // Null means no data; IsZeroStateVisible is then left as it was.
                IsUserActivityEmpty = value == null;

                if (value != null)
                {
                    // The zero state shows when every value is zero; an empty list also counts,
                    // since All returns true when there are no elements.
                    IsZeroStateVisible = value.WrappedStatisticList.All(act => act == 0);
                }
                ConvertUserActivityByDate();
            }
        }

        private UserActivityBase _usersActivityInfo;

        public bool IsZeroStateVisible
        {
            get { return _isZeroStateVisible; }
            set { SetProperty(ref _isZeroStateVisible, value); }
        }

        private bool _isZeroStateVisible;

        /// <summary>
        /// One item per statistic value with its label date, replaced as a whole by
        /// ConvertUserActivityByDate.
        /// </summary>
        public ObservableCollection<DateTimeStatisticItem> UserActivityByDate
        {
            get { return _userActivityByDate; }
            set { SetProperty(ref _userActivityByDate, value); }
        }

        private ObservableCollection<DateTimeStatisticItem> _userActivityByDate;

        // DateRange filter title
        public string FilterByRangeTitle
        {
            get { return _filterByRangeTitle; }
            set { SetProperty(ref _filterByRangeTitle, value); }
        }

        private string _filterByRangeTitle;

        // UserActivity building from filter title
        public string FilterByUserActivityTitle
        {
            get { return _filterByUserActivityTitle; }
            set { SetProperty(ref _filterByUserActivityTitle, value); }
        }

        private string _filterByUserActivityTitle;

        /// <summary>
        /// Phase timelines shown in the challenge detail, each as a start and end text from
        /// CreateTimeLineString; they are written only in the ByChallenge branch of
        /// ConvertUserActivityByDate.
        /// </summary>
        public string LearnTimeLine
        {
            get { return _learnTimeLine; }
            set { SetProperty(ref _learnTimeLine, value); }
        }

        private string _learnTimeLine;

        public string IdeateTimeLine
        {
            get { return _ideateTimeLine; }
            set { SetProperty(ref _ideateTimeLine, value); }
        }

        private string _ideateTimeLine;

        public string VoteTimeLine
        {
            get { return _voteTimeLine; }
            set { SetProperty(ref _voteTimeLine, value); }
        }

        private string _voteTimeLine;

        public string ExperimentTimeLine
        {
            get { return _experimentTimeLine; }
            set { SetProperty(ref _experimentTimeLine, value); }
        }

        private string _experimentTimeLine;

        /// <summary>
        /// Phase titles come from the naming service inside the same ByChallenge branch.
        /// </summary>
        public string LearnTimeLineTitle
        {
            get { return _learnTimeLineTitle; }
            set { SetProperty(ref _learnTimeLineTitle, value); }
        }

        private string _learnTimeLineTitle;

        public string IdeateTimeLineTitle
        {
            get { return _ideateTimeLineTitle; }
            set { SetProperty(ref _ideateTimeLineTitle, value); }
        }

        private string _ideateTimeLineTitle;

        public string VoteTimeLineTitle
        {
            get { return _voteTimeLineTitle; }
            set { SetProperty(ref _voteTimeLineTitle, value); }
        }

        private string _voteTimeLineTitle;

        public string ExperimentTimeLineTitle
        {
            get { return _experimentTimeLineTitle; }
            set { SetProperty(ref _experimentTimeLineTitle, value); }
        }

        private string _experimentTimeLineTitle;

        /// <summary>
        /// Whole challenge span, built by the ReturnTimelineString extension from the statistics'
        /// start and end dates.
        /// </summary>
        public string FullTimeLine
        {
            get { return _fullTimeLine; }
            set { SetProperty(ref _fullTimeLine, value); }
        }

        private string _fullTimeLine;

        /// <summary>
        /// True when no data is shown, either because the fetch gave null or because the app
        /// service was unreachable.
        /// </summary>
        public bool IsUserActivityEmpty
        {
            get { return _isUserActivityEmpty; }
            set { SetProperty(ref _isUserActivityEmpty, value); }
        }

        private bool _isUserActivityEmpty;

        public bool IsTimeLineDetailHidden
        {
            get { return _isTimeLineDetailHidden; }
            set { SetProperty(ref _isTimeLineDetailHidden, value); }
        }

        private bool _isTimeLineDetailHidden;

        // Open phase details command
        public ICommand OpenPhaseDetail => new MvxCommand(() =>
        {
            Busy = true;

            if (ActiveUserActivityType == UserActivityType.ByChallenge)
            {
                IsTimeLineDetailHidden = false;
            }

            Busy = false;
        });

        // Close phase details command
        public ICommand ClosePhaseDetail => new MvxCommand(() =>
        {
            Busy = true;

            if (ActiveUserActivityType == UserActivityType.ByChallenge)
            {
                IsTimeLineDetailHidden = true;
            }

            Busy = false;
        });

        // Open range filter command
        public ICommand SetRangeCommand => new MvxCommand(() =>
        {
            Busy = true;
            OpenRangeFilterDialog();
            Busy = false;
        });

        // Open calendar command
        public ICommand OpenCalendarCommand => new MvxCommand(async () =>
        {
            Busy = true;
            await OpenCalendar();
            Busy = false;
        });

        // Open UserActivity filter command
        public ICommand SetUserActivityCommand => new MvxCommand(() =>
        {
            Busy = true;
            OpenUserActivityTypesDialog();
            Busy = false;
        });

        // Get UserActivityInfo
        public ICommand GetUserActivityCommand => new MvxCommand(async () =>
        {
            Busy = true;
            await GetUserActivityInfo(false);
            Busy = false;
        });

        // Selects activity type to show (overall, by challenge etc)
        public ICommand SelectActivityTypeCommand => new MvxCommand<UserActivityType>(async (type) =>
        {
            Busy = true;
            await SelectUserActivity(type);
            Busy = false;
        });

        // Discard selected user activity and show unfiltered
        public ICommand DiscardUserActivityCommand => new MvxCommand(async () =>
        {
            Busy = true;
            ActiveUserActivityType = UserActivityType.Overall;
            SelectedUserActivity = null;

            // Offline, the screen switches to the empty state instead of showing old data, and the
            // zero state is hidden so both do not show at once.
            if (_connectivityService.IsConnectedToInternet)
            {
                IsZeroStateVisible = false;
                await GetUserActivityInfo(true);
            }
            else
            {
                IsUserActivityEmpty = true;
                IsZeroStateVisible = false;
            }
            Busy = false;
        });

        /// <summary>
        /// Retries only when the app service answers. A custom period goes back through
        /// GetUserActivityForCustomPeriod so its title is rebuilt from the stored range; otherwise
        /// a plain reload runs.
        /// </summary>
        public ICommand RetryCommand => new MvxCommand(async () =>
        {
            if (await _connectivityService.IsAppServiceReachable())
            {
                if (ActiveDateRange != StatisticsPeriod.CustomPeriod)
                {
                    await GetUserActivityInfo(false);
                }
                else
                {
                    await GetUserActivityForCustomPeriod(_lastCustomPeriodDeateRange);
                }
            }
        });

        // Open range filter dialog
        private void OpenRangeFilterDialog()
        {
            // Maps each sheet label to an action. The preset actions only assign ActiveDateRange,
            // whose setter sets the title and loads; Custom Period hands over to the calendar
            // flow.
            var options = new Dictionary<string, Action>
            {
                { "Yesterday", () =>
                    {
                        ActiveDateRange = StatisticsPeriod.Yesterday;
                        return;
                    }
                },
                { "Last 7 Days", () =>
                    {
                        ActiveDateRange = StatisticsPeriod.Last7Days;
                        return;
                    }
                },
                { "Last 30 Days", () =>
                    {
                        ActiveDateRange = StatisticsPeriod.Last30Days;
                        return;
                    }
                },
                { "Last 365 Days", () =>
                    {
                        ActiveDateRange = StatisticsPeriod.Last365Days;
                        return;
                    }
                },
                { "Custom Period", async () =>
                    {
                       // This async lambda is stored as an Action, so it runs as async void and
                       // the sheet does not wait for the calendar to finish.
                       await OpenCalendar();

                        return;
                    }
                }
            };

            _dialogService.ActionSheet(options);
        }

        // Open of User Activity Types of global statistics dialog
        private void OpenUserActivityTypesDialog()
        {
            // Create a dictionary for the options and actions and pass them to the dialog service to display for selection
            var options = new Dictionary<string, Action>
            {
                { "Overall", async () =>
                    {
                        // Choosing Overall again does nothing. Otherwise the scope is set first,
                        // the selection is cleared, which also loads through its setter, and
                        // overall data is fetched directly.
                        if (ActiveUserActivityType != UserActivityType.Overall)
                        {
                            ActiveUserActivityType = UserActivityType.Overall;
                            SelectedUserActivity = null;
                            await GetUserActivityInfo(true);
                        }
                        return;
                    }
                },
                { "Per Challenge", async () =>
                    {
                        // Each per-item option opens the selector screen for its scope.
                        await SelectUserActivity(UserActivityType.ByChallenge);
                        return;
                    }
                },
                { "Per User", async () =>
                    {
                        await SelectUserActivity(UserActivityType.ByUser);
                        return;
                    }
                 },
                { "Per Team", async () =>
                    {
                        await SelectUserActivity(UserActivityType.ByTeam);
                        return;
                    }
                 }
            };

            // Show said dialog
            _dialogService.ActionSheet(options);
        }

        // Select kind of User Activity to show
        private async Task SelectUserActivity(UserActivityType type)
        {
            // Raised for the whole selection flow, including the time spent on the selector
            // screen.
            OnActivityChanged?.Invoke(true);

            // On Android the shown series is emptied before leaving for the selector; the wrapped
            // list of the current data is cleared in place, so the held UsersActivityInfo keeps no
            // values after this.
            if(_device.OS == OS.Android)
            {
                UserActivityByDate?.Clear();
                UsersActivityInfo?.WrappedStatisticList?.Clear();
            }

            // Opens the selector for this scope and awaits the picked item; null means nothing was
            // picked.
            var activity = await _navigationService.Navigate<UserActivitySelectorViewModel, UserActivityType, UserActivityItemCellViewModel>(type);

            // On Android a cancelled pick falls back to overall data when the service is
            // reachable, and clearing the selection also starts a load; when it is unreachable,
            // the empty state is shown.
            if (activity == null && _device.OS == OS.Android)
            {
                if (await _connectivityService.IsAppServiceReachable())
                {
                    ActiveUserActivityType = UserActivityType.Overall;
                    SelectedUserActivity = null;
                }
                else
                {
                    IsUserActivityEmpty = true;
                }
            }

            // Acts only when the pick differs from the current selection by id. Example: a cancel
            // with no prior selection compares null with null and changes nothing; picking a new
            // user, when reachable, sets the scope to ByUser before the selection, so the setter's
            // load reads the new scope.
            if (activity?.Id != SelectedUserActivity?.Id)
            {
                if (await _connectivityService.IsAppServiceReachable())
                {
                    // A null pick here means a previous selection is being dropped, so the scope
                    // returns to Overall.
                    ActiveUserActivityType = (activity != null) ? type : UserActivityType.Overall;
                }
                else
                {
                    IsUserActivityEmpty = true;
                }

                // Assigned even when unreachable, which still starts a load through the setter.
                SelectedUserActivity = activity;
            }
            OnActivityChanged?.Invoke(false);
        }

        // Open Calendar
        private async Task OpenCalendar()
        {
            // The app service is checked before the calendar opens, so no calendar appears while
            // offline.
            if (await _connectivityService.IsAppServiceReachable())
            {
                // In order to preserve null is filter we need to null this out
                var previousRange = _lastCustomPeriodDeateRange;
                _lastCustomPeriodDeateRange = null;
                // The calendar returns the chosen range, or null when it is closed without one.
                var dateRange = await _navigationService.Navigate<CalendarViewModel, bool, DateRange>(false);
                // A cancelled pick restores the previous range, so later custom-period reloads
                // keep their old bounds.
                _lastCustomPeriodDeateRange = dateRange ?? previousRange;
                if (dateRange != null)
                {
                    // Reachability is checked again because time may have passed on the calendar
                    // screen.
                    if (await _connectivityService.IsAppServiceReachable())
                    {
                        await GetUserActivityForCustomPeriod(_lastCustomPeriodDeateRange);
                    }
                    else
                    {
                        await _dialogService.ShowAlertAsync("No Internet Connection", "There was a problem while loading your data. Please check your Internet connection and try again.");
                    }
                }
            }
            else
            {
                await _dialogService.ShowAlertAsync("No Internet Connection", "Please check your Internet connection and try again.");
            }
        }

        // Get User Activity by custom period
        private async Task GetUserActivityForCustomPeriod(DateRange dateRange)
        {
            // Writes the backing field instead of ActiveDateRange so the setter does not run; the
            // setter would derive the title from the old data and start a second load. Here the
            // title comes from the chosen range and a single load follows.
            _activeDateRange = StatisticsPeriod.CustomPeriod;
            FilterByRangeTitle = GetTitleForCustomPeriod(dateRange);
            await GetUserActivityInfo(false);
        }

        // Loads user activity one request at a time from property setters
        private async void LoadUserActivityInfo()
        {
            // async void so that setters can start it without awaiting; the semaphore makes later
            // calls wait for earlier ones.
            await _loadLock.WaitAsync();
            try
            {
                await GetUserActivityInfo(false);
            }
            catch (Exception)
            {
                // A failed fetch is swallowed here; the false signal ends any loading state, since
                // GetUserActivityInfo never reached its own closing signal.
                OnActivityChanged?.Invoke(false);
            }
            finally
            {
                // Released in finally so that one failure does not block every later load.
                _loadLock.Release();
            }
        }
        #endregion

        #region Bindable Properties
        public StatisticsPeriod ActiveDateRange
        {
            get { return _activeDateRange; }
            set
            {
                // There is no equality check, so assigning the same period still rebuilds the
                // title and reloads.
                _activeDateRange = value;
                FilterByRangeTitle = DateRangeToTitle(value);
                LoadUserActivityInfo();
            }
        }

        public UserActivityType ActiveUserActivityType
        {
            get { return _userActivityType; }
            set
            {
                // Only the title changes here and no load starts, so a new scope takes effect at
                // the next load, usually the one from the SelectedUserActivity setter.
                _userActivityType = value;
                FilterByUserActivityTitle = UserActivityToTitle(value);
            }
        }

        public UserActivityItemCellViewModel SelectedUserActivity
        {
            get { return _selectedUserActivity; }
            set
            {
                // The derived properties below depend on the selection and get their own
                // notifications, IsDatePickerHidden included, since the scope setter does not
                // raise it.
                _selectedUserActivity = value;
                RaisePropertyChanged(() => SelectedUserActivityAvatar);
                RaisePropertyChanged(() => SelectedUserActivityName);
                RaisePropertyChanged(() => IsUserActivityAvatarHidden);
                RaisePropertyChanged(() => IsUserActivityContainerHidden);
                RaisePropertyChanged(() => IsDatePickerHidden);
                RaisePropertyChanged(() => SelectedUserId);
                // Every assignment, even of the same item or of null, starts a load.
                LoadUserActivityInfo();
            }
        }

        public string SelectedUserActivityAvatar => SelectedUserActivity?.AvatarUrl;

        public string SelectedUserActivityName => SelectedUserActivity?.Name;

        public string SelectedUserId => SelectedUserActivity?.Id;

        /// <summary>
        /// Hidden by default when there is no selection.
        /// </summary>
        public bool IsUserActivityAvatarHidden => SelectedUserActivity?.IsAvatarHidden ?? true;

        public bool IsUserActivityContainerHidden => SelectedUserActivity == null;

        /// <summary>
        /// The period picker is hidden for a challenge because that scope's fetch ignores the
        /// period.
        /// </summary>
        public bool IsDatePickerHidden => ActiveUserActivityType == UserActivityType.ByChallenge;

        private UserActivityItemCellViewModel _selectedUserActivity;
        private StatisticsPeriod _activeDateRange;
        private UserActivityType _userActivityType;
        #endregion

        #region Helpers
        /// <summary>
        /// Converts the selected date range to the title shown in the filter
        /// </summary>
        /// <returns>The range to title.</returns>
        /// <param name="dateRange">Date range.</param>
        private string DateRangeToTitle(StatisticsPeriod dateRange)
        {
            // Gives the label for a preset, or for CustomPeriod the label derived from the loaded
            // data; an unmatched value yields an empty string.
            var title = string.Empty;

            switch (dateRange)
            {
                case StatisticsPeriod.Yesterday:
                    // Uses the enum name itself as the label.
                    title = dateRange.ToString();
                    break;
                case StatisticsPeriod.Last7Days:
                    title = "Last 7 Days";
                    break;
                case StatisticsPeriod.Last30Days:
                    title = "Last 30 Days";
                    break;
                case StatisticsPeriod.Last365Days:
                    title = "Last 365 Days";
                    break;
                case StatisticsPeriod.CustomPeriod:
                    // Reads the loaded UsersActivityInfo, so this label can be null or can belong
                    // to the previously loaded range.
                    title = GetTitleForCustomPeriod();
                    break;
            }

            return title;
        }

        private string UserActivityToTitle(UserActivityType userActivity)
        {
            // The labels match the keys of the scope action sheet.
            var title = string.Empty;

            switch (userActivity)
            {
                case UserActivityType.Overall:
                    title = "Overall";
                    break;
                case UserActivityType.ByChallenge:
                    title = "Per Challenge";
                    break;
                case UserActivityType.ByUser:
                    title = "Per User";
                    break;
                case UserActivityType.ByTeam:
                    title = "Per Team";
                    break;
            }

            return title;
        }

        /// <summary>
        /// Zero-state texts for the view; a challenge has no period, so its title does not mention
        /// one.
        /// </summary>
        public string ConfigureZeroStateTitle()
        {
            if (ActiveUserActivityType == UserActivityType.ByChallenge)
            {
                return "No Activity Yet";
            }
            else
            {
                return "No Activity for the Selected Period ";
            }
        }

        /// <summary>
        /// An unmatched scope gives an empty message.
        /// </summary>
        public string ConfigureZeroStateMessage()
        {
            string title = string.Empty;

            switch (ActiveUserActivityType)
            {
                case UserActivityType.Overall:
                    title = "You will see here statistics on users activity on the platform.";
                    break;
                case UserActivityType.ByChallenge:
                    title = "You will see here statistics on users activity per selected challenge.";
                    break;
                case UserActivityType.ByUser:
                    title = "You will see here statistics on platform activity per selected user.";
                    break;
                case UserActivityType.ByTeam:
                    title = "You will see here statistics on platform activity per selected team.";
                    break;
            }

            return title;
        }

        /// <summary>
        /// Builds the custom label from the dates of the loaded statistics and returns null unless
        /// they are flagged as a custom period; the formats are the same as in the overload below.
        /// </summary>
        private string GetTitleForCustomPeriod()
        {
            string title = null;

            if (UsersActivityInfo != null && UsersActivityInfo.IsCustomPeriod)
            {
                if (UsersActivityInfo.DateRangeStartDate?.Year == DateTime.Now.Year)
                {
                    if (UsersActivityInfo.DateRangeStartDate?.Month == UsersActivityInfo.DateRangeEndDate?.Month)
                    {
                        if (UsersActivityInfo.DateRangeStartDate?.Day == UsersActivityInfo.DateRangeEndDate?.Day)
                        {
                            title = UsersActivityInfo.DateRangeStartDate?.ToString("MMM d", _enUS);
                        }
                        else
                        {
                            title = UsersActivityInfo.DateRangeStartDate?.ToString("MMM d", _enUS) +
                                " - " + UsersActivityInfo.DateRangeEndDate?.Day;
                        }
                    }
                    else
                    {
                        title = UsersActivityInfo.DateRangeStartDate?.ToString("MMM d", _enUS) +
                                " - " + UsersActivityInfo.DateRangeEndDate?.ToString("MMM d", _enUS);
                    }
                }
                else
                {
                    if (UsersActivityInfo.DateRangeStartDate?.Year == UsersActivityInfo.DateRangeEndDate?.Year)
                    {
                        if (UsersActivityInfo.DateRangeStartDate?.DayOfYear == UsersActivityInfo.DateRangeEndDate?.DayOfYear)
                        {
                            title = UsersActivityInfo.DateRangeStartDate?.ToString("MMM d, yyyy", _enUS);
                        }
                        else
                        {
                            if (UsersActivityInfo.DateRangeStartDate?.Month == UsersActivityInfo.DateRangeEndDate?.Month)
                            {
                                title = UsersActivityInfo.DateRangeStartDate?.ToString("MMM d", _enUS) +
                                            " - " + UsersActivityInfo.DateRangeEndDate?.ToString("d, yyyy", _enUS);
                            }
                            else
                            {
                                title = UsersActivityInfo.DateRangeStartDate?.ToString("MMM d", _enUS) +
                                            " - " + UsersActivityInfo.DateRangeEndDate?.ToString("MMM d, yyyy", _enUS);
                            }
                        }
                    }
                    else
                    {
                        title = "Custom";
                    }
                }
            }

            return title;
        }

        /// <summary>
        /// Shortens the label by dropping the parts both ends share. In the current year, the same
        /// month and day gives "MMM d", the same month gives "MMM d - d" (days 3 and 9 give the
        /// month name then "3 - 9"), and other pairs give "MMM d - MMM d". A start in another year
        /// adds the year when both ends share it.
        /// </summary>
        private string GetTitleForCustomPeriod(DateRange dateRange)
        {
            string title = null;

            if (dateRange.StartDate?.Year == DateTime.Now.Year)
            {
                if (dateRange.StartDate?.Month == dateRange.EndDate?.Month)
                {
                    if (dateRange.StartDate?.Day == dateRange.EndDate?.Day)
                    {
                        title = dateRange.StartDate?.ToString("MMM d", _enUS);
                    }
                    else
                    {
                        title = dateRange.StartDate?.ToString("MMM d", _enUS) +
                            " - " + dateRange.EndDate?.Day;
                    }
                }
                else
                {
                    title = dateRange.StartDate?.ToString("MMM d", _enUS) +
                        " - " + dateRange.EndDate?.ToString("MMM d", _enUS);
                }
            }
            else
            {
                // Two different years would need two year labels, so the text falls back to
                // "Custom".
                if (dateRange.StartDate?.Year == dateRange.EndDate?.Year)
                {
                    // Same year outside the current one: a single day prints with its year.
                    if (dateRange.StartDate?.DayOfYear == dateRange.EndDate?.DayOfYear)
                    {
                        title = dateRange.StartDate?.ToString("MMM d, yyyy", _enUS);
                    }
                    else
                    {
                        if (dateRange.StartDate?.Month == dateRange.EndDate?.Month)
                        {
                            title = dateRange.StartDate?.ToString("MMM d", _enUS) +
                            " - " + dateRange.EndDate?.ToString("d, yyyy", _enUS);
                        }
                        else
                        {
                            title = dateRange.StartDate?.ToString("MMM d", _enUS) +
                            " - " + dateRange.EndDate?.ToString("MMM d, yyyy", _enUS);
                        }
                    }
                }
                else
                {
                    title = "Custom";
                }
            }
            return title;
        }
        #endregion

        /// <summary>
        /// Rebuilds the series and, for a challenge, the phase timelines. The label date starts at
        /// the range start and moves one step for each statistic value.
        /// </summary>
        private void ConvertUserActivityByDate()
        {
            ObservableCollection<DateTimeStatisticItem> statistics = new ObservableCollection<DateTimeStatisticItem>();

            DateTime? date = UsersActivityInfo?.DateRangeStartDate;

            if (ActiveUserActivityType == UserActivityType.ByChallenge && UsersActivityInfo != null)
            {
                // The challenge scope expects per-challenge statistics with Ideate and Vote
                // phases; Learn and Experiment phases are optional.
                UserActivityByChallengeStatistics uaByChallenge = UsersActivityInfo as UserActivityByChallengeStatistics;
                ChallengePhasesModel phases = uaByChallenge.ChallengePhasesModel;
                // Fallback start for the series: the Learn phase start, or the Ideate start when
                // there is no Learn phase.
                DateTime? LearnStart = phases.LearnPhase == null ? phases.IdeatePhase.StartDate : phases.LearnPhase.StartDate;

                FullTimeLine = uaByChallenge.DateRangeStartDate.ReturnTimelineString(uaByChallenge.DateRangeEndDate, true);

                var hasExperimentPhase = phases.ExperimentPhase != null;

                // If there is a Learn Phase, include it.
                if (phases.LearnPhase != null)
                {
                    DateTime? learnEnd = phases.LearnPhase.EndDate;
                    LearnTimeLine = CreateTimeLineString(phases.LearnPhase.StartDate, learnEnd);
                    LearnTimeLineTitle = _namingService?.LearnPhaseName;
                }
                else
                {
                    LearnTimeLine = string.Empty;
                }

                DateTime? ideateEnd = phases.IdeatePhase.EndDate;
                IdeateTimeLine = CreateTimeLineString(phases.IdeatePhase.StartDate, ideateEnd);
                IdeateTimeLineTitle = _namingService?.IdeatePhaseName;

                DateTime? voteEnd = phases.VotePhase.EndDate;
                VoteTimeLine = CreateTimeLineString(phases.VotePhase.StartDate, voteEnd);
                VoteTimeLineTitle = _namingService?.VotePhaseName;

                if (hasExperimentPhase)
                {
                    ExperimentTimeLine = CreateTimeLineString(phases.ExperimentPhase.StartDate, phases.ExperimentPhase.EndDate);
                    ExperimentTimeLineTitle = _namingService?.ExperimentPhaseName;
                }
                else
                {
                    ExperimentTimeLine = string.Empty;
                }

                // Uses the range start unless it is missing or its UTC date equals the date of
                // DateTime.MinValue, in which case the series starts at LearnStart.
                date = (UsersActivityInfo.DateRangeStartDate.HasValue && UsersActivityInfo.DateRangeStartDate.Value.ToUniversalTime().Date != DateTime.MinValue.Date) ? UsersActivityInfo.DateRangeStartDate : LearnStart;
            }

            if (UsersActivityInfo != null)
            {
                var endtDate = UsersActivityInfo.DateRangeEndDate?.Date;
                var startDate = UsersActivityInfo.DateRangeStartDate?.Date;
                // True when the range spans more than 365 days, which switches the series to one
                // item per month; a missing start or end makes the comparison false, so the items
                // stay daily.
                var days = (endtDate - startDate)?.TotalDays > 365;

                foreach (var statistic in UsersActivityInfo.WrappedStatisticList)
                {
                    // Example: a 400-day range labels items "MMM yyyy" and steps by month, while a
                    // 30-day range labels them "MMM d" and steps by day. The detail label adds the
                    // year in the daily case.
                    var shortDate = !days ? date?.ToString("MMM d", _enUS) : date?.ToString("MMM yyyy", _enUS);
                    var detailDate = !days ? date?.ToString("MMM d, yyyy", _enUS) : date?.ToString("MMM yyyy", _enUS);
                    // Each value is cast to int for the item.
                    statistics.Add(new DateTimeStatisticItem(shortDate, (int)statistic, date, detailDate));

                    date = !days ? date?.AddDays(1) : date?.AddMonths(1);
                }
            }

            // A new collection is assigned rather than the old one edited, so SetProperty always
            // sees a new reference and the view rebinds to it.
            UserActivityByDate = statistics;
        }

        // Creates a representation of timeline (e.g. Date - Date)
        public string CreateTimeLineString(DateTime? startDate, DateTime? endDate)
        {
            // Dates are converted to UTC and formatted with quoted slashes so the device's date
            // separator is not used. A missing end gives "not set", so two nulls give "not set -
            // not set".
            string start = startDate == null?"not set - ": $"{startDate?.ToUniversalTime().ToString("MM'/'dd'/'yyyy")} - ";
            string end = endDate == null ? "not set" : $"{(endDate?.ToUniversalTime().ToString("MM'/'dd'/'yyyy"))}";

            return start + end;
        }

        /// <summary>
        /// Closes this view model through the navigation service.
        /// </summary>
        public ICommand BackCommand => new MvxCommand(async () =>
        {
            await _navigationService.Close(this);
        });
    }
}
