/*
 * Drives a searchable picker where the user chooses a challenge, team or user, then closes it and
 * hands the chosen item back to whoever opened it. Prepare receives the activity type, which sets
 * the title and placeholder and decides which service each search calls. Setting SearchKey runs
 * SearchChallengeCommand, which calls SearchUserActivity. SearchUserActivity gets a page through
 * GetUserAcivitiesByType, replaces or extends UserActivities, and updates the loading, zero-state
 * and error flags the view binds to. LoadMore and LoadMoreCommand fetch the next page from the
 * current item count, and while the view is showing, connectivity changes can rerun the current
 * search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard
{
    public class UserActivitySelectorViewModel : BaseViewModel<UserActivityType, UserActivityItemCellViewModel>
    {
        #region Properties

        /// <summary>
        /// Set only in Prepare; it picks the branch in GetUserAcivitiesByType and the texts in
        /// UserActivityTypeToTitles.
        /// </summary>
        private UserActivityType _activityType;
        /// <summary>
        /// Starts true from the constructor and is recomputed after each successful fetch;
        /// LoadMoreCommand checks it, LoadMore does not.
        /// </summary>
        public bool HasMoreItemsToLoad { get; private set; }

        /// <summary>
        /// Page size requested for challenges and teams, and the minimum result count that marks a
        /// page as possibly followed by another.
        /// </summary>
        private const int DefaultPageSize = 25;
        private readonly IMvxNavigationService _navigationService;
        private readonly IUserActivityService _userActivityService;
        private readonly IConnectivityService _connectivityService;
        /// <summary>
        /// Kept in a field so ViewDisappearing removes the same delegate instance that
        /// ViewAppearing added.
        /// </summary>
        private EventHandler<ConnectionTypeChangedEventArgs> _connectivityChangedHandler;
        private ExtendedObservableCollection<UserActivityItemCellViewModel> _userActivities;
        public ExtendedObservableCollection<UserActivityItemCellViewModel> UserActivities
        {
            get => _userActivities;
            set => SetProperty(ref _userActivities, value);
        }

        /// <summary>
        /// Raised only by SearchChallengeCommand after a search, not after LoadMore or
        /// LoadMoreCommand.
        /// </summary>
        public event Action OnDataLoaded;

        private string _title;
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        private string _searchFieldPlaceholder;
        public string SearchFieldPlaceholder
        {
            get => _searchFieldPlaceholder;
            set => SetProperty(ref _searchFieldPlaceholder, value);
        }

        private string _searchKey;
        public string SearchKey
        {
            get => _searchKey;
            set
            {
                SetProperty(ref _searchKey, value);
                // Runs on every assignment, even when the value did not change, because the result
                // of SetProperty is ignored.
                SearchChallengeCommand.Execute(_searchKey);
            }
        }

        private bool _isLoadingData;
        public bool IsLoadingData
        {
            get => _isLoadingData;
            set => SetProperty(ref _isLoadingData, value);
        }

        private bool _isNoSearchResultHidden;
        /// <summary>
        /// True after a successful fetch that leaves the list empty; a blank search key does not
        /// change it.
        /// </summary>
        public bool IsActivitiesTableHidden
        {
            get => _isNoSearchResultHidden;
            set => SetProperty(ref _isNoSearchResultHidden, value);
        }

        private bool _everythingIsOk;
        public bool EverythingIsOk
        {
            get => _everythingIsOk;
            set => SetProperty(ref _everythingIsOk, value);
        }

        private bool _isZeroStateHidden;
        public bool IsZeroStateHidden
        {
            get => _isZeroStateHidden;
            set => SetProperty(ref _isZeroStateHidden, value);
        }


        /// <summary>
        /// The getter builds a new command each time it is read. Errors from the search or from
        /// OnDataLoaded subscribers are logged, not rethrown.
        /// </summary>
        public ICommand SearchChallengeCommand => new MvxCommand<string>(async (string key) =>
        {
            try
            {
                _searchKey = key;
                await SearchUserActivity(key, _activityType);
                OnDataLoaded?.Invoke();
            }
            catch (Exception e)
            {
                Logger.LogError(e, nameof(SearchChallengeCommand));
            }
        });

        private async Task SearchUserActivity(string key, UserActivityType type, int start = 0, int count = DefaultPageSize)
        {
            List<UserActivityItemCellViewModel> tempResult = new List<UserActivityItemCellViewModel>();
            IsLoadingData = true;

            // A blank key clears the list and shows the zero state without calling any service,
            // leaving EverythingIsOk, IsActivitiesTableHidden and HasMoreItemsToLoad unchanged.
            if(string.IsNullOrWhiteSpace(key))
            {
                UserActivities.Clear();
                IsZeroStateHidden = false;
                IsLoadingData = false;
                return;
            }

            try
            {
                tempResult = await GetUserAcivitiesByType(type, key, start, count);
            
                // Start 0 means a new search, so old results are replaced; any other start appends
                // a further page.
                if(start == 0)
                {
                    UserActivities.Clear();
                }

                // Evaluated before AddRange, so the count is the list size before this page. For
                // example, start 25 with 25 items held and 25 returned gives true, while 10
                // returned gives false. On a first page the list was just cleared, so the start of
                // 0 is always at least the count.
                HasMoreItemsToLoad = start >= UserActivities.Count && tempResult.Count > 0 && tempResult.Count >= DefaultPageSize;
                UserActivities.AddRange(tempResult);
                IsZeroStateHidden = UserActivities.Count > 0;
                IsLoadingData = false;
                EverythingIsOk = true;
                // Also reached on a page that adds nothing, so an empty first page hides the table
                // and shows the zero state.
                IsActivitiesTableHidden = UserActivities.Count == 0;
            }
            catch (Exception e)
            {
                // On failure the list keeps whatever it held, so earlier pages stay visible while
                // EverythingIsOk turns false.
                Logger.LogError(e, nameof(SearchUserActivity));
                EverythingIsOk = false;
                IsLoadingData = false;
            }
        }

        private async Task<List<UserActivityItemCellViewModel>> GetUserAcivitiesByType(UserActivityType type, string searchKey, int start, int count)
        {
            List<UserActivityItemCellViewModel> tempActivities = new List<UserActivityItemCellViewModel>();
            // Resolved from the IoC container on every call rather than injected through the
            // constructor.
            IUserProfileService userProfileDS = Mvx.IoCProvider.Resolve<IUserProfileService>();

            switch (type)
            {
                case UserActivityType.ByChallenge:
                    IChallengeService challengeService = Mvx.IoCProvider.Resolve<IChallengeService>();
                    SearchModel searchModel = new SearchModel
                    {
                        SearchQuery = searchKey
                    };
                    // The service gets only the query, so the whole matching list is fetched each
                    // time and paged locally with Skip and Take.
                    var challenges = await challengeService.GetChallengeDataListAsync(searchModel);
                    foreach (var challenge in challenges.Skip(start).Take(count))
                    {
                        tempActivities.Add(
                            new UserActivityItemCellViewModel
                            {
                                Id = challenge.Id.ToString(),
                                Name = challenge.Name,
                                Type = UserActivityType.ByChallenge,
                                Parent = this
                            }
                        );
                    }
                    return tempActivities;
                
                case UserActivityType.ByTeam:
                    GroupPageFilter groupsPageFilter = new GroupPageFilter
                    {
                        SearchQuery = searchKey
                    };
                    // Team paging is passed to the service, so only the requested slice comes
                    // back.
                    groupsPageFilter.Pagination.Take = count;
                    groupsPageFilter.Pagination.Skip = start;
                    IEnumerable<TeamsForAnalytics> teams = (await userProfileDS.GetAllGroupsAsync(groupsPageFilter)).Items;
                    foreach (var team in teams)
                    {
                        tempActivities.Add(
                            new UserActivityItemCellViewModel
                            {
                                Id = team.Id,
                                Name = team.Name,
                                Type = UserActivityType.ByTeam,
                                Parent = this
                            }
                        );
                    }
                    return tempActivities;

                case UserActivityType.ByUser:
                    UserSearchFilter userSearchFilter = new UserSearchFilter
                    {
                        SearchQuery = searchKey
                    };
                    // Users are requested 50 at a time whatever count is passed. Start still comes
                    // from the caller, which uses the number of items already held.
                    userSearchFilter.Pagination.Take = 50;
                    userSearchFilter.Pagination.Skip = start;
                    var dashboardUsers = (await userProfileDS.GetAllUserProfilesAsync(userSearchFilter)).Items;
                    foreach (var user in dashboardUsers)
                    {
                        tempActivities.Add(
                            new UserActivityItemCellViewModel
                            {
                                Id = user.Id.ToString(),
                                Name = user.FirstName+" "+user.LastName,
                                Type = UserActivityType.ByUser,
                                Parent = this,
                                AvatarUrl = user.ProfileImageUrl
                            }
                        );
                    }
                    return tempActivities;
                
                // Any other type yields an empty list, which the caller treats as zero results.
                default:
                    return tempActivities;
            }
        }

        #endregion

        #region Constructor

        public UserActivitySelectorViewModel(IMvxNavigationService navigationService, IUserActivityService userActivityService, IConnectivityService connectivityService) : base(navigationService)
        {
            _navigationService = navigationService;
            _userActivityService = userActivityService;
            _connectivityService = connectivityService;
            UserActivities = new ExtendedObservableCollection<UserActivityItemCellViewModel>();
            // Set to true so the first LoadMoreCommand is allowed to run before any fetch has
            // happened.
            HasMoreItemsToLoad = true;
        }

        #endregion

        #region Initialization

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // The lambda is created once and reused on later appearances, so the delegate removed
            // on disappearing always matches the one added.
            if (_connectivityChangedHandler == null)
            {
                _connectivityChangedHandler = async (object sender, ConnectionTypeChangedEventArgs e) => { await OnConnectivityChanged(sender, e); };
            }
            _connectivityService.ConnectionTypeChangedEventHandler += _connectivityChangedHandler;
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            _connectivityService.ConnectionTypeChangedEventHandler -= _connectivityChangedHandler;
        }

        private async Task OnConnectivityChanged(object sender, ConnectionTypeChangedEventArgs args)
        {
            // When the device is on Wi-Fi or cellular but has no internet, this waits on the
            // service before checking the connection state again.
            if (args.ConnectionType.Any(x => x == ConnectivityType.WiFi || x == ConnectivityType.Cellular) && !args.IsConnectedToInternet)
            {
                await _connectivityService.WaitWhileWifiInternetConnectionWillBeAvailable();
            }
            if (_connectivityService.IsConnectedToInternet)
            {
                // Reruns through the command so OnDataLoaded fires; a blank key only clears the
                // list.
                SearchChallengeCommand.Execute(_searchKey);
            }
        }

        public override void Prepare(UserActivityType parameter)
        {
            base.Prepare(parameter);
            _activityType = parameter;
            // Title and placeholder are derived from the type here, once per navigation.
            UserActivityTypeToTitles(_activityType);
        }

        public async Task LoadMore(Action Callback)
        {
            // The next page starts at the current item count; the callback runs whether the fetch
            // succeeded or failed, since SearchUserActivity handles its own errors.
            await SearchUserActivity(_searchKey, _activityType, UserActivities.Count, DefaultPageSize);
            Callback?.Invoke();
        }

        #endregion

        #region Command

        public ICommand LoadMoreCommand => new MvxCommand(async () =>
        {
            // Does nothing once a short page has set HasMoreItemsToLoad to false, until a later
            // fetch sets it again.
            if (HasMoreItemsToLoad) await SearchUserActivity(_searchKey, _activityType, UserActivities.Count, DefaultPageSize);
        });

        public ICommand CloseCommand => new MvxCommand(async () =>
        {
            // Closes without a result, unlike SelectedUserActivityCommand.
            await _navigationService.Close(this);
        });

        private void UserActivityTypeToTitles(UserActivityType type)
        {
            // A type with no case here leaves Title and SearchFieldPlaceholder unchanged.
            switch (type)
            {
                case UserActivityType.ByChallenge:
                    Title = "Select Challenge";
                    SearchFieldPlaceholder = "Search by challenge name";
                    break;
                case UserActivityType.ByUser:
                    Title = "Select User";
                    SearchFieldPlaceholder = "Search by user name";
                    break;
                case UserActivityType.ByTeam:
                    Title = "Select Team";
                    SearchFieldPlaceholder = "Search by team name";
                    break;
            }
        }

        #endregion

        #region User Selected

        public ICommand SelectedUserActivityCommand => new MvxCommand<UserActivityItemCellViewModel>(async (activityItem) =>
        {
            // Closes the picker and passes the chosen cell view model back as the navigation
            // result.
            await _navigationService.Close(this, activityItem);
        });

        #endregion
    }
}
