/*
 * Drives the paged list of deliver projects. It loads pages of DEFAULT_PAGE_SIZE from
 * IDeliverProjectService into DeliverProjects, tracks loading, zero-state and connectivity flags
 * for the view, and reloads when the initial sync completes. LoadData is the only path that fills
 * the list: Initialize and InitialRefresh start at offset 0, and LoadMore continues from the
 * current count. Pull-to-refresh syncs the offline cache through IDataSyncService only when the
 * app service is reachable. Connectivity and wake-up handlers are attached while the view is
 * visible and removed when it disappears.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Deliver;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Deliver
{
    public class DeliverViewModel : MvxViewModel
    {
        #region Fields
        private const int DEFAULT_PAGE_SIZE = 10;
        /// <summary>
        /// The key under which IRefreshDataService records and checks refresh times for this list.
        /// </summary>
        private const string DATA_ID = "#deliverProjects#";
        /// <summary>
        /// Recomputed by every completed LoadData. Once false, it blocks LoadMoreCommand and makes
        /// LoadData skip non-zero offsets.
        /// </summary>
        public bool HasMoreItemsToLoad { get; private set; }
        private readonly IMvxNavigationService _navigationService;
        private readonly IDeliverProjectService _deliverService;
        private readonly IConnectivityService _connectivity;
        private readonly IRefreshDataService _refreshDataService;
        private readonly InitialSyncState _initialSyncState;
        private IFilterAndSortContext _filterAndSortContext;

        private readonly IDataSyncService _dataSyncService;
        private bool _needsToRefresh = false;
        private bool _isLoading;
        private bool _isLoadingData;
        private bool _isAllDataFilled;
        private bool _isZeroStateHidden;
        private bool _isLoadingMore;
        private bool _isConnectedToInternet;
        private bool _isInitialSyncFailed;
        private bool _isFirstLoading;
        /// <summary>
        /// Stops ViewProjectDetailsCommand from starting a second navigation while one is still
        /// awaited.
        /// </summary>
        private bool isNavigationBusy { get; set; }

        /// <summary>
        /// Raised from SystemWakesUpHandler, so a listener can carry out the refresh.
        /// </summary>
        public event Action OnSystemWakesUp;

        #endregion

        #region Properties
        public ExtendedObservableCollection<DeliverProjectItemCellViewModel> DeliverProjects { get; private set; }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public bool IsLoadingData
        {
            get => _isLoadingData;
            set => SetProperty(ref _isLoadingData, value);
        }

        public bool IsAllDataFilled
        {
            get => _isAllDataFilled;
            set => SetProperty(ref _isAllDataFilled, value);
        }

        public bool IsZeroStateHidden
        {
            get => _isZeroStateHidden;
            set => SetProperty(ref _isZeroStateHidden, value);
        }

        public bool IsLoadingMore
        {
            get => _isLoadingMore;
            set => SetProperty(ref _isLoadingMore, value);
        }

        public bool IsConnectedToInternet
        {
            get => _isConnectedToInternet;
            set => SetProperty(ref _isConnectedToInternet, value);
        }

        public bool IsInitialSyncFailed
        {
            get => _isInitialSyncFailed;
            set => SetProperty(ref _isInitialSyncFailed, value);
        }


        public bool IsFirstLoading
        {
            get => _isFirstLoading;
            set => SetProperty(ref _isFirstLoading, value);
        }

        #endregion
        #region Construcotr /Navigation
        public DeliverViewModel(IMvxNavigationService navigationService,
            IConnectivityService connectivity,
            IDeliverProjectService deliverService,
            IRefreshDataService refreshDataService,
            InitialSyncState initialSyncState,
            ISecureStorageService secureStorage, IDataSyncService dataSyncService, IFilterAndSortContext filterAndSortContext)
        {
            _navigationService = navigationService;
            _connectivity = connectivity;
            _deliverService = deliverService;
            _refreshDataService = refreshDataService;
            _initialSyncState = initialSyncState;
            _dataSyncService = dataSyncService;
            _filterAndSortContext = filterAndSortContext;
            _initialSyncState = initialSyncState;
            // A completed initial sync reloads the list without asking for a server pull; a failed
            // one goes to ShowSyncFailed.
            _initialSyncState.OnSyncCompleted += () => InitialRefresh(false);
            _initialSyncState.OnSyncFailed += ShowSyncFailed;
            IsFirstLoading = secureStorage.IsFirstLoading;

            // Starts true so that the first LoadMore is allowed.
            HasMoreItemsToLoad = true;
            IsAllDataFilled = true;
            DeliverProjects = new ExtendedObservableCollection<DeliverProjectItemCellViewModel>();
            IsConnectedToInternet = connectivity.IsConnectedToInternet;
            connectivity.ConnectionChangedEventHandler += ConnectionChanged;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            IsLoading = true;

            await LoadData(0, DEFAULT_PAGE_SIZE);

            IsLoading = false;
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // When a refresh was flagged, the next appearance reloads the list with a server pull
            // and then clears the flag.
            if (_needsToRefresh)
            {
                InitialRefresh(true);

                _needsToRefresh = false;
            }
            IsConnectedToInternet = _connectivity.IsConnectedToInternet;
            // Removing the handler before adding it keeps a single subscription, because the
            // constructor has already subscribed and ViewAppeared can run many times.
            _connectivity.ConnectionChangedEventHandler -= ConnectionChanged;
            _connectivity.ConnectionChangedEventHandler += ConnectionChanged;
            // This handler has no removal before it is added, so it relies on ViewDisappeared
            // running between appearances.
            _refreshDataService.OnSystemWakeUp += SystemWakesUpHandler;
            _filterAndSortContext.SetChallengeSearchKeyDefaultValue();
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            _connectivity.ConnectionChangedEventHandler -= ConnectionChanged;
            _refreshDataService.OnSystemWakeUp -= SystemWakesUpHandler;
        }

        public void InitialRefresh(bool pullFromServer)
        {
            // The async lambda is dispatched to the main thread and not awaited, so callers,
            // including the sync-completed event, return before the load ends.
            InvokeOnMainThread(async () =>
            {
                IsInitialSyncFailed = false;

                IsLoading = true;

                HasMoreItemsToLoad = true;
                await LoadData(0, DEFAULT_PAGE_SIZE, pullFromServer);

                _initialSyncState.RefreshNeeded = false;
                IsLoading = false;
            });
        }

      
        #endregion

        #region Private Methods
        private async Task LoadData(int start = 0, int count = 10, bool pullFromServer = false)
        {
            IsZeroStateHidden = true;
            IsLoadingData = true;

            // A requested server pull is dropped when the app service is unreachable, and
            // GetDeliver is then called without a pull.
            pullFromServer = pullFromServer && await _connectivity.IsAppServiceReachable();

            // Only a non-zero offset is ever skipped, so a fresh load from 0 or a server pull
            // always reaches the service. IsZeroStateHidden stays true on this early return.
            if (!HasMoreItemsToLoad && !pullFromServer && start != 0)
            {
                IsLoadingData = false;
                return;
            }

            try
            {
                var challenges = await _deliverService.GetDeliver(start, count, pullFromServer);

                // Offset 0 replaces the list instead of appending to it.
                if (start == 0)
                {
                    DeliverProjects.Clear();
                }

                // The count is read before the new rows are added. A first load clears the list,
                // so 0 >= 0, and 10 rows give true. LoadMore then calls with start 10 against a
                // count of 10: 3 rows give true, while 0 rows give false and stop later LoadMore
                // calls. A server pull always leaves it true.
                HasMoreItemsToLoad = (start >= DeliverProjects.Count && challenges.Count > 0) || pullFromServer;

                // Notifications are suppressed while rows are added one by one and turned back on
                // afterwards. The catch block turns them back on too, so an exception in the loop
                // does not leave them off.
                DeliverProjects.SupressNotification = true;

                foreach (var challenge in challenges)
                {
                    var challengeViewModel = new DeliverProjectItemCellViewModel(challenge);
                    DeliverProjects.Add(challengeViewModel);
                }

                DeliverProjects.SupressNotification = false;
                // The zero state is shown only when the list ends up empty.
                IsZeroStateHidden = DeliverProjects.Count != 0;
                IsLoadingData = false;
                IsAllDataFilled = true;
            }
            catch (Exception e)
            {
                // On failure the rows already present are kept, and IsAllDataFilled goes false for
                // the view.
                Logger.LogError(e);
                DeliverProjects.SupressNotification = false;
                IsLoadingData = false;
                IsAllDataFilled = false;
            }
        }
        #endregion

        #region Commands
        public ICommand ViewProjectDetailsCommand => new MvxCommand<DeliverProjectItemCellViewModel>(async project =>
        {
            if (!isNavigationBusy)
            {
                isNavigationBusy = true;
                await _navigationService.Navigate<DeliverProjectDetailsViewModel, DeliverProjectItemCellViewModel>(project);
                isNavigationBusy = false;
            }
        });
        public ICommand LoadMoreCommand => new MvxCommand(async () =>
        {
            // Skips while a full load or another load-more is running, or once LoadData has found
            // no more rows.
            if (!IsLoading && !IsLoadingMore && HasMoreItemsToLoad)
            {
                IsLoadingMore = true;
                await LoadMore(null);
                IsLoadingMore = false;
            }
        });

        public ICommand RefreshDeliverCommand => new MvxCommand(async () =>
        {
            IsInitialSyncFailed = false;
            IsLoading = true;
            // RefreshDeliversAsync does not rebuild DeliverProjects; the list itself changes only
            // through LoadData.
            await RefreshDeliversAsync(null);
            IsLoading = false;
        });

        public async Task RefreshDeliversAsync(Action Callback)
        {
            // When the service is unreachable, nothing is synced and the refresh time stays as it
            // was, but Callback still runs.
            if (await _connectivity.IsAppServiceReachable())
            {
                await _dataSyncService.SyncOfflineCacheAsync();
                _refreshDataService.UpdateRefreshTime(DATA_ID);
            }
            Callback?.Invoke();
        }

        private void SystemWakesUpHandler()
        {
            // Refreshes only on Wi-Fi and only when IRefreshDataService judges the data under
            // DATA_ID due. IsLoading covers only the synchronous call to the event's handlers.
            if (_connectivity.IsConnectedAndWiFi &&
                _refreshDataService.ShouldRefreshDataFromServer(DATA_ID))
            {
                IsLoading = true;

                OnSystemWakesUp?.Invoke();

                IsLoading = false;
            }
        }


        private void ShowSyncFailed()
        {
            IsLoading = false;

            // The failure state is shown only on a first-time load, as read from secure storage in
            // the constructor; otherwise it is cleared.
            IsInitialSyncFailed = IsFirstLoading;
        }

        private void ConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            IsConnectedToInternet = e.IsConnectedToInternet;
        }

        public async Task LoadMore(Action Callback)
        {
            // The offset is the current row count, so with 20 rows loaded this asks for rows 20 to
            // 29.
            await LoadData(DeliverProjects.Count, DEFAULT_PAGE_SIZE);

            Callback?.Invoke();
        }
        #endregion
    }
}
