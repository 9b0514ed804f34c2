/*
 * Backs the screen for writing a new idea, editing an existing one or turning a draft into an
 * idea, and for saving it as a draft or publishing it to a chosen challenge. Prepare unpacks the
 * navigation tuple into IdeaDetail, the caller's list of challenge item cells and the phase;
 * Initialize then loads the current user, the cover, the attachments and the user's drafts, so
 * Prepare must run first. Setters for title, description, cover and template answers call
 * UpdatePostEnabled, which decides whether the post button is active. PostCommand creates or
 * updates the idea through the idea services, patches the caller's cell list, closes the screen
 * and uploads the cover and attachments. Attachments picked on the camera or recorder screens
 * travel through the static UnSavedAttachments list, and a static semaphore serializes mention and
 * tag lookups across instances.
 */
using Acr.UserDialogs;
using MvvmCross.Commands;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Attachments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Mentions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.DraftIdeas;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think
{
    /// <summary>
    /// Receives a six-item tuple in Prepare (challenge id, challenge item cells, challenge details
    /// view model, idea details, phase, optional new attachment) and hands a CloseResult back
    /// through the navigation service's Close calls.
    /// </summary>
    public class AddIdeaViewModel : BaseViewModel<Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, IdeaExtendedDetails, ChallengePhases, AttachmentCellViewModel>, int>
    {
        /// <summary>
        /// Shared by every instance with a count of one. LoadUsers and LoadTags each hold it for a
        /// whole lookup, so only one mention or tag query at a time fills SearchUsers or
        /// SearchTags, even when key changes arrive faster than the service answers.
        /// </summary>
        private static readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Static, so it is shared by every instance. It is read only by BtnPostText, where it
        /// makes a non-edit screen show "Save" instead of "Post".
        /// </summary>
        public static bool IsSaveAsDraftStrategy { get; set; }
        public ExtendedObservableCollection<DraftIdeaListItemModel> DraftIdeas { get; set; }

        public Guid ChallengeId { get; set; }
        public ChallengeDetailsViewModel _challengeDetailViewModel { get; set; }
        /// <summary>
        /// Static and assigned outside the members shown here. PublishCommand removes the published
        /// draft from it when it is set.
        /// </summary>
        public static ExtendedObservableCollection<DraftIdeaCellViewModel> DraftIdeasForEdit;

        private readonly IChallengeIdeaService _challengeIdeaService;
        private readonly IChallengeIdeaCoverService _challengeIdeaCoverService;
        private readonly IMvxNavigationService _navigationService;
        private readonly IUserProfileService _userProfileService;
        private readonly IDialogService _dialogService;
        private readonly IImageFileService _imageFileService;
        private readonly IRateProvider _rateProvider;
        private readonly IConnectivityService _connectivity;
        private readonly IDevice _device;
        private readonly IMentionsService _mentionsService;
        private readonly IHashTagsService _hashTagsService;
        private readonly ICommonAttacmentService _ideaSuggectionAttacmentService;
        private readonly IDraftIdeaService _draftIdeaService;
        private readonly IChallengeService _challengeService;

        public ExtendedObservableCollection<UserProfileShortModel> SearchUsers { get; private set; }
        public ExtendedObservableCollection<HashTagModel> SearchTags { get; private set; }
        /// <summary>
        /// Initialize awaits this task before it reads idea data, whenever it is not null.
        /// </summary>
        private Task AddNewAttachmentTask = null;

        /// <summary>
        /// Owned by the caller and shared with it. Prepare replaces a null with an empty
        /// collection. AddIdea inserts a new cell, UpdateIdea replaces a cell in place, and
        /// AddAttachments and ClearAllCommand look cells up by idea id.
        /// </summary>
        public ObservableCollection<ChallengeItemCellViewModel> _challengeItemDetails;
        private UserHoverInfoModel _currentUser;
        public IdeaExtendedDetails IdeaDetail { get; set; }

        /// <summary>
        /// Set from IdeaDetail in Initialize. In edit mode UpdatePostEnabled compares the current
        /// description and title against these values to detect a change.
        /// </summary>
        public string OriginalDescription;
        public string OriginalTitle;
        public string OriginalCoverUrl;

        /// <summary>
        /// Picks which success message PostCommand shows, and is logged as the "Cover added" value.
        /// </summary>
        private bool isUploadedPhoto = false;
        public ChallengePhases CurrentTabPhase { get; set; }
        private ExtendedObservableCollection<AttachmentCellViewModel> _attachmentItemViewModels;

        public event Action<string> OnSetUserInfo;
        public event Action<string> OnInfoSet;
        public event Action<bool, bool> OnGetImageFromGallery;
        public event Action OnRemoveImage;
        public event Action OnPresentCoverDialog;
        public event Action OnInvalidateAttachments;
        public event Action<DraftIdeaListItemModel> OnShowDraftInfo;
        public event Action<DraftIdeaListItemModel> OnClosePopupInfoAndFillData;
        public event Action OnOpenChallengeList;
        public event Action<int> OnInvalidateDraftListHeight;
        public event Action<int> OnInvalidateChallengesListHeight;
        public event Action OnDraftsLoaded;



        public bool IsDescriptionFormattingChanged { get; set; }
        public ExtendedObservableCollection<AttachmentCellViewModel> AttachmentItemViewModels
        {
            get
            {
                return _attachmentItemViewModels;
            }
            set
            {
                SetProperty(ref _attachmentItemViewModels, value);
            }
        }

        public List<Attachment> BaseAttachments { get; set; }
        /// <summary>
        /// A page shorter than this tells SearchChallengesForPublish that no further pages exist.
        /// </summary>
        private const int DefaultPageSize = 10;


        /// <summary>
        /// Starts true. GetMySharedChallenges copies the server's HasNext flag into it and
        /// SearchChallengesForPublish derives it from page sizes. While it is false, LoadChallenges
        /// refuses any page other than the first.
        /// </summary>
        public bool HasMoreItemsToLoad { get; private set; } = true;
        public AttachmentCellViewModel NewAttachment { get; set; }
        public AttachingMode AttachMode { get; set; }
        private readonly IRefreshDataService _refreshDataService;
        private string _dataRefreshKey;
        /// <summary>
        /// Static snapshot of the attachment cells. It is handed to the camera and microphone view
        /// models and read back when the screen returns. SetupCacheAttachments rebuilds it, and
        /// CancelCommand and AddAttachments can drop it to null.
        /// </summary>
        public static List<AttachmentCellViewModel> UnSavedAttachments;
        /// <summary>
        /// The snapshot size recorded just before navigating to the voice recorder. ViewAppearing,
        /// UpdatePostEnabled and AddAttachments treat any difference from the current snapshot size
        /// as an attachment change.
        /// </summary>
        private int countAttachBefore;


        /// <summary>
        /// Labels for the action sheets and the post button.
        /// </summary>
        private const string AS_COVER = "As Cover";
        private const string AS_ATTACHMENT = "As Attachment";
        private const string TAKE_A_PHOTO = "Take a Photo";
        private const string POST_LIKE_DRAFT = "Save as Draft";
        private const string POST_LIKE_LIFE_IDEA = "Publish to Challenge";
        private const string UPDATE = "Save";

        private List<IdeaTemplateAnswerModel> _ideaTemplateMetrix;
        private bool _isIdeaTemplateMetricsEnable;

        public FileParams _coverFileParams;
        public FileParams _fileParams;
        public ChallengeListItemModel _challengeForPublish;
        private bool _canAddFromDraft;
        private bool _isSearchEnable;
        private ExtendedObservableCollection<ThinkItemCellViewModel> _challengesForPublish;
        private DraftIdeaListItemModel _prevSelectedDraftIdea;
        private DraftIdeaListItemModel _selectedDraftIdea;
        private bool _isDraftsTableHidden;
        private string _draftsSearchKey;
        private string _challengeSearchKey;
        private bool _isLoadingData;
        private bool _isNoSearchResultHidden;
        private bool _everythingIsOk;
        private bool _isZeroStateHidden;
        private string _attachFileBase64;
        private string _attachFilePath;
        private long _attachFileSize;
        private bool _isQuestionMetricsChanged;
        private bool _isNumericMetricsChanged;


        /// <summary>
        /// Each template-metric setter stores its value first and then recalculates post
        /// availability, so edits to template answers alone can enable saving in edit mode.
        /// </summary>
        public bool IsQuestionMetricsChanged
        {
            get => _isQuestionMetricsChanged;
            set
            {
                SetProperty(ref _isQuestionMetricsChanged, value);
                UpdatePostEnabled();
            }
        }

        public bool IsNumericMetricsChanged
        {
            get => _isNumericMetricsChanged;
            set
            {
                SetProperty(ref _isNumericMetricsChanged, value);
                UpdatePostEnabled();
            }
        }

        public List<IdeaTemplateAnswerModel> IdeaTemplateMetrix
        {
            get => _ideaTemplateMetrix;
            set
            {
                SetProperty(ref _ideaTemplateMetrix, value);
                UpdatePostEnabled();
            }
        }

        public bool IsIdeaTemplateMetricsEnable
        {
            get => _isIdeaTemplateMetricsEnable;
            set => SetProperty(ref _isIdeaTemplateMetricsEnable, value);
        }

        public FileParams CoverFileParams
        {
            get => _coverFileParams;
            set => SetProperty(ref _coverFileParams, value);
        }

        /// <summary>
        /// A value in the cover role is also copied into CoverFileParams before it is stored. This
        /// keeps the cover that PostCommand uploads in step with whatever was last assigned here.
        /// </summary>
        public FileParams FileParams
        {
            get => _fileParams;
            set
            {
                if (value?.FileRole == FileTypeRoles.Cover)
                {
                    CoverFileParams = value;
                }
                SetProperty(ref _fileParams, value);
            }
        }

        /// <summary>
        /// Enables posting whenever a challenge is chosen and disables it on null, without running
        /// the title checks in UpdatePostEnabled. It also refreshes IsPublishCanExecute.
        /// </summary>
        public ChallengeListItemModel ChallengeForPublish
        {
            get => _challengeForPublish;
            set
            {
                SetProperty(ref _challengeForPublish, value);
                RaisePropertyChanged(() => IsPublishCanExecute);
                IsPostEnabled = _challengeForPublish != null;
            }
        }

        public bool IsDraftIdeaSelectorVisible
        {
            get => _canAddFromDraft;
            set => SetProperty(ref _canAddFromDraft, value);
        }

        public bool IsSearchEnable
        {
            get => _isSearchEnable;
            set => SetProperty(ref _isSearchEnable, value);
        }

        public bool IsPublishCanExecute => ChallengeForPublish != null;

        public ExtendedObservableCollection<ThinkItemCellViewModel> ChallengesForPublish
        {
            get => _challengesForPublish;
            set => SetProperty(ref _challengesForPublish, value);
        }

        /// <summary>
        /// Switching drafts can overwrite what the user typed. The first pick fills the form at
        /// once, and a later, different pick asks for confirmation first. Choosing null after an
        /// earlier pick only forgets both selections and leaves the form untouched.
        /// </summary>
        public DraftIdeaListItemModel SelectedDraftIdea
        {
            get => _selectedDraftIdea;
            set
            {
                SetProperty(ref _selectedDraftIdea, value);
                // Fires on every assignment, including one that repeats the current value or sets
                // null.
                OnClosePopupInfoAndFillData?.Invoke(_selectedDraftIdea);
                UpdatePostEnabled();
                if (_selectedDraftIdea != _prevSelectedDraftIdea)
                {
                    if (_prevSelectedDraftIdea == null)
                    {
                        FillDraftInfoInUI();
                        _prevSelectedDraftIdea = _selectedDraftIdea;
                    }
                    else
                    {
                        // The confirmation runs on a background task, so the setter returns at
                        // once. Until the user answers, the field holds the new draft while
                        // _prevSelectedDraftIdea still holds the old one.
                        Task.Run(async () =>
                        {
                            if (_selectedDraftIdea != null)
                            {
                                var confirm = await _dialogService.ConfirmAsync("If you use a draft idea now, all the info you added before will be lost.", "ARE YOU SURE?", "Use Draft Idea", "Cancel");

                                if (confirm)
                                {
                                    FillDraftInfoInUI();
                                    _prevSelectedDraftIdea = _selectedDraftIdea;
                                }
                                else
                                {
                                    // On cancel the old draft is put back in the field and a
                                    // change is raised, so a bound picker shows the previous
                                    // selection again.
                                    _selectedDraftIdea = _prevSelectedDraftIdea;
                                    RaisePropertyChanged(() => SelectedDraftIdea);
                                }
                            }
                            else
                            {
                                _selectedDraftIdea = null;
                                _prevSelectedDraftIdea = null;
                            }
                        });
                    }
                }
            }
        }

        public bool IsDraftsTableHidden
        {
            get => _isDraftsTableHidden;
            set => SetProperty(ref _isDraftsTableHidden, value);
        }

        /// <summary>
        /// Each change to the key runs a draft search straight away.
        /// </summary>
        public string DraftsSearchKey
        {
            get => _draftsSearchKey;
            set
            {
                SetProperty(ref _draftsSearchKey, value);
                SearchDraftIdeaCommand.Execute(_draftsSearchKey);
            }
        }

        public string ChallengeSearchKey
        {
            get => _challengeSearchKey;
            set
            {
                SetProperty(ref _challengeSearchKey, value);
                SearchChallengeCommand.Execute(_challengeSearchKey);
            }
        }

        public bool IsLoadingData
        {
            get => _isLoadingData;
            set => SetProperty(ref _isLoadingData, value);
        }

        /// <summary>
        /// Backed by _isNoSearchResultHidden. SearchChallengesForPublish sets it true when the
        /// search returns no challenges.
        /// </summary>
        public bool IsChallengesTableHidden
        {
            get => _isNoSearchResultHidden;
            set => SetProperty(ref _isNoSearchResultHidden, value);
        }

        public bool EverythingIsOk
        {
            get => _everythingIsOk;
            set => SetProperty(ref _everythingIsOk, value);
        }

        public bool IsZeroStateHidden
        {
            get => _isZeroStateHidden;
            set => SetProperty(ref _isZeroStateHidden, value);
        }

        /// <summary>
        /// The getter builds a new command on each read. A blank or whitespace key empties the list
        /// first. SearchDraftByKey then reloads every draft for an empty key, but passes a
        /// whitespace-only key such as "  " to the service as a search term.
        /// </summary>
        public ICommand SearchDraftIdeaCommand
            => new MvxCommand<string>(async (key) =>
            {
                try
                {
                    _draftsSearchKey = key;
                    if (string.IsNullOrWhiteSpace(_draftsSearchKey))
                    {
                        DraftIdeas.Clear();
                    }

                    await SearchDraftByKey(key);
                }
                catch (Exception e)
                {
                    Logger.LogError(e, nameof(SearchDraftIdeaCommand));
                }
            });

        /// <summary>
        /// With an empty or null key, all drafts are reloaded and the list height is reported as 60
        /// per row, for example 3 drafts give 180. Otherwise the service is asked for up to 100
        /// matching drafts from offset 0, and the list contents are replaced.
        /// </summary>
        private async Task SearchDraftByKey(string key, int start = 0, int count = 100)
        {
            if (string.IsNullOrEmpty(key))
            {
                DraftIdeas.Clear();
                await LoadDraftsIdeas();
                var invokeAmount = DraftIdeas.Count * 60;
                OnInvalidateDraftListHeight?.Invoke(invokeAmount);
                return;
            }

            try
            {
                var list = await _draftIdeaService.GetDraftIdeas(UserId, count, start, true, key);

                DraftIdeas.Clear();
                DraftIdeas.AddRange(list.Items);
                var i = DraftIdeas.Count * 60;
                OnInvalidateDraftListHeight?.Invoke(i);
                // The zero-state view is hidden only when matches exist and search mode is off.
                IsZeroStateHidden = DraftIdeas.Count > 0 && !IsSearchEnable;
                IsDraftsTableHidden = DraftIdeas.Count == 0;
            }
            catch (Exception e)
            {
                Logger.LogError(e, nameof(SearchDraftByKey));
                EverythingIsOk = false;
                IsLoadingData = false;
            }
        }

        /// <summary>
        /// Built anew on each read. A blank key also clears ChallengeForPublish, which disables
        /// posting until a challenge is chosen again.
        /// </summary>
        public ICommand SearchChallengeCommand
            => new MvxCommand<string>(async (key) =>
                {
                    try
                    {
                        _challengeSearchKey = key;
                        if (string.IsNullOrWhiteSpace(_challengeSearchKey))
                        {
                            ChallengeForPublish = null;
                        }

                        await SearchChallengesForPublish(key);
                    }
                    catch (Exception e)
                    {
                        Logger.LogError(e, nameof(SearchChallengeCommand));
                    }
                }
            );

        /// <summary>
        /// IsLoadingData is raised first so that ChallengeLoadMore and LoadMoreChallengesCommand
        /// ignore scroll requests while this runs. An empty key falls back to the unfiltered list.
        /// LoadChallenges returns at once while IsSearchEnable is true, so in that state the
        /// cleared list stays empty.
        /// </summary>
        private async Task SearchChallengesForPublish(string key, int start = 0, int count = 10)
        {
            List<ThinkItemCellViewModel> tempChallenges = new List<ThinkItemCellViewModel>();
            IsLoadingData = true;
            if (string.IsNullOrEmpty(key))
            {
                ChallengesForPublish.Clear();
                await LoadChallenges();
                var invokeAmount = ChallengesForPublish.Count * 60;
                OnInvalidateChallengesListHeight?.Invoke(invokeAmount);
                IsLoadingData = false;
                return;
            }

            try
            {
                tempChallenges = await GetChallengesByName(key, start, count);

                // Only the first page replaces the list. Later pages are appended to it.
                if (start == 0)
                {
                    ChallengesForPublish.Clear();
                }

                // Evaluated before the new page is appended. For example, with start 10 and 10
                // items already shown, a page of 10 gives true and a page of 7 gives false. With
                // start 0 the list was just cleared, so the first test is 0 >= 0.
                HasMoreItemsToLoad = start >= ChallengesForPublish.Count && tempChallenges.Count > 0 && !(tempChallenges.Count < DefaultPageSize);

                ChallengesForPublish.AddRange(tempChallenges);
                var i = ChallengesForPublish.Count * 60;
                OnInvalidateChallengesListHeight?.Invoke(i);

                IsZeroStateHidden = ChallengesForPublish.Count > 0 && !IsSearchEnable;
                IsLoadingData = false;
                EverythingIsOk = true;
                IsChallengesTableHidden = ChallengesForPublish.Count == 0;
            }
            catch (Exception e)
            {
                Logger.LogError(e, nameof(SearchChallengesForPublish));
                EverythingIsOk = false;
                IsLoadingData = false;
            }
        }

        /// <summary>
        /// Queries challenges where the user is creator, responsible or shared with, newest first,
        /// with no text filter. Results are appended to ChallengesForPublish, with notifications
        /// suppressed while the items are added. The pullFromServer argument is not read.
        /// </summary>
        private async Task GetMySharedChallenges(int start, int count, bool pullFromServer)
        {
            var specification = new ProjectsSearchSpecification
            {
                ProjectsViewType = ProjectsViewType.Tiles,
                RecentPopularFilter = OrderBySearchState.Recent,
                SearchQuery = "",
                Pagination = new PagingModel
                {
                    Skip = start,
                    Take = count
                },
                ProjectType = new List<SearchEntityType>{SearchEntityType.Challenge}.ToArray(),
                ProjectFlowType = new List<ProjectFlowType>().ToArray(),
                ProjectAccessType = ProjectAccessTypes.All,
                RelatedToMe = new List<RelatedToMeFilter> { RelatedToMeFilter.AsCreator, RelatedToMeFilter.AsResponsible, RelatedToMeFilter.AsShared}.ToArray(),
                ProjectStatus = new List<ProjectStatusFilter>().ToArray(),
                ProjectStage = new short[0],
                Categories = new string[0],
                RelatedTo = new RelatedToFilter[0],
                Users = new string[0],
                Teams = new string[0],
                DateRange = new DateRangeModified {Index = 0}
            };

            var venue = await _challengeService.LoadChallengeIdentifiers(specification);

            HasMoreItemsToLoad = venue.HasNext;

            ChallengesForPublish.SupressNotification = true;

            foreach (var item in venue.Items)
            {
                ChallengesForPublish.Add(new ThinkItemCellViewModel(item));
            }
            ChallengesForPublish.SupressNotification = false;
        }

        /// <summary>
        /// Pauses the calling thread for half a second, then runs the same search as
        /// GetMySharedChallenges with the key as the query. It returns the page as new cell view
        /// models without touching ChallengesForPublish or HasMoreItemsToLoad, which the caller
        /// updates.
        /// </summary>
        private async Task<List<ThinkItemCellViewModel>> GetChallengesByName(string searchKey, int start, int count)
        {
            var tempChallenges = new List<ThinkItemCellViewModel>();
            Thread.Sleep(500);
            var specification = new ProjectsSearchSpecification
            {
                ProjectsViewType = ProjectsViewType.Tiles,
                RecentPopularFilter = OrderBySearchState.Recent,
                SearchQuery = searchKey,
                Pagination = new PagingModel
                {
                    Skip = start,
                    Take = count
                },
                ProjectType = new List<SearchEntityType>{SearchEntityType.Challenge}.ToArray(),
                ProjectFlowType = new List<ProjectFlowType>().ToArray(),
                ProjectAccessType = ProjectAccessTypes.All,
                RelatedToMe = new List<RelatedToMeFilter> { RelatedToMeFilter.AsCreator, RelatedToMeFilter.AsResponsible, RelatedToMeFilter.AsShared}.ToArray(),
                ProjectStatus = new List<ProjectStatusFilter>().ToArray(),
                ProjectStage = new short[0],
                Categories = new string[0],
                RelatedTo = new RelatedToFilter[0],
                Users = new string[0],
                Teams = new string[0],
                DateRange = new DateRangeModified {Index = 0}
            };
            var venue = await _challengeService.LoadChallengeIdentifiers(specification);

            foreach (var item in venue.Items)
            {
                tempChallenges.Add(new ThinkItemCellViewModel(item));
            }

            return tempChallenges;
        }

        /// <summary>
        /// Requests the next page, starting at the current list length, from the search or the
        /// unfiltered source depending on IsSearchEnable. The request is skipped while a load is
        /// running, but the callback is invoked in every case so the view can end its loading
        /// indicator.
        /// </summary>
        public async Task ChallengeLoadMore(Action Callback)
        {
            if (!IsLoadingData)
            {
                if (IsSearchEnable)
                {
                    await SearchChallengesForPublish(_challengeSearchKey, ChallengesForPublish.Count);
                }
                else
                {
                    await LoadChallenges(ChallengesForPublish.Count);
                }
            }

            Callback?.Invoke();
        }

        /// <summary>
        /// Does the same as ChallengeLoadMore, without a completion callback.
        /// </summary>
        public ICommand LoadMoreChallengesCommand
            => new MvxCommand(async () =>
            {
                if (!IsLoadingData)
                {
                    if (IsSearchEnable)
                    {
                        await SearchChallengesForPublish(_challengeSearchKey, ChallengesForPublish.Count);
                    }
                    else
                    {
                        await LoadChallenges(ChallengesForPublish.Count);
                    }
                }
            });

        /// <summary>
        /// Loads the next unfiltered page and then asks the view to show the challenge list.
        /// </summary>
        public ICommand LoadChallengesAndShowCommand
            => new MvxCommand(async () =>
            {
                await LoadChallenges(ChallengesForPublish.Count);
                OnOpenChallengeList?.Invoke();
            });

        /// <summary>
        /// Feeds the unfiltered challenge list and yields to the search path while search mode is
        /// on. In that case it returns before any loading flag changes.
        /// </summary>
        public async Task LoadChallenges(int start = 0, int count = 10, bool pullFromServer = false)
        {
            if (IsSearchEnable)
            {
                return;
            }

            IsZeroStateHidden = true;
            IsLoadingData = true;
            // Pulling from the server is honoured only when the caller requested it and the app
            // service answers the reachability check.
            pullFromServer = pullFromServer && await _connectivity.IsAppServiceReachable();

            // Later pages stop once the server has reported no more items. A request for offset 0
            // is always allowed through.
            if (!HasMoreItemsToLoad && !pullFromServer && start != 0)
            {
                IsLoadingData = false;
                return;
            }

            try
            {
                await GetMySharedChallenges(start, count,false);
                IsZeroStateHidden = ChallengesForPublish.Count != 0;
                IsLoadingData = false;
                EverythingIsOk = true;
            }
            catch (Exception e)
            {
                Logger.LogError(e, nameof(LoadChallenges));
                EverythingIsOk = false;
                IsLoadingData = false;
            }
        }

        /// <summary>
        /// Publishes the current form into the chosen challenge, so ChallengeForPublish must be set
        /// before this runs. It calls PostIdea directly rather than AddIdea, so the description is
        /// not passed through CleanInformation and no cell is added to the caller's list. The used
        /// draft is then removed from both draft collections by id.
        /// </summary>
        public ICommand PublishCommand
            => new MvxCommand(async () =>
            {
                ChallengeId = ChallengeForPublish.Id;
                var post = await PostIdea();
                var newIdea = post;

                if (DraftIdeas != null)
                {
                    var idea = DraftIdeas.FirstOrDefault(i => i.Id == SelectedDraftIdea?.Id);
                    var index = DraftIdeas.IndexOf(idea);
                    if (index != -1)
                    {
                        DraftIdeas.RemoveAt(index);
                    }
                }

                if (DraftIdeasForEdit != null)
                {
                    var draftIdea = DraftIdeasForEdit.FirstOrDefault(i => i.Idea.Id == SelectedDraftIdea?.Id);
                    var index = DraftIdeasForEdit.IndexOf(draftIdea);
                    if (index != -1)
                    {
                        DraftIdeasForEdit.RemoveAt(index);
                    }
                }

                _dialogService.SuccesfullMessage(" Idea was succesfully published to challenge. ");
                await _navigationService.Close(this, CloseResult.Idea);
            });

        /// <summary>
        /// Copies the selected draft's title and description into the form and pushes the
        /// description to the editor. Attachments are rebuilt from IdeaDetail, not from the draft.
        /// The cover falls back to the draft's OriginalCoverUrl when CoverUrl is blank.
        /// </summary>
        private void FillDraftInfoInUI()
        {
            IdeaTitle = _selectedDraftIdea.Title;
            Description = _selectedDraftIdea.Description;
            OnInfoSet?.Invoke(Description);
            LoadAttachmets();
            CoverImagePath = string.IsNullOrWhiteSpace(_selectedDraftIdea.CoverUrl) ? _selectedDraftIdea.OriginalCoverUrl : _selectedDraftIdea.CoverUrl;
        }

        /// <summary>
        /// The attachment-changed flag is set before the value is stored, so the UpdatePostEnabled
        /// call that follows already sees it.
        /// </summary>
        public string AttachFileBase64
        {
            get => _attachFileBase64;
            set
            {
                IsAttachmentsChanged = true;
                SetProperty(ref _attachFileBase64, value);
                UpdatePostEnabled();
            }
        }

        /// <summary>
        /// Marks attachments as changed but does not recalculate post availability.
        /// </summary>
        public string AttachFilePath
        {
            get => _attachFilePath;
            set
            {
                IsAttachmentsChanged = true;
                SetProperty(ref _attachFilePath, value);
            }
        }

        public long AttachFileSize
        {
            get => _attachFileSize;
            set => SetProperty(ref _attachFileSize, value);
        }

        /// <summary>
        /// Matches runs of "&lt;br&gt;" or spaces at the start or end of the text. For example
        /// "&lt;br&gt; hi &lt;br&gt;" becomes "hi".
        /// </summary>
        readonly Regex brRegex = new Regex("(^(<br>| ){0,})|((<br>| ){0,}$)");

        /// <summary>
        /// Matches one brace block without nested braces that contains "NS", such as "{a NS b}".
        /// CleanInformation removes these blocks from iOS descriptions.
        /// </summary>
        private readonly Regex attributesRegex = new Regex(@"{[^{}]*(NS){1}[^{}]*}");
        /// <summary>
        /// Matches any angle-bracket tag or any single whitespace character. UpdatePostEnabled
        /// deletes all matches, so "&lt;p&gt;a b&lt;/p&gt;" compares as "ab".
        /// </summary>
        readonly Regex tagRegex = new Regex("<[^<>]{0,}>|\\s");

        /// <summary>
        /// Creates empty collections right away, because Prepare appends to BaseAttachments and
        /// bound views read the lists before Initialize has run.
        /// </summary>
        public AddIdeaViewModel(
            IMvxNavigationService navigationService,
            IDialogService dialogService,
            IUserProfileService userProfileService,
            IChallengeIdeaService challengeIdeaService,
            IChallengeIdeaCoverService challengeIdeaCoverService,
            IImageFileService coverImageFileService,
            IRateProvider rateProvider,
            IConnectivityService connectivity,
            IDevice device,
            IMentionsService mentionsService,
            IHashTagsService hashTagsService,
            IAppService appService,
            IRefreshDataService refreshDataService,
            ICommonAttacmentService ideaSuggectionAttacmentService,
            IDraftIdeaService draftIdeaService,
            IChallengeService challengeDm) : base(navigationService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _userProfileService = userProfileService;
            _challengeIdeaService = challengeIdeaService;
            _challengeIdeaCoverService = challengeIdeaCoverService;
            _imageFileService = coverImageFileService;
            _rateProvider = rateProvider;
            _connectivity = connectivity;
            _device = device;
            _mentionsService = mentionsService;
            _hashTagsService = hashTagsService;
            _refreshDataService = refreshDataService;
            _ideaSuggectionAttacmentService = ideaSuggectionAttacmentService;
            _draftIdeaService = draftIdeaService;
            _challengeService = challengeDm;

            DraftIdeas = new ExtendedObservableCollection<DraftIdeaListItemModel>();
            ChallengesForPublish = new ExtendedObservableCollection<ThinkItemCellViewModel>();
            SearchUsers = new ExtendedObservableCollection<UserProfileShortModel>();
            SearchTags = new ExtendedObservableCollection<HashTagModel>();
            AttachmentItemViewModels = new ExtendedObservableCollection<AttachmentCellViewModel>();
            BaseAttachments = new List<Attachment>();
        }

        public string Title => IsEdit ? "Edit Idea" : "Add New Idea";

        public string BtnPostText
        {
            get
            {
                if (IsEdit)
                {
                    return UPDATE;
                }

                // Outside edit mode, the static draft strategy flag decides between "Save" and
                // "Post".
                return IsSaveAsDraftStrategy ? UPDATE : "Post";
            }
        }

        public string Placeholder => "Idea description";

        /// <summary>
        /// UpdatePostEnabled also reads this text: a title equal to the placeholder does not count
        /// as a real title.
        /// </summary>
        public string TitlePlaceholder => IdeaDetail == null ? "Idea title or select draft idea" : "Idea title";

        public bool IsPhotoChanged
        {
            get => _isPhotoChanged;
            set
            {
                SetProperty(ref _isPhotoChanged, value);
            }
        }

        public bool IsAttachmentsChanged
        {
            get => _isAttachmentsChanged;
            set
            {
                SetProperty(ref _isAttachmentsChanged, value);
            }
        }

        /// <summary>
        /// Recalculates IsOptionsEnabled on every assignment, so the options stay available in edit
        /// mode even while posting is disabled.
        /// </summary>
        public bool IsPostEnabled
        {
            get => _isPostEnabled;
            set
            {
                SetProperty(ref _isPostEnabled, value);
                IsOptionsEnabled = (IsEdit || IsPostEnabled);
            }
        }

        public bool IsOptionsEnabled
        {
            get => _isOptionsEnabled;
            set
            {
                SetProperty(ref _isOptionsEnabled, value);
            }
        }

        private bool _isPhotoChanged;
        private bool _isAttachmentsChanged;

        private bool _isPostEnabled;
        private bool _isOptionsEnabled;

        private string _avatar;
        public string Avatar
        {
            get => _avatar;
            set
            {
                SetProperty(ref _avatar, value);
            }
        }

        private string _fullname;
        public string Fullname
        {
            get => _fullname;
            set
            {
                SetProperty(ref _fullname, value);
            }
        }

        private string _userId;
        public string UserId
        {
            get => _userId;
            set
            {
                SetProperty(ref _userId, value);
            }
        }

        private string _jobTitle;
        public string JobTitle
        {
            get => _jobTitle;
            set
            {
                SetProperty(ref _jobTitle, value);
            }
        }

        private string _description;
        public string Description
        {
            get => _description;
            set
            {
                SetProperty(ref _description, value);
                UpdatePostEnabled();
            }
        }

        private string _title;
        public string IdeaTitle
        {
            get => _title;
            set
            {
                SetProperty(ref _title, value);
                UpdatePostEnabled();
            }
        }

        private string _coverImagePath;
        public string CoverImagePath
        {
            get => _coverImagePath;
            set
            {
                SetProperty(ref _coverImagePath, value);
                UpdatePostEnabled();
            }
        }

        private string _coverImageBase64;
        public string CoverImageBase64
        {
            get => _coverImageBase64;
            set
            {
                SetProperty(ref _coverImageBase64, value);
            }
        }

        /// <summary>
        /// Starts LoadUsers without awaiting it, so each keystroke queues a lookup behind the
        /// shared semaphore.
        /// </summary>
        private string _mentionSearchKey;
        public string MentionSearchKey
        {
            get => _mentionSearchKey;
            set
            {
                SetProperty(ref _mentionSearchKey, value);
                LoadUsers();
            }
        }

        private string _tagSearchKey;
        public string TagSearchKey
        {
            get => _tagSearchKey;
            set
            {
                SetProperty(ref _tagSearchKey, value);
                LoadTags();
            }
        }

        /// <summary>
        /// Decides edit mode from IdeaDetail, which must be set. A draft counts as an edit only
        /// when it has no challenge id; for example, a draft with ChallengeId set is never an edit,
        /// even with a draft selected. Any other idea is an edit when a draft is selected or when
        /// it has a parent challenge or creator details.
        /// </summary>
        public bool IsEdit
        {
            get
            {
                if (IdeaDetail != null && IdeaDetail.Status.Equals(ChallengeIdeaStatus.Draft))
                {
                    return IdeaDetail.ChallengeId == Guid.Empty;
                }

                return SelectedDraftIdea != null
                    || IdeaDetail.ParentChallenge != null
                    || IdeaDetail.CreatorDetails != null;
            }
            // Ignores the assigned value and only raises a change notification so that bindings
            // re-read the getter.
            set
            {
                RaisePropertyChanged(() => IsEdit);
            }
        }

        /// <summary>
        /// The wait happens inside the try block, so the finally block releases the semaphore
        /// whether the lookup succeeds or throws. Up to count users (four by default) matching the
        /// key within the current challenge replace the previous results.
        /// </summary>
        private async Task LoadUsers(int count = 4)
        {
            try
            {
                await _semaphore.WaitAsync();

                var users = await _mentionsService.GetMentions(ChallengeId.ToString(), MentionSearchKey, count);
                SearchUsers.Clear();
                SearchUsers.SupressNotification = true;

                foreach (var user in users)
                {
                    SearchUsers.Add(user);
                }
                SearchUsers.SupressNotification = false;

            }
            catch (Exception exp)
            {
                Logger.LogError(exp, nameof(LoadUsers));
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Works the same way as LoadUsers, for hashtags and without a result limit.
        /// </summary>
        private async Task LoadTags()
        {
            try
            {
                await _semaphore.WaitAsync();

                var users = await _hashTagsService.GetHashTags(TagSearchKey);
                SearchTags.Clear();
                SearchTags.SupressNotification = true;

                foreach (var user in users)
                {
                    SearchTags.Add(user);
                }
                SearchTags.SupressNotification = false;

            }
            catch (Exception exp)
            {
                Logger.LogError(exp, nameof(LoadTags));
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public void ShowDraftInfoSubPopup(DraftIdeaListItemModel idea)
        {
            OnShowDraftInfo?.Invoke(idea);
        }

        /// <summary>
        /// Shown only outside the Learn phase, when not editing, and when the idea has no template,
        /// or when no idea is loaded.
        /// </summary>
        public bool IsPostMenuOptionsVisible => CurrentTabPhase != ChallengePhases.Learn
                && !IsEdit
                && (IdeaDetail == null
                || (IdeaDetail.ChallengeIdeaTemplates == null
                    || !IdeaDetail.ChallengeIdeaTemplates.Any()));

        /// <summary>
        /// Uploads the cover for the Ideate phase. The returned original URL is written to both
        /// cover URL fields of IdeaDetail, and a null result sets both to null.
        /// </summary>
        public async Task<CoverDetails> AddCover(FileParams param, Guid ideaId)
        {
            var item = await _imageFileService.AddCover(param, ideaId, ChallengePhases.Ideate);

            IdeaDetail.CoverUrl = item?.OriginalUrl;
            IdeaDetail.OriginalCoverUrl = item?.OriginalUrl;
            return item;
        }

        /// <summary>
        /// Offers a sheet with a single entry, which runs SaveAsDraftCommand.
        /// </summary>
        public ICommand SelectPostOptionsCommand
            => new MvxCommand(() =>
            {
                Dictionary<string, Action> actions = null;
                    actions = new Dictionary<string, Action>
                    {
                        { POST_LIKE_DRAFT, () => { SaveAsDraftCommand?.Execute(null); } }
                    };
                _dialogService.ActionSheet(actions);
            });

        /// <summary>
        /// Execute does not wait for the async post to finish, so the cover dialog event and the
        /// photo flag are raised while posting may still be running.
        /// </summary>
        public ICommand SelectTypeExecutionCommand
            => new MvxCommand(() =>
            {
                    PostCommand?.Execute(null);
                    OnPresentCoverDialog?.Invoke();
                    IsPhotoChanged = true;
            });

        private bool _isSavePostTapped;

        /// <summary>
        /// _isSavePostTapped blocks double taps and is shared with SaveAsDraftCommand, so neither
        /// can start while the other runs. Posting also requires a loaded user and an enabled post
        /// button.
        /// </summary>
        public ICommand PostCommand
            => new MvxCommand(async () =>
            {
                if (_isSavePostTapped)
                {
                    return;
                }

                if (_currentUser == null || !IsPostEnabled)
                {
                    return;
                }

                _isSavePostTapped = true;

                _dialogService.ShowLoading(string.Empty);
                // A draft-based idea that has no id yet is created as a new idea, with its cover
                // and attachments uploaded before the screen closes. A draft that already has an
                // id is published on the server as it is, and its template answers are then
                // written to the stored idea.
                if (IdeaDetail.IsFromDraftIdea)
                {
                    if (IdeaDetail.Id == default)
                    {
                        if (IdeaDetail != null)
                        {
                            IdeaDetail.Status = IdeaStatuses.New;
                        }

                        await AddIdea();

                        if (CoverFileParams?.FileRole == FileTypeRoles.Cover)
                        {
                            await AddCover(CoverFileParams, IdeaDetail.Id);
                        }

                        SetupCacheAttachments();
                        // Uses the snapshot rebuilt on the line above. After
                        // ConfigureAwait(false), the rest of this branch may continue off the UI
                        // thread.
                        await AddAttachments(IdeaDetail.Id.ToString(), BaseAttachments).ConfigureAwait(false);
                    }
                    else
                    {
                        await _draftIdeaService.PublishItemAsync(new DraftIdeaListItemModel()
                        {
                            ChallengeId = IdeaDetail.ChallengeId,
                            Id = IdeaDetail.Id,
                        });

                        var idea = await _challengeIdeaService.GetItemAsync(IdeaDetail.Id, ChallengePhases.Ideate);

                        idea.TemplateAnswers = IdeaTemplateMetrix;
                        await _challengeIdeaService.UpdateItemAsync(idea);
                    }

                    _dialogService.HideLoading();
                    if (isUploadedPhoto)
                    {
                        _dialogService.SuccessMessageAboutPostWithPhoto("  Succesfully posted");
                    }
                    else
                    {
                        _dialogService.SuccesfullMessage("  Succesfully posted");
                    }

                    _analyticProvider.Log("Challenge item posted", new Dictionary<string, string>
                    {
                        { "Challenge Id", ChallengeId.ToString() }, { "Phase", CurrentTabPhase.ToString() },{ "Cover added", isUploadedPhoto.ToString() }
                    });
                    await _navigationService.Close(this, CloseResult.Idea);
                    _isSavePostTapped = false;
                    return;
                }

                try
                {
                    // Edit mode updates the existing idea. Otherwise a new idea is created, and
                    // AddIdea sets IdeaDetail.Id to the new id, which the cover and attachment
                    // uploads below rely on.
                    if (IsEdit)
                    {
                        await UpdateIdea();
                    }
                    else
                    {
                        if (IdeaDetail != null)
                        {
                            IdeaDetail.Status = IdeaStatuses.New;
                        }

                        await AddIdea();
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                    _dialogService.HideLoading();
                    _isSavePostTapped = false;
                    return;
                }

                _dialogService.HideLoading();
                if (isUploadedPhoto)
                {
                    _dialogService.SuccessMessageAboutPostWithPhoto("  Succesfully posted");
                }
                else
                {
                    _dialogService.SuccesfullMessage("  Succesfully posted");
                }

                _analyticProvider.Log("Challenge item posted", new Dictionary<string, string>
                    {
                        { "Challenge Id", ChallengeId.ToString() },
                        { "Phase", CurrentTabPhase.ToString() },
                        { "Cover added", isUploadedPhoto.ToString() }
                    });

                // The screen closes before the cover and attachments are uploaded, so those
                // uploads keep running after navigation away. The iOS and Android branches below
                // do the same thing.
                await _navigationService.Close(this, CloseResult.Idea);

                if (_device.OS == OS.iOS)
                {
                    if (CoverFileParams?.FileRole == FileTypeRoles.Cover)
                    {
                        await AddCover(CoverFileParams, IdeaDetail.Id);
                    }
                }

                if (_device.OS == OS.Android)
                {
                    if (CoverFileParams?.FileRole == FileTypeRoles.Cover)
                    {
                        await AddCover(CoverFileParams, IdeaDetail.Id);
                    }
                }

                SetupCacheAttachments();
                await AddAttachments(IdeaDetail.Id.ToString(), BaseAttachments).ConfigureAwait(false);

                _rateProvider.RequesForRate();
                _isSavePostTapped = false;
            });

        /// <summary>
        /// Saves the form as a new draft and closes the screen. Attachments are uploaded afterwards
        /// against the new draft's id, and the upload is skipped when the service returns no draft.
        /// </summary>
        public ICommand SaveAsDraftCommand
            => new MvxCommand(async () =>
            {
                if (_isSavePostTapped)
                {
                    return;
                }

                _isSavePostTapped = true;

                if (IdeaDetail != null)
                {
                    IdeaDetail.Status = IdeaStatuses.Draft;
                }

                var newDraftIdea = await AddDraftIdea();
                _dialogService.SuccesfullMessage(" Idea was successfully saved as draft. ");
                await _navigationService.Close(this, CloseResult.Idea);
                SetupCacheAttachments();
                if (newDraftIdea != null)
                {
                    await AddAttachments(newDraftIdea.Id.ToString(), BaseAttachments).ConfigureAwait(false);
                }
                _isSavePostTapped = false;
            });

        /// <summary>
        /// Sends the cleaned form as a draft with an empty image URL, no row version and no tags. A
        /// description equal to the placeholder is stored as null. The new draft is broadcast
        /// through the messenger so that subscribers can show it.
        /// </summary>
        public async Task<DraftIdeaListItemModel> AddDraftIdea()
        {
            CleanInformation();

            var imgUrl = string.Empty;
            byte[] rowVersion = null;
            var tags = new List<IdNamePairModel>();
            var idea = new DraftIdeaModel
            {
                Title = string.IsNullOrEmpty(IdeaTitle) ? null : IdeaTitle.Trim(),
                Description = Description == Placeholder ? null : Description?.Trim(),
                ImgUrl = imgUrl,
                RowVersion = rowVersion,
                Tags = tags
            };

            var newDraftIdeaModel = await _draftIdeaService.AddNewItemAsync(idea);

            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new UpdateDraftsTabForNewIdea(newDraftIdeaModel));
            return newDraftIdeaModel;
        }

        private async Task AddAttachments(string ideaOrSuggestionId, List<Attachment> attacments)
        {
            // A snapshot whose size changed since the recorder was opened is discarded here.
            if (UnSavedAttachments != null && countAttachBefore != UnSavedAttachments.Count)
            {
                    UnSavedAttachments = null;
            }

            // Uploads the attachments for the current phase. The returned items are appended to
            // the matching cell in the caller's list, found by comparing ids as strings, and the
            // cells are then rebuilt from IdeaDetail.
            var newHashTags = await _ideaSuggectionAttacmentService.AddAttachmetsAsync(ideaOrSuggestionId, attacments, CurrentTabPhase);

            if (newHashTags != null && newHashTags.Count > 0)
            {
                var attachmentVm = _challengeItemDetails.Where(x => x.ChallengeItem.Id.ToString() == ideaOrSuggestionId)
                                                    .FirstOrDefault();
                attachmentVm?.ChallengeItem.Attachments.AddRange(newHashTags);
            }

            LoadAttachmets();
        }

        /// <summary>
        /// Drops the static snapshot so its attachments do not carry over into the next idea
        /// screen, then closes with a cancel result.
        /// </summary>
        public ICommand CancelCommand
            => new MvxCommand(async() =>
                {
                    UnSavedAttachments = null;
                    await _navigationService.Close(this, CloseResult.Cancel);
                }
            );

        /// <summary>
        /// The first event argument is true here and false in TakePhotoCommand, and the second is
        /// true only for the cover choice. The cover dialog event and the photo flag are set on
        /// every run, whichever option is picked.
        /// </summary>
        public ICommand AddPhotoCommand
            => new MvxCommand(() =>
            {
                var actions = new Dictionary<string, Action>();
                actions.Add(AS_ATTACHMENT, () => { OnGetImageFromGallery?.Invoke(true, false); });
                actions.Add(AS_COVER, () => { OnGetImageFromGallery?.Invoke(true, true); });

                _dialogService.ActionSheet(actions, "Add Photo");
                OnPresentCoverDialog?.Invoke();
                IsPhotoChanged = true;
            });

        public ICommand TakePhotoCommand
            => new MvxCommand(() =>
            {
                var actions = new Dictionary<string, Action>();
                actions.Add(AS_ATTACHMENT, () => { OnGetImageFromGallery?.Invoke(false, false); });
                actions.Add(AS_COVER, () => { OnGetImageFromGallery?.Invoke(false, true); });

                _dialogService.ActionSheet(actions, TAKE_A_PHOTO);
                OnPresentCoverDialog?.Invoke();
                IsPhotoChanged = true;
            });

        /// <summary>
        /// Empties the form locally and then deletes the idea's cover and every attachment on the
        /// server. Setting SelectedDraftIdea to null goes through its setter logic, and clearing
        /// ChallengeForPublish disables posting.
        /// </summary>
        public ICommand ClearAllCommand
            => new MvxCommand(async () =>
            {
                Description = string.Empty;
                OnInfoSet?.Invoke(Description);
                IdeaTitle = string.Empty;
                CoverImagePath = string.Empty;
                CoverImageBase64 = null;
                AttachmentItemViewModels.Clear();
                BaseAttachments.Clear();
                SelectedDraftIdea = null;
                ChallengeForPublish = null;

                // Delete CoverImage 
                await _imageFileService.DeleteCover(IdeaDetail.Id, ChallengePhases.Ideate);

                var cid = IdeaDetail?.Attachments;

                if (cid != null && cid.Count > 0)
                {
                    // Each attachment Id string must parse as a Guid, or the Guid constructor
                    // throws and the deletion stops.
                    var ids = cid.Select(x => new Guid(x.Id)).ToList();

                    // Delete AttachItems
                    await _imageFileService.DeleteAttachments(ids, ChallengePhases.Ideate);
                    var attachmentVm = _challengeItemDetails.Where(x => x.ChallengeItem.Id == IdeaDetail.Id)
                                                    .FirstOrDefault();
                    attachmentVm?.ChallengeItem.Attachments.Clear();
                }

                // Clear Attachmemts.

                IdeaDetail?.Attachments?.Clear();
            });

        /// <summary>
        /// The change flag is set only when a path existed before. A null path gives false, while
        /// an empty string still counts as a change. The local cover, the idea's cover URL and the
        /// server copy are all removed.
        /// </summary>
        public ICommand RemoveImageCommand
            => new MvxCommand(async () =>
            {
                if (CoverImagePath == null)
                {
                    IsPhotoChanged = false;
                }
                else
                {
                    IsPhotoChanged = true;
                }

                CoverImagePath = string.Empty;
                CoverImageBase64 = string.Empty;
                IdeaDetail.CoverUrl = string.Empty;

                // Delete CoverImage 
                await _imageFileService.DeleteCover(IdeaDetail.Id, ChallengePhases.Ideate);

                OnRemoveImage?.Invoke();
            });

        public bool IsIdea => IdeaDetail != null;

        /// <summary>
        /// Snapshots the current attachment cells, then opens the camera screen with a seven-item
        /// tuple. The draft cell list slot is passed as null, and the snapshot goes along so the
        /// camera screen can return earlier attachments together with new ones.
        /// </summary>
        public ICommand ShowCameraCommand
            => new MvxCommand(async () =>
            {
                SetupCacheAttachments();

                var attachmentData = new Tuple<Guid,
                    ObservableCollection<ChallengeItemCellViewModel>, //challengeItem
                    ObservableCollection<DraftIdeaCellViewModel>, //draftIdea
                    ChallengeDetailsViewModel, //_challengeDetailViewModel
                    GenericChallengeItem, //challengeItem
                    ChallengePhases, //CurrentTabPhase
                    List<AttachmentCellViewModel> //UnsavedAttachments -> need to add attachment from previous view states
                        >(
                            ChallengeId,
                            _challengeItemDetails,
                            null,
                            _challengeDetailViewModel,
                            IdeaDetail,
                            CurrentTabPhase,
                            UnSavedAttachments);

                await _navigationService.Navigate<CameraViewModel, Tuple<
                    Guid,
                    ObservableCollection<ChallengeItemCellViewModel>,
                    ObservableCollection<DraftIdeaCellViewModel>,
                    ChallengeDetailsViewModel,
                    GenericChallengeItem,
                    ChallengePhases, List<AttachmentCellViewModel>
                        >>(attachmentData);
            });

        /// <summary>
        /// Records the snapshot size before opening the recorder. If the recorder adds to the
        /// shared list, the size differs from countAttachBefore when the screen comes back, which
        /// marks the attachments as changed.
        /// </summary>
        public ICommand ShowVoiceRecorderCommand
            => new MvxCommand(async () =>
            {
                SetupCacheAttachments();
                countAttachBefore = UnSavedAttachments.Count();
                var attachmentData = new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, GenericChallengeItem, ChallengePhases, List<AttachmentCellViewModel>>(
                                        ChallengeId,
                                        _challengeItemDetails,
                                        _challengeDetailViewModel,
                                        IdeaDetail,
                                        CurrentTabPhase,
                                        UnSavedAttachments);

                await _navigationService.Navigate<MicrophoneViewModel, Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, GenericChallengeItem, ChallengePhases, List<AttachmentCellViewModel>>>(attachmentData);
            });

        /// <summary>
        /// The old list object, which an earlier navigation may have passed on, is emptied before a
        /// fresh copy of the current cells replaces it.
        /// </summary>
        private void SetupCacheAttachments()
        {
            if (UnSavedAttachments != null && UnSavedAttachments.Any())
            {
                UnSavedAttachments.Clear();
            }
            UnSavedAttachments = AttachmentItemViewModels.ToList();
        }

        /// <summary>
        /// Runs after Prepare, so IdeaDetail is already set. Any exception is logged and leaves the
        /// screen partly filled rather than failing navigation.
        /// </summary>
        public override async Task Initialize()
        {
            try
            {
                var userContext = Mvx.IoCProvider.Resolve<IUserContext>();

                if (AddNewAttachmentTask != null)
                {
                    await AddNewAttachmentTask;
                }

                // The key combines the attachments prefix with the idea id. The result of the
                // refresh check is not used here.
                _dataRefreshKey = string.Format("{0}_{1}", Constants.DataRefreshKeys.AttachmentsPrefixKey, IdeaDetail.Id);
                _refreshDataService.ShouldRefreshDataFromServer(_dataRefreshKey);

                // The originals must be captured before IdeaTitle is assigned, because that setter
                // runs UpdatePostEnabled, which compares against them in edit mode.
                OriginalDescription = IdeaDetail.Description;
                OriginalTitle = IdeaDetail.Title;
                IdeaTitle = IdeaDetail.Title;

                if (!IsEdit)
                {
                    IsDraftIdeaSelectorVisible = true;
                }
                else
                {
                    // An edited idea shows the draft picker only when its status is Draft.
                    IsDraftIdeaSelectorVisible = IdeaDetail == null ||
                                                IdeaDetail.Status.Equals(ChallengeIdeaStatus.Draft);
                }

                _currentUser = await _userProfileService.GetUserInfoAsync(userContext.UID);

                if (_currentUser != null)
                {
                    Avatar = _currentUser.ProfileImageUrl;
                    Fullname = _currentUser.FirstName + " " + _currentUser.LastName;
                    JobTitle = _currentUser.JobTitle;
                }

                if (IdeaDetail.Description != null)
                {
                    Description = IdeaDetail.Description;
                    OnInfoSet?.Invoke(Description);
                }

                CoverImageBase64 = (IdeaDetail?.MediaFileParams?.FileRole == FileTypeRoles.Cover) ? IdeaDetail.MediaFileParams.Data : IdeaDetail?.CoverContent;
                CoverImagePath = (IdeaDetail?.MediaFileParams?.FileRole == FileTypeRoles.Cover) ? IdeaDetail.MediaFileParams.Uri?.ToString() : string.IsNullOrWhiteSpace(IdeaDetail.CoverUrl) ? IdeaDetail.OriginalCoverUrl : IdeaDetail.CoverUrl;

                // When the idea has a parent challenge, the creator's id is used, so
                // CreatorDetails must be present in that case. Otherwise the current user's id is
                // used. LoadDraftsIdeas below queries drafts for this id, so it must be set first.
                UserId = IdeaDetail?.ParentChallenge != null ? IdeaDetail.CreatorDetails.Id.ToString() :
                    _currentUser?.UserId;

                OnSetUserInfo?.Invoke(UserId);

                LoadAttachmets();

                // A non-null NewAttachment means the screen was reached from the camera or
                // recorder. The snapshot's cells that are not yet shown are added, or the single
                // new cell when there is no snapshot. BaseAttachments grows with them so that
                // posting uploads them.
                if (NewAttachment != null)
                {
                    if (UnSavedAttachments != null && UnSavedAttachments.Any())
                    {
                        foreach (var item in UnSavedAttachments)
                        {
                            if (!AttachmentItemViewModels.Contains(item))
                            {
                                AttachmentItemViewModels.Add(item);
                                BaseAttachments.Add(item.Attachment);
                            }
                        }
                    }
                    else
                    {
                        AttachmentItemViewModels.Add(NewAttachment);
                        BaseAttachments.Add(NewAttachment.Attachment);
                    }
                }

                OnInvalidateAttachments?.Invoke();
                await LoadDraftsIdeas();
            }
            catch (Exception e)
            {
                Logger.LogError(e, nameof(Initialize));
            }
        }

        /// <summary>
        /// Unpacks the navigation tuple. IdeaDetail must not be null, because its members are read
        /// right away.
        /// </summary>
        public override void Prepare(Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, IdeaExtendedDetails, ChallengePhases, AttachmentCellViewModel> parameter)
        {
            base.Prepare(parameter);

            ChallengeId = parameter.Item1;
            _challengeItemDetails = parameter.Item2 ?? new ObservableCollection<ChallengeItemCellViewModel>();
            _challengeDetailViewModel = parameter.Item3;
            IdeaDetail = parameter.Item4;
            CurrentTabPhase = parameter.Item5;
            NewAttachment = parameter?.Item6;

            // Existing attachments seed the upload list, so they are sent again with the list
            // passed to AddAttachments.
            if (IdeaDetail.Attachments != null && IdeaDetail.Attachments.Count > 0)
            {
                BaseAttachments.AddRange(IdeaDetail.Attachments);
            }

            IsIdeaTemplateMetricsEnable = IdeaDetail.ChallengeIdeaTemplates != null &&
                                          IdeaDetail.ChallengeIdeaTemplates.Any();

            // Goes through the FileParams setter, which also fills CoverFileParams when the media
            // is a cover.
            FileParams = IdeaDetail?.MediaFileParams;
            CoverImageBase64 = (IdeaDetail?.MediaFileParams?.FileRole == FileTypeRoles.Cover) ? IdeaDetail.MediaFileParams.Data : IdeaDetail?.CoverContent;
            CoverImagePath = (IdeaDetail?.MediaFileParams?.FileRole == FileTypeRoles.Cover) ? IdeaDetail.MediaFileParams.Uri.ToString() : string.IsNullOrWhiteSpace(IdeaDetail.CoverUrl) ? IdeaDetail.OriginalCoverUrl : IdeaDetail.CoverUrl;
            // Overwrites CoverContent with the media data, which is null whenever the idea has no
            // media parameters.
            IdeaDetail.CoverContent = IdeaDetail?.MediaFileParams?.Data;

            // Any existing cover path marks the photo as changed. In edit mode that alone counts
            // as a change in UpdatePostEnabled.
            if (!string.IsNullOrWhiteSpace(CoverImagePath))
            {
                IsPhotoChanged = true;
            }
        }

        /// <summary>
        /// On return from another screen, a snapshot size different from the one recorded before
        /// the recorder opened triggers a post-state refresh. A null snapshot counts as size 0.
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            var arr = UnSavedAttachments != null ? UnSavedAttachments.Count : 0;
            if (countAttachBefore != arr)
            {
                UpdatePostEnabled();
            }
        }

        /// <summary>
        /// Rebuilds every cell from IdeaDetail.Attachments, which must not be null, or the foreach
        /// throws. Each cell is forced to the Ideate phase and edit mode.
        /// </summary>
        private void LoadAttachmets()
        {
            AttachmentItemViewModels.Clear();
            var attachquieres = IdeaDetail.Attachments;

            foreach (var item in attachquieres)
            {
                var attach = AttachmentCellViewModel.Create(item);
                attach.Attachment.Phase = ChallengePhases.Ideate;
                attach.IsEditMode = true;

                // On Android, a URL that already points into the app's files directory is used as
                // the local path, and any other URL falls back to the attachment's LocalFilePath.
                if (_device.OS == OS.Android)
                {
                    attach.LocalFilePath = item.Url.Contains("/data/user/0/com.albevia.tid/files/")
                                                                ? item.Url
                                                                : item.LocalFilePath;
                }
                else
                {
                    attach.LocalFilePath = item.LocalFilePath;
                }

                AttachmentItemViewModels.Add(attach);
            }
            RaisePropertyChanged(() => AttachmentItemViewModels);
            OnInvalidateAttachments?.Invoke();
        }

        /// <summary>
        /// Writes the cleaned title, description and template answers into IdeaDetail and sends it
        /// to the server. An empty title becomes null, and a description equal to the placeholder
        /// becomes null.
        /// </summary>
        public async Task UpdateIdea()
        {
            CleanInformation();

            var description = Description?.Trim();
            IdeaDetail.Title = string.IsNullOrEmpty(IdeaTitle) ? null : IdeaTitle.Trim();
            IdeaDetail.Description = Description == Placeholder ? null : description;

            IdeaDetail.TemplateAnswers = IdeaTemplateMetrix ?? new List<IdeaTemplateAnswerModel>();
            IdeaDetail.ChallengeIdeaTemplates = IdeaDetail.ChallengeIdeaTemplates;

            var updatedIdea = await _challengeIdeaService.UpdateItemAsync(IdeaDetail);
            // A null result leaves the caller's list untouched. Otherwise the new row version is
            // kept for the next update.
            if (updatedIdea != null)
            {
                IdeaDetail.RowVersion = updatedIdea.RowVersion;
                IdeaDetail.TemplateAnswers = updatedIdea.TemplateAnswers;

                var i = _challengeItemDetails.FirstOrDefault(x => x.ChallengeItem.Id == IdeaDetail.Id);

                var index = _challengeItemDetails.IndexOf(i);
                // An idea already in the list is rebuilt at the same index and keeps its linked
                // ideas. One that is not in the list is inserted at the top with the current user
                // as its creator.
                if (index != -1)
                {
                    _challengeItemDetails.RemoveAt(index);
                    var vm = ChallengeItemCellViewModel.Create(_challengeDetailViewModel, _navigationService, IdeaDetail);
                    vm.CoverImageBase64 = CoverImageBase64;
                    vm.CoverUrl = CoverImagePath;
                    vm.IsLoaded = true;
                    vm.LinkedIdeas = i.LinkedIdeas;
                    _challengeItemDetails.Insert(index, vm);
                }
                else
                {
                    var vm = ChallengeItemCellViewModel.Create(_challengeDetailViewModel, _navigationService, IdeaDetail);
                    vm.CoverImageBase64 = CoverImageBase64;
                    vm.CoverUrl = CoverImagePath;
                    vm.Idea.CreatorDetails.FirstName = _currentUser.FirstName;
                    vm.Idea.CreatorDetails.LastName = _currentUser.LastName;
                    vm.Idea.CreatorDetails.JobTitle = _currentUser.JobTitle;
                    _challengeItemDetails.Insert(0, vm);
                }

                _analyticProvider.Log("Challenge item updated", new Dictionary<string, string>
                    {
                        { "Challenge Id", ChallengeId.ToString() },
                        { "Challenge item Id", IdeaDetail.Id.ToString() },
                        { "Phase", ChallengePhases.Ideate.ToString() },
                        { "Cover changed", IsPhotoChanged.ToString() }
                    });
            }
        }

        /// <summary>
        /// Creates the idea and inserts its cell into the caller's list. IdeaDetail.Id takes the
        /// new id, which PostCommand's later cover and attachment uploads depend on.
        /// </summary>
        public async Task AddIdea()
        {
            IdeaExtendedDetails ideaDetails = null;
            CleanInformation();

            ideaDetails = await PostIdea();

            if (ideaDetails != null)
            {
                ideaDetails.IdeaPhase = ChallengePhases.Ideate;

                ideaDetails.CreatorDetails.FirstName = _currentUser.FirstName;
                ideaDetails.CreatorDetails.LastName = _currentUser.LastName;
                ideaDetails.CreatorDetails.JobTitle = _currentUser.JobTitle;
                ideaDetails.CreatorDetails.ProfileImageUrl = _currentUser.ProfileImageUrl;
                ideaDetails.CreatorDetails.Email = _currentUser.Email;
                // The current user's id must be a Guid string, or the Guid constructor throws.
                ideaDetails.CreatorDetails.Id = new Guid(_currentUser.UserId);
                ideaDetails.ParentChallenge = _challengeDetailViewModel._publishedIdea?.ParentChallenge;
                ideaDetails.TemplateAnswers ??= new List<IdeaTemplateAnswerModel>();
                ideaDetails.ChallengeIdeaTemplates = IdeaDetail.ChallengeIdeaTemplates;
                IdeaDetail.Id = ideaDetails.Id;

                var ideaitemCellViewModel = ChallengeItemCellViewModel.Create(_challengeDetailViewModel, _navigationService, ideaDetails);

                ideaitemCellViewModel.CoverImageBase64 = CoverImageBase64;
                ideaitemCellViewModel.ChallengeItem.CoverContent = CoverImageBase64;
                ideaitemCellViewModel.CoverUrl = CoverImagePath;
                ideaitemCellViewModel.IsLoaded = true;


                var pinned = _challengeItemDetails.FirstOrDefault(cid => cid.ChallengeItem.IsPinned);

                // With no pinned item the new cell goes first. When any item is pinned it goes at
                // index 1; for example [pinned, a, b] becomes [pinned, new, a, b].
                if (pinned == null)
                {
                    _challengeItemDetails.Insert(0, ideaitemCellViewModel);
                }
                else
                {
                    _challengeItemDetails.Insert(1, ideaitemCellViewModel);
                }
            }
        }

        public ICommand NavigateToRootCommand
            => new MvxCommand(async () => await _navigationService.Close(this, CloseResult.Cancel));

        /// <summary>
        /// Fetches up to 100 drafts for UserId and replaces the collection instance rather than its
        /// contents. Raising the change lets bindings pick up the new instance.
        /// </summary>
        public async Task LoadDraftsIdeas()
        {
            var response = await _draftIdeaService.GetDraftIdeas(UserId, 100);

            DraftIdeas = new ExtendedObservableCollection<DraftIdeaListItemModel>(response?.Items);
            RaisePropertyChanged(() => DraftIdeas);

            IsDraftsTableHidden = DraftIdeas?.Count == 0;
        }

        /// <summary>
        /// Normalises the description before any save. On iOS it removes the literal
        /// "&lt;{decimal}.&gt;" marker and NS brace blocks and turns newlines into "&lt;br&gt;". On
        /// every platform it then trims leading and trailing "&lt;br&gt;" and spaces, and an empty
        /// paragraph becomes an empty string. For example, "\nHi\n" on iOS ends as "Hi".
        /// </summary>
        private void CleanInformation()
        {
            if (_device.OS == OS.iOS)
            {
                if (!string.IsNullOrEmpty(Description))
                {
                    Description = Description.Replace("<{decimal}.>", "");
                    Description = attributesRegex.Replace(Description, "");
                    Description = Description.Replace("\n", "<br>");
                }
            }

            // Same pattern as brRegex.
            Regex regex = new Regex("(^(<br>| ){0,})|((<br>| ){0,}$)");

            if (!string.IsNullOrEmpty(Description))
            {
                Description = regex.Replace(Description, "");
            }

            if (Description == "<p></p>")
            {
                Description = string.Empty;
            }
        }

        /// <summary>
        /// Builds the idea to create from the form. Existing attachments are listed only when
        /// IdeaDetail already has an id, as with a stored draft; new files are uploaded later
        /// through AddAttachments. The placeholder check uses the untrimmed description.
        /// </summary>
        private async Task<IdeaExtendedDetails> PostIdea()
        {
            var description = Description?.Trim();
            var ideaAttacments = new List<AttachmentModel>();

            if (IdeaDetail.Id != default)
            {
                if (IdeaDetail?.Attachments != null && IdeaDetail.Attachments.Count > 0)
                {
                    foreach (var item in IdeaDetail.Attachments)
                    {
                        var attachment = new AttachmentModel
                        {
                            FileName = item.FileName,
                            Id = new Guid(item.Id),
                            Key = item.Key,
                            Size = item.Size,
                            Url = item.Url
                        };
                        ideaAttacments.Add(attachment);
                    }
                }
            }

            var tags = new List<IdNamePairModel>();
            CoverModel cover = null;
            var imgUrl = CoverImagePath ?? string.Empty;

            var idea = new IdeaModel()
            {
                Title = string.IsNullOrEmpty(IdeaTitle) ? null : IdeaTitle.Trim(),
                Description = Description == Placeholder ? null : description,
                ChallengeId = ChallengeId,
                Attachments = ideaAttacments,
                TemplateAnswers = IdeaTemplateMetrix ?? new List<IdeaTemplateAnswerModel>(),
                Cover = cover,
                ImgUrl = imgUrl,
                RowVersion = new byte[] { 1, 0, 0, 0, 0, 0, 0, 0 },
                Tags = tags
            };

            var result = await _challengeIdeaService.AddNewItemAsync(idea);

            // The server's template answers are fed back through the setter, which recalculates
            // post availability. The returned idea's cover URL is set locally to the current path.
            IdeaTemplateMetrix = result.TemplateAnswers;
            result.CoverUrl = imgUrl;

            return result;
        }

        /// <summary>
        /// For a new idea, posting needs only a non-empty trimmed title that differs from the
        /// placeholder. For example "  Idea " passes. An edit also needs at least one change to
        /// content, cover, attachments, draft selection or template metrics.
        /// </summary>
        public void UpdatePostEnabled()
        {
            var title = IdeaTitle != null ? IdeaTitle.Trim() : IdeaTitle;
            // Descriptions are compared without tags or whitespace. For example "<p>Hi
            // there</p><br>" and an original "<p>Hi there</p>" both reduce to "Hithere", so that
            // edit is not a change.
            var description = Description != null ? tagRegex.Replace(brRegex.Replace(Description, ""), "") : Description;
            var originalDescription = OriginalDescription != null ? tagRegex.Replace(OriginalDescription, "") : OriginalDescription;

            var titleChanged = title != TitlePlaceholder && !string.IsNullOrEmpty(title);

            if (IsEdit)
            {
                var titleChanged2 = title != OriginalTitle;
                var descriptionChanged = IsDescriptionFormattingChanged || description != originalDescription;

                var contentChanged = titleChanged2 || descriptionChanged;
                var attachmentChanged = false;
                if (UnSavedAttachments != null)
                {
                    attachmentChanged = !(countAttachBefore == UnSavedAttachments.Count);
                }
                // Picking a draft while editing counts as a change by itself.
                var ideaOptionsChanged = SelectedDraftIdea != null;
                var templateMetricsChanged = IsNumericMetricsChanged || IsQuestionMetricsChanged;

                var optionsChanged = contentChanged || IsPhotoChanged || IsAttachmentsChanged || attachmentChanged || ideaOptionsChanged || templateMetricsChanged;

                IsPostEnabled = titleChanged && optionsChanged;
            }
            else
            {
                IsPostEnabled = titleChanged;
            }
        }

        /// <summary>
        /// Returns the path the image service gives for this idea's cover.
        /// </summary>
        public string GetCoverPath()
        {
            return _imageFileService.GetCoverFilePath(IdeaDetail.Id.ToString());
        }

        public string GetAttachmetPath(string ideaSuggestionId, MediaTypes type)
        {
            return _imageFileService.GetAttachmentFilePath(ideaSuggestionId, type);
        }

        /// <summary>
        /// Input that is null or has no data is ignored. A cover replaces the cover fields, and the
        /// CoverImagePath setter recalculates post availability. Any other file becomes a new
        /// attachment cell, is queued in BaseAttachments for upload, and raises the idea's
        /// attachment count.
        /// </summary>
        public void SetFileData(FileParams fileData)
        {
            if (fileData != null && fileData.Data != null)
            {
                FileParams = fileData;
                if (fileData.FileRole == FileTypeRoles.Cover)
                {
                    CoverFileParams = fileData;
                    CoverImageBase64 = fileData?.Data;
                    CoverImagePath = fileData?.Uri?.ToString();
                }
                else
                {
                    var viewModel = CreateNewAttacment(IdeaDetail.Id.ToString(), fileData);
                    viewModel.Attachment.FileName = fileData.Name ?? viewModel.Attachment.FileName;
                    viewModel.IsEditMode = true;
                    viewModel.LocalFilePath = fileData.FilePath;
                    viewModel.LocalFileUri = fileData.Uri;
                    IdeaDetail.AttachmentsCount++;
                    AttachmentItemViewModels.Add(viewModel);
                    fileData = null;
                    OnInvalidateAttachments?.Invoke();
                }
            }
        }

        /// <summary>
        /// A null value leaves the current cover parameters in place.
        /// </summary>
        public void SetCoverFileParams(FileParams fileData)
        {
            if (fileData != null)
            {
                CoverFileParams = fileData;
            }
        }

        /// <summary>
        /// Uses the file's own name, or builds one from its path and extension when the name is
        /// blank. Each attachment gets a fresh random key. The size is cast explicitly from long to
        /// int, so sizes above int.MaxValue do not fit. The attachment is added to BaseAttachments
        /// here, so callers need not add it again.
        /// </summary>
        private AttachmentCellViewModel CreateNewAttacment(string ideaId, FileParams file)
        {
            var fileName = string.IsNullOrWhiteSpace(file.Name) ?
                AttachmentsHelper.GetAttachmentName(file.FilePath, file.FileExtension) : file.Name;

            var viewModel = AttachmentCellViewModel.Create(new ChallengeIdeaAttachment
            {
                IdeaId = ideaId,
                Url = file.FilePath,
                Content = file.Data,
                Key = Guid.NewGuid().ToString(),
                FileName = fileName,
                Size = (int)file.FileSize,
                Phase = ChallengePhases.Ideate,
                MultipartContent = file.MultipartContent
            });

            BaseAttachments.Add(viewModel.Attachment);

            return viewModel;
        }
    }
}
