/*
 * Drives the draft-ideas list screen: it loads draft ideas page by page from the draft idea
 * service, wraps each one in a DraftIdeaCellViewModel, and keeps them in the bindable DraftIdeas
 * collection. A second path runs a search whenever SearchKey changes while search mode is on, and
 * a static semaphore serializes those searches. Sync events from InitialSyncState and
 * UpdateDraftsTabForNewIdea messenger messages trigger reloads or in-place edits of the same
 * collection. Commands open the add-idea, camera and voice-recorder screens, passing DraftIdeas
 * along so those screens can work on the list.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.DraftIdeas
{
    public class DraftIdeasViewModel : BaseViewModel<ChallengeListItemModel>
    {
        private const string DataId = "#challengeItem#";
        private readonly IMvxNavigationService _navigationService;
        private readonly IDraftIdeaService _draftIdeaService;
        private readonly IChallengeIdeaCoverService _challengeIdeaCoverService;
        private readonly IChallengeIdeaService _challengeIdeaService;
        private readonly InitialSyncState _initialSyncState;
        private readonly IConnectivityService _connectivity;
        private readonly IImageFileService _coverImageFileService;
        private readonly IDialogService _dialogService;
        private readonly IDevice _device;
        private const int DefaultPageSize = 10;
        /// <summary>
        /// Key and result count of the last completed search; SearchDrafts uses it to skip queries
        /// that cannot find anything new.
        /// </summary>
        private KeyValuePair<string, int> previousSearchOperationResult;
        private readonly IUserContext _userContext;
        private readonly IImageFileService _imageFileService;
        private readonly IPageViewsRecorder _pageViewsRecorder;

        /// <summary>
        /// Resolved from the IoC container in the constructor rather than injected.
        /// </summary>
        IMvxMessenger _messenger { get; set; }
        /// <summary>
        /// Holding the token keeps the messenger subscription alive, because MvvmCross messenger
        /// subscriptions are weakly referenced by default and end once the token is collected.
        /// </summary>
        MvxSubscriptionToken _tokenUpdateDraftList;

        private string _searchKey;
        public bool HasMoreItemsToLoad { get; private set; }
        public ExtendedObservableCollection<DraftIdeaCellViewModel> DraftIdeas { get; set; }
        public event Action OnHideKeyboard;
        public event Action RefreshDraftIdeaUI;
        private bool _isZeroStateHidden;
        private bool _isSearchEnable;
        private bool _isInitialSyncFailed;
        private bool _isLoading;
        private bool _isLoadingMore;
        private bool _isFirstLoading;
        private bool _everythingIsOk;
        private bool _isNoSearchResultHidden;
        private bool _isLoadingData;
        public string CloseIcon => "close_icon.svg";
        /// <summary>
        /// When false, the next SearchKey assignment updates the value without running the search
        /// command; the setter resets it to true after every assignment.
        /// </summary>
        private bool _needExecuteSearchCommand = true;
        public string SearchKey
        {
            get => _searchKey;
            set
            {
                SetProperty(ref _searchKey, value);
                // Each get of SearchChallengeCommand builds a new MvxCommand, so this runs a fresh
                // command instance with the new key.
                if (_needExecuteSearchCommand)
                    SearchChallengeCommand.Execute(_searchKey);
                _needExecuteSearchCommand = true;
            }
        }

        public bool IsZeroStateHidden { get => _isZeroStateHidden; set => SetProperty(ref _isZeroStateHidden, value); }
        public bool IsSearchEnable { get => _isSearchEnable; set => SetProperty(ref _isSearchEnable, value); }
        public bool IsInitialSyncFailed { get => _isInitialSyncFailed; set => SetProperty(ref _isInitialSyncFailed, value); }
        public bool IsLoading { get => _isLoading; set => SetProperty(ref _isLoading, value); }
        public bool IsLoadingMore { get => _isLoadingMore; set => SetProperty(ref _isLoadingMore, value); }
        public bool IsFirstLoading { get => _isFirstLoading; set => SetProperty(ref _isFirstLoading, value); }
        public bool EverythingIsOk
        {
            get => _everythingIsOk;
            set
            {
                SetProperty(ref _everythingIsOk, value);
                // ShowTableBackground is computed from DraftIdeas rather than stored, so listeners
                // are told to re-read it whenever the load status flag is written.
                RaisePropertyChanged(() => ShowTableBackground);
            }
        }
        public bool ShowTableBackground
        {
            get => DraftIdeas.Any();
        }
        public bool IsNoSearchResultHidden { get => _isNoSearchResultHidden; set => SetProperty(ref _isNoSearchResultHidden, value); }
        private bool _canSearch = true;
        public bool CanSearch { get => _canSearch; set => SetProperty(ref _canSearch, value); }
        public bool IsLoadingData { get => _isLoadingData; set => SetProperty(ref _isLoadingData, value); }

        private ChallengeListItemModel _challengeToPublishDraftIdea;
        public ChallengeListItemModel ChallengeToPublishDraftIdea { get => _challengeToPublishDraftIdea; set => SetProperty(ref _challengeToPublishDraftIdea, value); }

        private DraftIdeaListItemModel _newIdeaItem;
        public DraftIdeasViewModel(
            IMvxNavigationService navigationService,
            IDraftIdeaService draftIdeaService,
            IChallengeIdeaCoverService challengeIdeaCoverService,
            IChallengeIdeaService challengeIdeaService,
            InitialSyncState initialSyncState,
            IConnectivityService connectivityService,
            ISecureStorageService secureStorage,
            IImageFileService coverImageFileService,
            IDialogService dialogService,
            IDevice device,
            IUserContext userContext,
            IImageFileService imageFileService,
            IPageViewsRecorder pageViewsRecorder
        ) : base(navigationService)
        {
            _navigationService = navigationService;
            _draftIdeaService = draftIdeaService;
            _challengeIdeaService = challengeIdeaService;
            _challengeIdeaCoverService = challengeIdeaCoverService;
            _connectivity = connectivityService;
            _coverImageFileService = coverImageFileService;
            _dialogService = dialogService;
            _device = device;
            _userContext = userContext;
            _initialSyncState = initialSyncState;
            // These handlers stay attached until ViewDestroy runs with viewFinishing true; on
            // other destroys the sync state keeps calling into this instance.
            _initialSyncState.OnSyncCompleted += RefreshIdeas;
            _initialSyncState.OnSyncFailed += ShowSyncFailed;
            _imageFileService = imageFileService;
            _pageViewsRecorder = pageViewsRecorder;

            // Read once here; ShowSyncFailed later uses it to decide whether a sync failure is
            // shown.
            IsFirstLoading = secureStorage.IsFirstLoading;
            DraftIdeas = new ExtendedObservableCollection<DraftIdeaCellViewModel>();
            EverythingIsOk = true;

            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _tokenUpdateDraftList = _messenger.Subscribe<UpdateDraftsTabForNewIdea>(InvalidateDraftsList);
        }

        private void InvalidateDraftsList(UpdateDraftsTabForNewIdea message)
        {
            // A draft with an empty ChallengeId is new, so it is inserted at the top of the list.
            // Any other sender is matched by Id and its cell is removed, so the list drops the
            // idea once it has a ChallengeId.
            var idea = message.Sender as DraftIdeaListItemModel;
            if (idea != null && idea.ChallengeId.Equals(Guid.Empty))
            {
                var viewItem = DraftIdeaCellViewModel.Create(this, idea, idea.ParentChallenge);
                DraftIdeas.Insert(0, viewItem);
            }
            else
            {
                var item = DraftIdeas.FirstOrDefault(i => i.Idea.Id.Equals(idea.Id));
                if (item != null)
                {
                    int index=  DraftIdeas.IndexOf(item);
                    DraftIdeas.RemoveAt(index);
                }
            }
            // Runs after either branch so the view can redraw the list.
            RefreshDraftIdeaUI?.Invoke();
        }

        public override void Prepare(ChallengeListItemModel parameter)
        {
            base.Prepare(parameter);
            // The selected challenge is passed to every cell created later in SearchDrafts and
            // LoadData.
            ChallengeToPublishDraftIdea = parameter;
        }

        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            await _pageViewsRecorder.RecordPageView(null, null, PageType.MyDraftIdeas);
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Handlers are detached only when the view is really finishing, so a destroy with
            // viewFinishing false keeps this view model subscribed.
            if (viewFinishing)
            {
                _initialSyncState.OnSyncCompleted -= RefreshIdeas;
                _initialSyncState.OnSyncFailed -= ShowSyncFailed;
            }
            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// Builds an instance outside MvvmCross navigation by resolving every dependency from the
        /// IoC container. IImageFileService is resolved twice, once for covers and once for
        /// attachments.
        /// </summary>
        public static DraftIdeasViewModel Create()
        {
            var navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            var draftIdeaService = Mvx.IoCProvider.Resolve<IDraftIdeaService>();
            var challengeIdeaService = Mvx.IoCProvider.Resolve<IChallengeIdeaService>();
            var challengeIdeaCoverService = Mvx.IoCProvider.Resolve<IChallengeIdeaCoverService>();
            var connectivity = Mvx.IoCProvider.Resolve<IConnectivityService>();
            var secureStorage = Mvx.IoCProvider.Resolve<ISecureStorageService>();
            var coverImageFileService = Mvx.IoCProvider.Resolve<IImageFileService>();
            var dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            var device = Mvx.IoCProvider.Resolve<IDevice>();
            var userContext = Mvx.IoCProvider.Resolve<IUserContext>();
            var imageFileService = Mvx.IoCProvider.Resolve<IImageFileService>();
            var pageViewsRecorder = Mvx.IoCProvider.Resolve<IPageViewsRecorder>();
            return new DraftIdeasViewModel(
                navigationService,
                draftIdeaService,
                challengeIdeaCoverService,
                challengeIdeaService,
                Mvx.IoCProvider.Resolve<InitialSyncState>(),
                connectivity,
                secureStorage,
                coverImageFileService,
                dialogService,
                device,
                userContext,
                imageFileService,
                pageViewsRecorder
            );
        }

        public override Task Initialize()
        {
            // The first load reads the first page of DefaultPageSize items without pulling from
            // the server, because pullFromServer defaults to false.
            return LoadData();
        }

        public ICommand SearchChallengeCommand => new MvxCommand<string>(async (key) =>
           {
               try
               {
                   // Outside search mode, key changes are ignored, and any exception from the
                   // search is logged instead of reaching the binding.
                   if (IsSearchEnable)
                   {
                       _searchKey = key;
                       await SearchDrafts(key);
                   }
               }
               catch (Exception ex)
               {
                   Logger.LogError(ex);
               }
           });

        /// <summary>
        /// Static, so searches from every instance of this view model run one at a time.
        /// </summary>
        static SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1, 1);

        private async Task SearchDrafts(string key, int start = 0, int count = DefaultPageSize)
        {
            // Skips the query when the previous key returned no items and the new key contains it.
            // For example, "ab" returned 0 items, so "abc" returns at once and leaves DraftIdeas
            // as it is.
            if (!string.IsNullOrEmpty(previousSearchOperationResult.Key)
                && key.Contains(previousSearchOperationResult.Key)
                && previousSearchOperationResult.Value == 0)
                return;

            await _semaphoreSlim.WaitAsync();
            IsLoadingData = true;

            try
            {
                // Blocks the current thread for 500 ms while the semaphore is held, before the
                // query is sent.
                Thread.Sleep(500);

                // The fourth argument, true, asks the service to pull from the server, unlike the
                // default LoadData path.
                var draftIdeas = await _draftIdeaService.GetDraftIdeas(_userContext.UID, count, start, true, key);
                var draftIdeasViewModelList = new List<DraftIdeaCellViewModel>();
                // Recorded before any cells are built, so the next call's short-circuit check sees
                // this key and its count even if a later step throws.
                previousSearchOperationResult = new KeyValuePair<string, int>(key, draftIdeas.Items.Count());

                foreach (var item in draftIdeas.Items)
                {
                    var draftIdeaCellViewModel = new DraftIdeaCellViewModel(this, item, _challengeToPublishDraftIdea, _challengeIdeaCoverService, _coverImageFileService, _connectivity, _dialogService, _challengeIdeaService);
                    draftIdeasViewModelList.Add(draftIdeaCellViewModel);
                }
                if (start == 0)
                {
                    DraftIdeas.Clear();
                }

                // When start is 0, the list was just cleared, so start >= Count holds and the flag
                // depends only on the page being full. For example, 10 results give true and 7
                // give false. The check compares against DefaultPageSize, not count.
                HasMoreItemsToLoad = start >= DraftIdeas.Count && draftIdeas.Items.Count() > 0 && draftIdeas.Items.Count() >= DefaultPageSize;
                DraftIdeas.AddRange(draftIdeasViewModelList);                
                IsZeroStateHidden = DraftIdeas.Count > 0 && !IsSearchEnable;
                IsLoadingData = false;
                EverythingIsOk = true;
                // The no-result message can only show in search mode with an empty list; outside
                // search mode it stays hidden.
                IsNoSearchResultHidden = IsSearchEnable ? DraftIdeas.Count > 0 : true;
            }
            catch (Exception e)
            {
                Logger.LogError(e);
                IsNoSearchResultHidden = true;
                EverythingIsOk = false;
                IsLoadingData = false;
            }
            finally
            {
                // Released in finally so a failed query does not block every later search.
                _semaphoreSlim.Release();
            }
        }

        private async Task LoadData(int start = 0, int count = DefaultPageSize, bool pullFromServer = false)
        {
            // These flags are reset even when search mode makes the method return early.
            IsNoSearchResultHidden = true;
            IsZeroStateHidden = false;
            if (IsSearchEnable)
            {
                return;
            }

            IsLoadingData = true;
            try
            {
                // Passes an empty search key so the whole draft list is paged.
                var response = await _draftIdeaService.GetDraftIdeas(_userContext.UID, count, start, pullFromServer, "");

                if (response != null)
                {
                    // A page counts as full only when it returns exactly count items. With count
                    // 10, 10 items give true and 4 give false, which stops LoadMore paging.
                    HasMoreItemsToLoad = response.Items.Any() && response.Items.Count() == count;
                    var draftIdeasViewModelList = new List<DraftIdeaCellViewModel>();

                    foreach (var item in response.Items)
                    {
                        var draftIdeaCellViewModel = new DraftIdeaCellViewModel(this, item, _challengeToPublishDraftIdea, _challengeIdeaCoverService, _coverImageFileService, _connectivity, _dialogService, _challengeIdeaService);
                        draftIdeasViewModelList.Add(draftIdeaCellViewModel);
                    }

                    // A start of 0 replaces the list; any other start appends a page to it. The
                    // cells are built before Clear so the list is emptied only after the fetch
                    // succeeds.
                    if (start == 0)
                    {
                        DraftIdeas.Clear();
                    }

                    DraftIdeas.AddRange(draftIdeasViewModelList);
                }
                else
                {
                    HasMoreItemsToLoad = false;
                }

                // Search is offered only when at least one draft is loaded.
                CanSearch = DraftIdeas.Count > 0;
                IsLoadingData = false;
                EverythingIsOk = true;
            }
            catch (Exception e)
            {
                Logger.LogError(e);
                EverythingIsOk = false;
                IsLoadingData = false;
            }
        }

        /// <summary>
        /// Suppresses only the search command. SetProperty still raises the property change, and
        /// the flag is reset to true afterwards in both the setter and here.
        /// </summary>
        public void SetSearchKeyWithoutChangePropertyNotification(string searchKey)
        {
            _needExecuteSearchCommand = false;
            SearchKey = searchKey;
            _needExecuteSearchCommand = true;
        }

        public async Task InitialRefresh(Action callback)
        {
            // Refreshes only when the service is reachable. RefreshIdeas posts its work to the
            // main thread and returns without waiting, so the callback can run before the list is
            // reloaded.
            if (await _connectivity.IsAppServiceReachable())
            {
                RefreshIdeas();
            }

            callback?.Invoke();
        }

        public void RefreshIdeas()
        {
            // Runs on the main thread because it changes bound properties and the DraftIdeas
            // collection.
            InvokeOnMainThread(async () =>
            {
                IsInitialSyncFailed = false;
                IsLoading = true;
                HasMoreItemsToLoad = true;

                await LoadData(0);

                // Cleared only after LoadData returns; LoadData catches its own exceptions, so
                // this runs even when the load fails.
                _initialSyncState.RefreshNeeded = false;
                IsLoading = false;
            });
        }

        public async Task LoadMore(Action callback)
        {
            // The current count is used as the offset. For example, with 20 cells loaded,
            // LoadData(20) fetches items 20 to 29 and appends them. This is skipped while a load
            // is running or while searching.
            if (!IsLoadingData && !IsSearchEnable)
            {
                await LoadData(DraftIdeas.Count);
            }

            // The callback runs whether or not a page was loaded.
            callback?.Invoke();
        }

        public ICommand LoadMoreCommand => new MvxCommand(async () =>
        {
            await LoadMore(null);
        });

        private void ShowSyncFailed()
        {
            IsLoading = false;
            // The failure state is shown only when the stored first-loading flag was true at
            // construction; otherwise the loading indicator is just cleared.
            IsInitialSyncFailed = IsFirstLoading;
        }

        /// <summary>
        /// Same reset-and-reload sequence as RefreshIdeas, but lets the caller choose whether the
        /// first page is pulled from the server.
        /// </summary>
        public void InitialRefresh(bool pullFromServer, bool shouldScrollToTop = false)
        {
            InvokeOnMainThread(async () =>
            {
                IsInitialSyncFailed = false;
                IsLoading = true;
                HasMoreItemsToLoad = true;

                await LoadData(0, DefaultPageSize, pullFromServer);

                _initialSyncState.RefreshNeeded = false;
                IsLoading = false;
            });
        }

        public ICommand RefreshChallengesCommand => new MvxCommand(async () =>
        {
            // Pull-to-refresh does nothing in search mode. IsLoading is cleared here after
            // RefreshChallengesAsync returns, but RefreshIdeas sets it again on the main thread
            // while its own load runs.
            if (!IsSearchEnable)
            {
                IsInitialSyncFailed = false;
                IsLoading = true;

                await RefreshChallengesAsync(null);

                IsLoading = false;
            }
        });

        /// <summary>
        /// Same behavior as InitialRefresh(Action): it reloads only when the service is reachable
        /// and always invokes the callback.
        /// </summary>
        public async Task RefreshChallengesAsync(Action Callback)
        {
            if (await _connectivity.IsAppServiceReachable())
            {
                RefreshIdeas();
            }

            Callback?.Invoke();
        }

        public async Task DeleteDraftIdea(DraftIdeaListItemModel item, DraftIdeaCellViewModel viewModel)
        {
            // The service delete is awaited first. If it throws, the cell stays in the list and no
            // message or analytics event is produced.
            await _draftIdeaService.DeleteItemAsync(viewModel.Idea.Id);
            DraftIdeas.Remove(viewModel);
            // The title differs by platform only in leading spaces on non-Android devices.
            var notificationTitle = _device.OS == OS.Android ? "Succesfully deleted" : "  Succesfully deleted";
            _dialogService.SuccesfullMessage(notificationTitle);
            // The zero-state flag follows the remaining count, so deleting the last draft shows
            // the zero state again.
            IsZeroStateHidden = DraftIdeas.Count > 0;
			// The analytics event uses the Id of the item argument, while the deletion above used
			// the cell's Idea.Id.
			_analyticProvider.Log("Draft idea deleted", new Dictionary<string, string> { { "Draft idea Id", item.Id.ToString() } });
		}

        public DraftIdeaListItemModel NewDraftIdea
        {
            get => _newIdeaItem;
            set => SetProperty(ref _newIdeaItem, value);
        }

        public string GetAttachmetPath(string ideaSuggestionId, MediaTypes type)
        {
            return _imageFileService.GetAttachmentFilePath(ideaSuggestionId, type);
        }

        public ICommand ShowCameraCommand => new MvxCommand<DraftIdeaListItemModel>(async (baseChallengeItem) =>
        {
            // Builds the seven-part argument the camera screen expects: an empty Guid, the live
            // DraftIdeas collection, a new Draft-status item and ChallengePhases.Default, with the
            // other slots null.
            var obj = new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ObservableCollection<DraftIdeaCellViewModel>,
                ChallengeDetailsViewModel, GenericChallengeItem, ChallengePhases, List<AttachmentCellViewModel>>(
                    Guid.Empty, null, DraftIdeas, null,
                    new DraftIdeaListItemModel
                    {
                        Status = IdeaStatuses.Draft
                    },
                    ChallengePhases.Default, null);
            await _navigationService.Navigate<CameraViewModel, Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ObservableCollection<DraftIdeaCellViewModel>,
                    ChallengeDetailsViewModel, GenericChallengeItem, ChallengePhases, List<AttachmentCellViewModel>>
                    >(obj);

        });

        public ICommand ShowAddIdeaViewCommand => new MvxCommand<DraftIdeaListItemModel>(async (draftIdea) =>
        {
            // Without an argument, a new Draft-status item is created; DraftIdeas is passed so the
            // add screen can update this list.
            var item = draftIdea ?? new DraftIdeaListItemModel { Status = IdeaStatuses.Draft };
            var tuple = new Tuple<DraftIdeaListItemModel, ExtendedObservableCollection<DraftIdeaCellViewModel>>(item, DraftIdeas);

            await _navigationService.Navigate<AddDraftIdeaViewModel, Tuple<DraftIdeaListItemModel, ExtendedObservableCollection<DraftIdeaCellViewModel>>>(tuple);
        });

        public ICommand ShowVoiceRecorderCommand => new MvxCommand<DraftIdeaListItemModel>(async (baseChallengeItem) =>
        {
            // The voice recorder gets a six-part tuple without the draft list, using the given
            // item or a new Draft item and ChallengePhases.Ideate.
            var obj = new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, GenericChallengeItem, ChallengePhases, List<AttachmentCellViewModel>>(
               Guid.Empty, null, null, baseChallengeItem ?? new DraftIdeaListItemModel { Status = IdeaStatuses.Draft }, ChallengePhases.Ideate, null);
            await _navigationService.Navigate<MicrophoneViewModel, Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, GenericChallengeItem, ChallengePhases, List<AttachmentCellViewModel>>>(obj);
        });

        public string GetCoverPath()
        {
            // Requires NewDraftIdea to be set; the cover path is keyed by its Id.
            return _imageFileService.GetCoverFilePath(NewDraftIdea.Id.ToString());
        }

        public async void SetSaveFileData(FileParams fileData)
        {
            // Attaches the saved media file to the pending new draft before it is opened for
            // editing.
            NewDraftIdea.MediaFileParams = fileData;

            // Unlike ShowAddIdeaViewCommand, this passes a new empty collection, so the add screen
            // does not receive DraftIdeas.
            var tuple = new Tuple<DraftIdeaListItemModel, ExtendedObservableCollection<DraftIdeaCellViewModel>>(
                NewDraftIdea,
                new ExtendedObservableCollection<DraftIdeaCellViewModel>());

            await _navigationService.Navigate<AddDraftIdeaViewModel,
                Tuple<DraftIdeaListItemModel, ExtendedObservableCollection<DraftIdeaCellViewModel>>>(tuple);
        }

        public ICommand CloseViewCommand => new MvxCommand(async () =>
        {
            // Closes this view model through the navigation service.
            await _navigationService.Close(this);
        });
    }
}
