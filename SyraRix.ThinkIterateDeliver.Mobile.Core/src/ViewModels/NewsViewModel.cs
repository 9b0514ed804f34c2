/*
 * Drives a paged news feed: items come from the news service in pages of 50, are grouped by
 * calendar day into DailyActivity entries, and are exposed through DailyActivities along with
 * flags the view binds to for loading, empty, no-access and no-connection states. Initialize loads
 * the first page. The load-more and refresh commands, wake-up refreshes and InitialRefresh all go
 * through LoadData. The offset of each further page is the number of news items already grouped,
 * so paging and grouping share DailyActivities as their state. ViewDisappeared must follow
 * ViewAppeared, because it unsubscribes with the messenger and token captured on appearing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.News;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.News;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels
{
    public class NewsViewModel : BaseViewModel
    {
        /// <summary>
        /// Page size for every fetch, including refreshes and load-more.
        /// </summary>
        private const int DEFAULT_PAGE_SIZE = 50;
        /// <summary>
        /// Key passed to the refresh service to ask whether news data is stale after the system
        /// wakes up.
        /// </summary>
        private const string DATA_ID = "#news#";

        private readonly IMvxNavigationService _navigationService;
        private readonly IConnectivityService _connectivity;
        private readonly IRefreshDataService _refreshDataService;
        private readonly IUserContext _userContext;
        private readonly INewsService _newsService;
        private readonly IDialogService _dialogService;
        private readonly INamingService _namingService;
        private readonly IPageViewsRecorder _pageViewsRecorder;

        private IFilterAndSortContext _filterAndSortContext;
        private MvxSubscriptionToken _tokenActivityNoAccesToEntity;
        private IMvxMessenger _messenger;

        private bool _isLoading;
        private bool _isLoadingData;
        private bool _isZeroStateHidden;
        private bool _isNoAccessToEntityVisible;
        private bool _isAllDataFilled;
        private bool _isLoadingMore;
        private bool _isConnectedToInternet;
        private bool _isFirstLoading;
        private bool _shouldShowNoConnection;

        public event Action OnDataLoaded;

        public ExtendedObservableCollection<DailyActivity> DailyActivities { get; private set; }

        /// <summary>
        /// Holds only the most recently fetched page; each successful LoadData replaces it rather
        /// than appending.
        /// </summary>
        private List<NewsDetails> _news { get; set; }

        /// <summary>
        /// Set from the service's HasNext after each fetch. It starts true so the first page is
        /// always requested, and once false LoadData refuses non-zero offsets.
        /// </summary>
        public bool HasMoreItemsToLoad { get; private set; }

        public event Action OnSystemWakesUp;

        public bool IsLoading
        {
            get { return _isLoading; }
            set => SetProperty(ref _isLoading, value);
        }

        public bool IsLoadingData
        {
            get { return _isLoadingData; }
            set => SetProperty(ref _isLoadingData, value);
        }

        public bool IsZeroStateHidden
        {
            get { return _isZeroStateHidden; }
            set => SetProperty(ref _isZeroStateHidden, value);
        }

        public bool IsNoAccessToEntityVisible
        {
            get { return _isNoAccessToEntityVisible; }
            set => SetProperty(ref _isNoAccessToEntityVisible, value);
        }

        public bool IsAllDataFilled
        {
            get { return _isAllDataFilled; }
            set => SetProperty(ref _isAllDataFilled, value);
        }

        public bool IsLoadingMore
        {
            get { return _isLoadingMore; }
            set => SetProperty(ref _isLoadingMore, value);
        }

        public bool IsConnectedToInternet
        {
            get { return _isConnectedToInternet; }
            set => SetProperty(ref _isConnectedToInternet, value);
        }

        public bool IsFirstLoading
        {
            get { return _isFirstLoading; }
            set => SetProperty(ref _isFirstLoading, value);
        }

        public bool ShouldShowNoConnection
        {
            get => _shouldShowNoConnection;
            set => SetProperty(ref _shouldShowNoConnection, value);
        }

        public NewsViewModel(IMvxNavigationService navigationService,
                             IConnectivityService connectivity,
                             IRefreshDataService refreshDataService,
                             ISecureStorageService secureStorage,
                             IUserContext userContext,
                             INewsService newsService,
                             IFilterAndSortContext filterAndSortContext,
                             IDialogService dialogService,
                             INamingService namingService,
                             IPageViewsRecorder pageViewsRecorder)
            : base(navigationService)
        {
            _navigationService   = navigationService;
            _connectivity        = connectivity;
            _refreshDataService  = refreshDataService;
            _userContext         = userContext;
            _newsService         = newsService;
            _filterAndSortContext = filterAndSortContext;
            _dialogService       = dialogService;
            _namingService       = namingService;
            _pageViewsRecorder   = pageViewsRecorder;

            // Read once at construction; later changes in secure storage are not reflected here.
            IsFirstLoading = secureStorage.IsFirstLoading;

            HasMoreItemsToLoad = true;
            // Stays true until a load fails in a way that is not treated as a lost connection.
            IsAllDataFilled = true;

            DailyActivities = new ExtendedObservableCollection<DailyActivity>();
            _news = new List<NewsDetails>();
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            IsLoading = true;

            // The first page is requested before the connectivity handler is attached, so
            // connection changes during this load do not update IsConnectedToInternet.
            await LoadData(0, false, DEFAULT_PAGE_SIZE);

            IsLoading = false;

            _connectivity.ConnectionTypeChangedEventHandler += ConnectionTypeChanged;
        }

        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            // The messenger is resolved on every appearance, and the token is kept so
            // ViewDisappeared can remove this same subscription.
            _messenger = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _tokenActivityNoAccesToEntity = _messenger.Subscribe<ActivityNoAccessToEntityMessage>(HandleNoAccessMessage);

            _filterAndSortContext.SetChallengeSearchKeyDefaultValue();

            await _pageViewsRecorder.RecordPageView(
                pageType: PageType.Activity);

            _refreshDataService.OnSystemWakeUp += SystemWakesUpHandler;

            IsConnectedToInternet = _connectivity.IsConnectedToInternet;
            // The banner shows only when offline and nothing has been loaded, so news already
            // loaded stays visible offline.
            ShouldShowNoConnection = !IsConnectedToInternet && DailyActivities.Count == 0;
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();

            // Needs ViewAppeared to have run first, since _messenger and the token are only
            // assigned there.
            _refreshDataService.OnSystemWakeUp -= SystemWakesUpHandler;
            _messenger.Unsubscribe<ActivityNoAccessToEntityMessage>(_tokenActivityNoAccesToEntity);
        }

        public void InitialRefresh()
        {
            // The bound collection and flags are updated on the main thread. HasMoreItemsToLoad is
            // reset so paging works again after an exhausted feed, and the no-connection banner is
            // hidden before the attempt.
            InvokeOnMainThread(async () =>
            {
                IsLoading = true;
                HasMoreItemsToLoad = true;
                ShouldShowNoConnection = false;

                await LoadData(0, false, DEFAULT_PAGE_SIZE);

                IsLoading = false;
            });
        }

        private void HandleNoAccessMessage(ActivityNoAccessToEntityMessage message)
        {
            // Sender carries the visibility flag; a message whose Sender is not a bool is ignored.
            if (message.Sender is bool show)
            {
                IsNoAccessToEntityVisible = show;
            }
        }

        private async Task LoadData(int start = 0, bool refresh = false, int count = DEFAULT_PAGE_SIZE)
        {
            // The empty view is hidden while loading and only recomputed after a successful fetch,
            // so a skipped or failed load leaves it hidden.
            IsZeroStateHidden = true;
            IsLoadingData = true;

            // A refresh always restarts from the first item, whatever start was passed.
            start = refresh ? 0 : start;

            // Skips the request when paging past a feed already known to be exhausted, or when the
            // app service is unreachable. A start of 0 is never blocked by HasMoreItemsToLoad.
            if ((!HasMoreItemsToLoad &&
                  start != 0 &&
                  !refresh) ||
                !await _connectivity.IsAppServiceReachable())
            {
                IsLoadingData = false;
                return;
            }

            try
            {
                // A first-page load replaces the whole list. Clearing happens before the request,
                // so a failed first page leaves the list empty, which ConnectionTypeChanged then
                // treats as nothing loaded.
                if (start == 0)
                {
                    DailyActivities.Clear();
                }

                var newsResult = await _newsService.GetNews(start, count, refresh);

                HasMoreItemsToLoad = newsResult.HasNext;

                _news = newsResult.Items.ToList();

                // An empty page adds no groups; after a cleared first page this leaves the list
                // empty and shows the zero state.
                if (_news.Any())
                {
                    DailyActivities.SupressNotification = true;
                    // SupressNotification is switched on only while groups are built, and switched
                    // off again before the count below is read.
                    await GroupMessagesPerDay(_news, DailyActivities);
                    DailyActivities.SupressNotification = false;
                }

                IsZeroStateHidden = DailyActivities.Count != 0;
                IsLoadingData = false;
                IsAllDataFilled = true;

                // Raised only on success, after the flags are updated.
                OnDataLoaded?.Invoke();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);

                // A failed first page while offline, or with the service unreachable, shows the
                // no-connection state. Any other failure, including a failed later page, marks the
                // data incomplete through IsAllDataFilled instead.
                if (start == 0 &&
                   (!_connectivity.IsConnectedToInternet ||
                    !await _connectivity.IsAppServiceReachable()))
                {
                    ShouldShowNoConnection = true;
                }
                else
                {
                    IsAllDataFilled = false;
                }

                IsLoadingData = false;
            }
        }

        /// <summary>
        /// Appends a page of news to preparedMessages as per-day groups, creating and initializing
        /// one ActivityItemCellViewModel per item in page order. Only the last existing group is
        /// compared, so a day split across two pages is merged into the group left by the previous
        /// page. For example, a page ending with 3 items from one day, followed by a page starting
        /// with 2 from that day, yields one group of 5.
        /// </summary>
        private async Task GroupMessagesPerDay(List<NewsDetails> allActivities, ExtendedObservableCollection<DailyActivity> preparedMessages)
        {
            DailyActivity generalGroup = null;

            // GroupBy keeps days in the order their date first appears in the page, and keeps each
            // day's items in page order.
            var newsPerDays = allActivities.GroupBy(dm => dm.CreatedDate.Date).ToList();

            generalGroup = preparedMessages.FirstOrDefault();

            foreach (var newsPerDay in newsPerDays)
            {
                var news = newsPerDay.ToList();
                var vmActivity = new ExtendedObservableCollection<ActivityItemCellViewModel>();

                if (news.Any())
                {
                    foreach (var item in news)
                    {
                        var newsItemCellViewModel = new ActivityItemCellViewModel(item, _userContext.UID, _navigationService, _dialogService, _namingService);
                        // Each cell view model is awaited before the next is created, so items
                        // initialize one after another.
                        await newsItemCellViewModel.Initialize();
                        vmActivity.Add(newsItemCellViewModel);
                    }
                }

                var lastGroup = preparedMessages.LastOrDefault();
                // The last group's date is taken from its first news item, so a group with no news
                // never receives merged items.
                if (lastGroup != null && lastGroup.News.Any() && lastGroup.News.First().CreatedDate.Date == newsPerDay.Key)
                {
                    // Both News and the cell view models grow, so the count in
                    // PreparedActivitiesCount stays equal to the number of items shown.
                    lastGroup.News = lastGroup.News.Concat(news).ToList();
                    foreach (var vm in vmActivity)
                    {
                        lastGroup.ActivitiesViewModel.Add(vm);
                    }
                    continue;
                }

                generalGroup = new DailyActivity { News = news, ActivitiesViewModel = vmActivity };

                if (!preparedMessages.Contains(generalGroup))
                {
                    preparedMessages.Add(generalGroup);
                }
            }
        }

        /// <summary>
        /// Returns the total news count across all groups, which LoadMore uses as the next page's
        /// offset; groups of 50 and 30 give 80. An empty collection gives 0, which turns the next
        /// load into a first-page load that clears the list.
        /// </summary>
        private int PreparedActivitiesCount(ExtendedObservableCollection<DailyActivity> preperedActivities)
        {
            int preparedNewsCount = 0;

            if (preperedActivities.Any())
            {
                foreach (var item in preperedActivities)
                {
                    preparedNewsCount += item.News.Count;
                }
            }

            return preparedNewsCount;
        }

        public ICommand HideNoAccessMessageCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    IsNoAccessToEntityVisible = false;
                });
            }
        }

        public ICommand LoadMoreCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // Prevents load-more from overlapping another load, or from running after the
                    // last page or while offline; IsLoadingMore also blocks a second tap while a
                    // page is loading.
                    if (!IsLoading && !IsLoadingMore && HasMoreItemsToLoad && IsConnectedToInternet)
                    {
                        IsLoadingMore = true;

                        await LoadMore(null);

                        IsLoadingMore = false;
                    }
                });
            }
        }

        public ICommand RefreshNewsCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // A refresh is skipped while any other load runs or while offline; IsLoading
                    // is cleared afterwards either way.
                    if (!IsLoadingMore && !IsLoading && IsConnectedToInternet)
                    {
                        IsLoading = true;

                        await RefreshNewsAsync(null);
                    }

                    IsLoading = false;
                });
            }
        }

        /// <summary>
        /// Checks reachability before loading with refresh on. Callback runs whether or not data
        /// was loaded.
        /// </summary>
        public async Task RefreshNewsAsync(Action Callback)
        {
            if (await _connectivity.IsAppServiceReachable())
            {
                await LoadData(0, true, DEFAULT_PAGE_SIZE);
            }

            Callback?.Invoke();
        }

        private void SystemWakesUpHandler()
        {
            // Wake-up refreshes run only on Wi-Fi, and only when the refresh service reports the
            // data under DATA_ID as stale. ShouldUpdateNews is cleared before the reload starts.
            if (_connectivity.IsConnectedAndWiFi &&
                _refreshDataService.ShouldRefreshDataFromServer(DATA_ID))
            {
                _refreshDataService.ShouldUpdateNews = false;
                InitialRefresh();
            }
        }

        public async Task LoadMore(Action Callback)
        {
            // Callback runs once the load finishes, including when LoadData skipped the request.
            await LoadData(PreparedActivitiesCount(DailyActivities), false, DEFAULT_PAGE_SIZE);
            Callback?.Invoke();
        }

        private void ConnectionTypeChanged(object sender, ConnectionTypeChangedEventArgs e)
        {
            // Treated as connected when the service says so, or when any reported connection type
            // is Wi-Fi or cellular.
            IsConnectedToInternet = _connectivity.IsConnectedToInternet ||
                                    e.ConnectionType.Any(x => x == ConnectivityType.WiFi ||
                                        x == ConnectivityType.Cellular);

            // Only turns the banner on, and only with an empty list; it is turned off by
            // InitialRefresh or recomputed in ViewAppeared.
            if (!DailyActivities.Any() && !IsConnectedToInternet)
            {
                ShouldShowNoConnection = true;
            }
        }
    }
}
