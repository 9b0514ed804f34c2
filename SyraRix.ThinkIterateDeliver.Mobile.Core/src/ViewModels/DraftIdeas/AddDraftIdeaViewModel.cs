/*
 * Backs the screen for creating or editing a standalone draft idea and for publishing it to a
 * challenge. Prepare receives the draft (an empty Id means a new one) and the caller's draft list;
 * Initialize then fills the title, description, cover, user info and attachment cells, and every
 * edit recomputes IsPostEnabled through UpdatePostEnabled. SaveAsDraftCommand creates or updates
 * the draft, closes the screen, and then uploads the cover and attachments against the saved id.
 * PublishCommand either posts the idea straight to the chosen challenge or hands it to
 * AddIdeaViewModel when that challenge has idea templates. The challenge picker pages through
 * LoadChallenges and SearchChallengesForPublish, which share _fetchedItemsCount and
 * HasMoreItemsToLoad, while the static UnSavedAttachments list carries attachment cells to and
 * from the camera and microphone screens.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Attachments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Comments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.DraftIdeas
{
    /// <summary>
    /// The navigation parameter pairs the draft being edited with the list the caller shows. That
    /// list is edited in place: a cell is replaced after an update and removed after a direct
    /// publish.
    /// </summary>
    public class AddDraftIdeaViewModel : BaseViewModel<Tuple<DraftIdeaListItemModel, ExtendedObservableCollection<DraftIdeaCellViewModel>>>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IDialogService _dialogService;
        private readonly IImageFileService _imageFileService;
        private readonly IConnectivityService _connectivity;
        private readonly IDevice _device;
        private readonly IDraftIdeaService _draftIdeaService;
        private readonly IChallengeService _challengeService;
        private readonly IUserProfileService _userProfileService;
        private readonly IChallengeIdeaService _challengeIdeaService;
        private readonly ICommonAttacmentService _ideaFileService;

        /// <summary>
        /// Matches a leading run and a trailing run of "&lt;br&gt;" or spaces. For example,
        /// "&lt;br&gt; hi&lt;br&gt;" becomes "hi". UpdatePostEnabled applies it to the current
        /// description only, before tag stripping.
        /// </summary>
        private readonly Regex brRegex = new Regex("(^(<br>| ){0,})|((<br>| ){0,}$)");
        /// <summary>
        /// Matches a brace pair with no nested braces whose content contains "NS", such as "{a NS
        /// b}". CleanInformation removes these on iOS only.
        /// </summary>
        private readonly Regex attributesRegex = new Regex("{[^{}]*(NS){1}[^{}]*}");
        /// <summary>
        /// Matches any tag such as "&lt;p&gt;" and any single whitespace character. Removing all
        /// matches lets comparisons ignore markup and spacing, so "&lt;p&gt;a b&lt;/p&gt;" becomes
        /// "ab".
        /// </summary>
        private readonly Regex tagRegex = new Regex(@"<[^<>]{0,}>|\s");
        /// <summary>
        /// Guards SaveAsDraftCommand against running twice at once. It is 0 when idle, becomes 1
        /// while a save runs and returns to 0 when the save finishes.
        /// </summary>
        private int counter = 0;
        /// <summary>
        /// Counts every item the server returned across pages, including Learn-phase challenges
        /// that are filtered out, and serves as Skip for the next page. It is reset when a load
        /// starts at 0.
        /// </summary>
        private int _fetchedItemsCount;

        /// <summary>
        /// The first argument is true for the gallery (AddPhotoCommand) and false for the camera
        /// (TakePhotoCommand). The second argument is true when the picked image is meant to be the
        /// cover.
        /// </summary>
        public event Action<bool, bool> OnGetImageFromGallery;
        public event Action OnRemoveImage;
        public event Action<string> OnSetUserInfo;
        public event Action<string> OnInfoSet;
        public event Action OnPresentCoverDialog;
        public event Action OnInvalidateAttachments;
        public event Action<DraftIdeaListItemModel> OnShowDraftInfo;
        public event Action<DraftIdeaListItemModel> OnClosePopupInfoAndFillData;
        public event Action OnOpenChallengeList;

        private UserHoverInfoModel _currentUser;
        private Task AddNewAttachmentTask;

        /// <summary>
        /// These snapshots let UpdatePostEnabled detect edits. Initialize sets them from the draft,
        /// and in the shown code OriginalCoverUrl is read only by RemoveImageCommand.
        /// </summary>
        public string OriginalDescription;
        public string OriginalTitle;
        public string OriginalCoverUrl;
        
        private const int DefaultPageSize = 10;
        /// <summary>
        /// This list is shared by all instances and passed to the camera and microphone screens
        /// inside navigation bundles. SetupCacheAttachments rebuilds it from the current cells. It
        /// is set to null after a template publish, on cancel and just before an upload in
        /// AddAttachments.
        /// </summary>
        public static List<AttachmentCellViewModel> UnSavedAttachments;
        public bool IsDescriptionFormattingChanged { get; set; }
        /// <summary>
        /// Holds the UnSavedAttachments count taken just before the voice recorder opens.
        /// AddAttachments uploads only when the current count differs, and UpdatePostEnabled counts
        /// a difference as a change. For example, 2 before and 3 after the recorder adds one means
        /// 3 != 2, so the upload runs.
        /// </summary>
        private int countAttachBefore = 0;

        public ExtendedObservableCollection<AttachmentCellViewModel> AttachmentItemViewModels { get; private set; }
        public ExtendedObservableCollection<DraftIdeaCellViewModel> DraftIdeas { get; set; }
        /// <summary>
        /// Holds the caller's list received in Prepare, which may be null. UpdateDraftIdea swaps
        /// the draft's cell in this list and PublishCommand removes it.
        /// </summary>
        private ExtendedObservableCollection<DraftIdeaCellViewModel> DraftIdeasForEdit { get; set; }

        /// <summary>
        /// Holds the attachment models to upload once the idea or draft has an id. SetFileData and
        /// Initialize append to it, and SetupCacheAttachments copies the cells' models into it only
        /// while it is empty, which avoids duplicates.
        /// </summary>
        public List<Models.Attachment> BaseAttachments { get; set; }
        /// <summary>
        /// Starts true in the constructor. Challenge paging overwrites it after each page that
        /// loads.
        /// </summary>
        public bool HasMoreItemsToLoad { get; private set; }

        public AttachmentCellViewModel NewAttachment { get; set; }
        public AttachingMode AttachMode { get; set; }
        public string NavigatedFrom { get; set; }

        private const string AS_COVER = "As Cover";
        private const string AS_ATTACHMENT = "As Attachment";
        private const string TAKE_A_PHOTO = "Take a Photo";

        private const string POST_LIKE_DRAFT = "Save as Draft";
        private const string POST_LIKE_LIFE_IDEA = "Publish to Challenge";

        public ChallengeListItemModel ParrentChallenge { get; set; }
        public DraftIdeaListItemModel DraftIdea { get; set; }
        public List<IdeaTemplateBasicModel> IdeaTemplates { get; set; }

        public ChallengeListItemModel _challengeForPublish;

        /// <summary>
        /// Choosing a challenge enables Post even if the title check in UpdatePostEnabled would
        /// not. Clearing the selection disables it, and IsPostEnabled's setter then recomputes
        /// IsOptionsEnabled.
        /// </summary>
        public ChallengeListItemModel ChallengeForPublish
        {
            get => _challengeForPublish;
            set
            {
                SetProperty(ref _challengeForPublish, value);
                RaisePropertyChanged(nameof(IsPublishCanExecute));
                IsPostEnabled = _challengeForPublish != null;
            }
        }
        public bool IsPublishCanExecute => ChallengeForPublish != null;

        private ExtendedObservableCollection<ThinkItemCellViewModel> _challengesForPublish;
        public ExtendedObservableCollection<ThinkItemCellViewModel> ChallengesForPublish
        {
            get => _challengesForPublish;
            set => SetProperty(ref _challengesForPublish, value);
        }

        private string _challengeSearchKey;

        /// <summary>
        /// Every assignment runs a search, even when the value is unchanged. SearchChallengeCommand
        /// writes the backing field directly so it does not re-enter this setter.
        /// </summary>
        public string ChallengeSearchKey
        {
            get => _challengeSearchKey;

            set
            {
                SetProperty(ref _challengeSearchKey, value);
                SearchChallengeCommand.Execute(_challengeSearchKey);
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
        /// The backing field is named _isNoSearchResultHidden. SearchChallengesForPublish sets this
        /// property to true when the filtered list ends up empty.
        /// </summary>
        public bool IsChallengesTableHidden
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
        /// These labels depend on IsEdit, which reads DraftIdea.Id. They are only valid after
        /// Prepare has assigned DraftIdea.
        /// </summary>
        public string Title => IsEdit ? "Edit Idea" : "Add New Idea";
        public string BtnPostText => IsEdit ? "Save" : "Post";
        public string Placeholder => "Type description";
        public string TitlePlaceholder => "Type idea title";

        private bool _isPhotoChanged;
        public bool IsPhotoChanged
        {
            get => _isPhotoChanged;
            set => SetProperty(ref _isPhotoChanged, value);
        }

        private bool _isAttachmentsChanged;
        public bool IsAttachmentsChanged
        {
            get => _isAttachmentsChanged;
            set => SetProperty(ref _isAttachmentsChanged, value);
        }

        private bool _isPostEnabled;
        public bool IsPostEnabled
        {
            get => _isPostEnabled;
            set
            {
                SetProperty(ref _isPostEnabled, value);
                // In edit mode the options stay enabled even while Post is disabled.
                IsOptionsEnabled = IsEdit || IsPostEnabled;
            }
        }

        private bool _isOptionsEnabled;

        public bool IsOptionsEnabled
        {
            get => _isOptionsEnabled;
            set => SetProperty(ref _isOptionsEnabled, value);
        }

        private string _avatar;

        public string Avatar
        {
            get => _avatar;
            set => SetProperty(ref _avatar, value);
        }

        private string _fullname;

        public string Fullname
        {
            get => _fullname;
            set => SetProperty(ref _fullname, value);
        }

        private string _userId;

        public string UserId
        {
            get => _userId;
            set => SetProperty(ref _userId, value);
        }

        private string _jobTitle;

        public string JobTitle
        {
            get => _jobTitle;
            set => SetProperty(ref _jobTitle, value);
        }

        private string _description;

        public string Description
        {
            get => _description;
            set
            {
                SetProperty(ref _description, value);
                // The title, description and cover setters each call UpdatePostEnabled, so typing
                // in any of them refreshes the Post button.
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
            set => SetProperty(ref _coverImageBase64, value);
        }

        private long _attachFileSize;
        public long AttachFileSize
        {
            get => _attachFileSize;
            set => SetProperty(ref _attachFileSize, value);
        }

        private string _attachFileBase64;
        public string AttachFileBase64
        {
            get => _attachFileBase64;
            set
            {
                // The changed flag is set before the value is stored, so the UpdatePostEnabled
                // call below already sees it.
                IsAttachmentsChanged = true;
                SetProperty(ref _attachFileBase64, value);
                UpdatePostEnabled();
            }
        }
        
        private string _attachFilePath;
        public string AttachFilePath
        {
            get => _attachFilePath;
            set
            {
                IsAttachmentsChanged = true;
                SetProperty(ref _attachFilePath, value);
            }
        }
        /// <summary>
        /// IsEdit is derived from DraftIdea.Id being non-empty, so DraftIdea must not be null. The
        /// setter ignores the assigned value and only raises a change notification.
        /// </summary>
        public bool IsEdit { get => DraftIdea.Id != Guid.Empty; set { RaisePropertyChanged(nameof(IsEdit)); } }

        /// <summary>
        /// Returns false only when editing a draft that already has a parent challenge; every other
        /// case returns true.
        /// </summary>
        public bool IsPostMenuOptionsVisible => IsEdit ? ParrentChallenge != null ? false : true : true;

        private bool _isSearchEnable;
        public bool IsSearchEnable
        {
            get => _isSearchEnable;
            set => SetProperty(ref _isSearchEnable, value);
        }
        public FileParams _fileParams;
        public FileParams FileParams
        {
            get => _fileParams;
            set => SetProperty(ref _fileParams, value);
        }

        #region Commands

        /// <summary>
        /// Each read of this property builds a new command instance. A blank key clears the
        /// selected challenge before searching. Errors are logged, not rethrown.
        /// </summary>
        public ICommand SearchChallengeCommand =>
            new MvxCommand<string>(async key =>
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
            });

        /// <summary>
        /// Shows a one-entry action sheet. With a parent challenge the only entry is saving as a
        /// draft. Otherwise the entry loads the next challenge page, starting at
        /// _fetchedItemsCount, and then raises OnOpenChallengeList.
        /// </summary>
        public ICommand SelectPostOptionsCommand =>
            new MvxCommand(() =>
            {
                Dictionary<string, Action> Menu;
                if (ParrentChallenge != null)
                {
                    Menu = new Dictionary<string, Action>
                {
                    {
                        POST_LIKE_DRAFT, () =>
                        {
                            SaveAsDraftCommand?.Execute(null);
                        }
                    }
                };
                }
                else
                {
                    Menu = new Dictionary<string, Action>
                {
                    {POST_LIKE_LIFE_IDEA, async () =>
                    {
                        await LoadChallenges(_fetchedItemsCount);
                        OnOpenChallengeList?.Invoke();
                    }
                } };
                }
                _dialogService.ActionSheet(Menu);
            });

        /// <summary>
        /// An empty key clears the list and falls back to the unfiltered challenges through
        /// LoadChallenges. Otherwise a page of name matches is fetched, and starting at 0 replaces
        /// the list while a later start appends to it.
        /// </summary>
        private async Task SearchChallengesForPublish(string key, int start = 0, int count = DefaultPageSize)
        {
            var tempChallenges = new List<ThinkItemCellViewModel>();

            IsLoadingData = true;

            if (string.IsNullOrEmpty(key))
            {
                ChallengesForPublish.Clear();
                await LoadChallenges();
                return;
            }

            try
            {
                tempChallenges = await GetChallengesByName(key, start, count);

                if (start == 0)
                {
                    ChallengesForPublish.Clear();
                }

                // This is true only for a full page requested at or beyond the current row count.
                // For example, start 0 with a cleared list and 10 rows gives true, but 7 rows
                // gives false. Rows exclude Learn-phase challenges, so a full server page
                // containing one Learn item yields 9 rows and false.
                HasMoreItemsToLoad = start >= ChallengesForPublish.Count &&
                                     tempChallenges.Count > 0 &&
                                     !(tempChallenges.Count < DefaultPageSize);
                ChallengesForPublish.AddRange(tempChallenges);

                // The zero-state view is hidden only when rows exist and search mode is off.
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
        /// Does nothing while search mode is on. Reachability is checked only when pullFromServer
        /// is true; otherwise isConnected is false. A load runs when more pages remain, the service
        /// is reachable, or start is 0, and errors set EverythingIsOk to false.
        /// </summary>
        public async Task LoadChallenges(int start = 0, int count = DefaultPageSize, bool pullFromServer = false)
        {
            if (IsSearchEnable) return;

            IsZeroStateHidden = true;
            IsLoadingData = true;

            var isConnected = pullFromServer ? await _connectivity.IsAppServiceReachable() : pullFromServer;

            if (HasMoreItemsToLoad || isConnected || start == 0)
            {
                try
                {
                    await GetMySharedChallenges(start, count, false);
                    // The zero state shows only when the list is empty after the load.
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
            else
            {
                IsLoadingData = false;
            }
        }
        /// <summary>
        /// Each read builds a new command instance. The command loads the next page from the
        /// running offset, then opens the challenge list.
        /// </summary>
        public ICommand LoadChallengesAndShowCommand =>
            new MvxCommand(async () =>
            {
                await LoadChallenges(_fetchedItemsCount);
                OnOpenChallengeList?.Invoke();
            });

        /// <summary>
        /// Requests recent challenges where the user is creator, responsible or shared, with an
        /// empty query and no other filters. It appends to ChallengesForPublish without clearing
        /// it, so callers that need a fresh list clear it first, as SearchChallengesForPublish
        /// does.
        /// </summary>
        private async Task GetMySharedChallenges(int start, int count, bool pullFromServer)
        {
            var result = await _challengeService.LoadChallengeIdentifiers(new ProjectsSearchSpecification
            {
                ProjectsViewType = ProjectsViewType.Tiles,
                RecentPopularFilter = OrderBySearchState.Recent,
                SearchQuery = "",
                Pagination = new PagingModel
                {
                    Skip = start,
                    Take = count
                },
                ProjectType = new List<SearchEntityType>{
                                SearchEntityType.Challenge}.ToArray(),
                ProjectFlowType = new List<ProjectFlowType>().ToArray(),
                ProjectAccessType = ProjectAccessTypes.All,
                RelatedToMe = new List<RelatedToMeFilter>
                {
                    RelatedToMeFilter.AsCreator,
                    RelatedToMeFilter.AsResponsible,
                    RelatedToMeFilter.AsShared
                } .ToArray(),
                ProjectStatus = new List<ProjectStatusFilter>().ToArray(),
                ProjectStage = new short[] { },
                Categories = new string[] { },
                RelatedTo = new RelatedToFilter[] { },
                Users = new string[] { },
                Teams = new string[] { },
                DateRange = new DateRangeModified { Index = 0 }
            });
            // Raw item counts keep Skip aligned with server paging. For example, a page of 10 with
            // 2 Learn items shows 8 rows, but the offset becomes 10 and the next Skip is 10.
            if (start == 0)
                _fetchedItemsCount = 0;
            _fetchedItemsCount += result.Items.Count();
            HasMoreItemsToLoad = result.HasNext;
            // Notifications are suppressed while the rows are added one by one, and re-enabled
            // after the loop.
            ChallengesForPublish.SupressNotification = true;
            foreach (var item in result.Items)
            {
                // Learn-phase challenges are never offered for publishing.
                if (item.Phase != ChallengePhases.Learn)
                    ChallengesForPublish.Add(new ThinkItemCellViewModel(item));
            }
            ChallengesForPublish.SupressNotification = false;
        }

        /// <summary>
        /// Uses the same search specification as GetMySharedChallenges but with SearchQuery set to
        /// the key. It pauses the calling thread for 500 ms before the request and returns the rows
        /// instead of adding them. It updates the offset but leaves HasMoreItemsToLoad to the
        /// caller.
        /// </summary>
        private async Task<List<ThinkItemCellViewModel>> GetChallengesByName(string searchKey, int start, int count)
        {
            var tempChallenges = new List<ThinkItemCellViewModel>();
            System.Threading.Thread.Sleep(500);
            var result = await _challengeService.LoadChallengeIdentifiers(new ProjectsSearchSpecification
            {
                ProjectsViewType = ProjectsViewType.Tiles,
                RecentPopularFilter = OrderBySearchState.Recent,
                SearchQuery = searchKey,
                Pagination = new PagingModel
                {
                    Skip = start,
                    Take = count
                },
                ProjectType = new List<SearchEntityType>{
                                SearchEntityType.Challenge}.ToArray(),
                ProjectFlowType = new List<ProjectFlowType>().ToArray(),
                ProjectAccessType = ProjectAccessTypes.All,
                RelatedToMe = new List<RelatedToMeFilter>
                {
                    RelatedToMeFilter.AsCreator,
                    RelatedToMeFilter.AsResponsible,
                    RelatedToMeFilter.AsShared
                } .ToArray(),
                ProjectStatus = new List<ProjectStatusFilter>().ToArray(),
                ProjectStage = new short[] { },
                Categories = new string[] { },
                RelatedTo = new RelatedToFilter[] { },
                Users = new string[] { },
                Teams = new string[] { },
                DateRange = new DateRangeModified { Index = 0 }
            });
            if (start == 0)
                _fetchedItemsCount = 0;
            _fetchedItemsCount += result.Items.Count();

            foreach (var item in result.Items)
            {
                if (item.Phase != ChallengePhases.Learn)
                {
                    tempChallenges.Add(new ThinkItemCellViewModel(item));
                }
            }

            return tempChallenges;
        }

        /// <summary>
        /// Loads the next page in either mode unless a load is already running. The callback runs
        /// in every case, including when the load is skipped.
        /// </summary>
        public async Task ChallengeLoadMore(Action Callback)
        {
            if (!IsLoadingData)
            {
                if (IsSearchEnable)
                {
                    await SearchChallengesForPublish(_challengeSearchKey, _fetchedItemsCount, DefaultPageSize);
                }
                else
                {
                    await LoadChallenges(_fetchedItemsCount, DefaultPageSize);
                }
            }
            Callback?.Invoke();
        }

        /// <summary>
        /// Does the same as ChallengeLoadMore but without a callback.
        /// </summary>
        public ICommand LoadMoreChallengesCommand => new MvxCommand(async () =>
        {
            if (!IsLoadingData)
            {
                if (IsSearchEnable)
                {
                    await SearchChallengesForPublish(_challengeSearchKey, _fetchedItemsCount, DefaultPageSize);
                }
                else
                {
                    await LoadChallenges(_fetchedItemsCount, DefaultPageSize);
                }
            }
        });

        /// <summary>
        /// Runs the draft save, then presents the cover dialog and marks the photo as changed.
        /// </summary>
        public ICommand SelectTypeExecutionCommand => new MvxCommand(() =>
        {
            SaveAsDraftCommand?.Execute(null);
            OnPresentCoverDialog?.Invoke();
            IsPhotoChanged = true;
        });

        /// <summary>
        /// The selected challenge becomes the parent and its templates are fetched. A count of
        /// exactly 0 posts directly. A null template list fails the "?.Count == 0" test and so
        /// takes the template path.
        /// </summary>
        public ICommand PublishCommand => new MvxCommand(async () =>
        {
            ParrentChallenge = ChallengeForPublish;

            IdeaTemplates = await _challengeService.GetIdeaTemplates(ParrentChallenge.Id);

            if (IdeaTemplates?.Count == 0)
            {
                var newIdea = await PostIdea(ParrentChallenge.Id);
                if (DraftIdeas != null)
                {
                    // After a direct publish, the draft's cell is dropped from both lists.
                    // FirstOrDefault plus IndexOf returns -1 when the cell is missing, so nothing
                    // is removed then.
                    var itemToRemove = DraftIdeas.FirstOrDefault(i => i.Idea.Id == DraftIdea.Id);
                    var indexToRemove = DraftIdeas.IndexOf(itemToRemove);
                    if (indexToRemove != -1)
                    {
                        DraftIdeas.RemoveAt(indexToRemove);
                    }
                }
                if (DraftIdeasForEdit != null)
                {
                    var itemToRemove = DraftIdeasForEdit.FirstOrDefault(i => i.Idea.Id == DraftIdea.Id);
                    var indexToRemove = DraftIdeasForEdit.IndexOf(itemToRemove);
                    if (indexToRemove != -1)
                    {
                        DraftIdeasForEdit.RemoveAt(indexToRemove);
                    }
                }
                // The cover is uploaded only when the pending file was picked as a cover, using
                // the id of the newly created idea.
                if (FileParams?.FileRole == FileTypeRoles.Cover)
                {
                    await AddCover(FileParams, newIdea.Id);
                }

                // Attachment cells are snapshotted into the static cache and BaseAttachments
                // before the upload. AddAttachments may still skip the upload depending on
                // countAttachBefore.
                SetupCacheAttachments();
                await AddAttachments(newIdea.Id.ToString(),BaseAttachments)
                       .ConfigureAwait(false);

                _dialogService.SuccesfullMessage(" Idea was succesfully published to challenge. ");

                await _navigationService.Close(this, CancellationToken.None);
                return;
            }
            else
            {
                // With templates, the challenge header and the idea fields are bundled for
                // AddIdeaViewModel. A result of 1 means the idea was posted: the success message
                // shows, the cache is cleared and this screen closes. Any other result leaves the
                // screen open.
                var thinKHeaderModel = await _challengeService.GetChallngeHeaderById(ChallengeForPublish.Id);
                var challengeDetailsViewModel = News.ActivityItemCellViewModel.CreateViewModel();
                challengeDetailsViewModel.ChallengeHeader = thinKHeaderModel;

                challengeDetailsViewModel._publishedIdea = new IdeaExtendedDetails() { ParentChallenge = ChallengeForPublish };
                SetupCacheAttachments();
                var bundle = new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>,
                    ChallengeDetailsViewModel, IdeaExtendedDetails, ChallengePhases, AttachmentCellViewModel>
                    (ChallengeForPublish.Id, null, challengeDetailsViewModel, new IdeaExtendedDetails()
                    {
                        ChallengeIdeaTemplates = IdeaTemplates,
                        ChallengeId = ChallengeForPublish.Id,
                        Title = IdeaTitle,
                        Description = Description,
                        Attachments = BaseAttachments,
                        CoverUrl = CoverImagePath,
                        MediaFileParams = FileParams,
                        IsFromDraftIdea = true
                    }, ChallengePhases.Ideate, null);
                if (await _navigationService.Navigate<Think.AddIdeaViewModel,
                    Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>,
                ChallengeDetailsViewModel, IdeaExtendedDetails, ChallengePhases, AttachmentCellViewModel>, int>(bundle) == 1)
                {
                    _dialogService.SuccesfullMessage(" Idea was succesfully posted to challenge");
                    UnSavedAttachments = null;
                    await _navigationService.Close(this, CancellationToken.None);
                }
                return;
            }

        });

        /// <summary>
        /// Builds the idea with no attachments, tags or cover, and a placeholder description
        /// becomes null. Cover and attachments are uploaded separately once the returned idea has
        /// an id.
        /// </summary>
        private async Task<IdeaExtendedDetails> PostIdea(Guid challengeId)
        {
            var formattedDescription = Description?.Trim();
            var attachments = new List<AttachmentModel>();
            CoverModel cover = null;
            var ImgURL = string.Empty;
            var tags = new List<IdNamePairModel>();

            var model = new IdeaModel()
            {
                Title = string.IsNullOrEmpty(IdeaTitle) ? null : IdeaTitle.Trim(),
                Description = Description == Placeholder ? null : formattedDescription,
                ChallengeId = challengeId,
                Attachments = attachments,
                Cover = cover,
                ImgUrl = ImgURL,
                RowVersion = new byte[] { 1, 0, 0, 0, 0, 0, 0, 0 },
                Tags = tags
            };

            return await _challengeIdeaService.AddNewItemAsync(model);
        }

        /// <summary>
        /// Saves the draft only when no save is running. It creates or updates the draft, shows
        /// success and closes the screen first, then uploads the cover and attachments against the
        /// saved id. The order matters because the new id exists only after the first step.
        /// </summary>
        public ICommand SaveAsDraftCommand => new MvxCommand(async () =>
        {
            if (counter == 0)
            {
                counter++;
                var isAddMode = false;
                DraftIdeaListItemModel nDraftIdea;
                if (IsEdit)
                {
                    nDraftIdea = await UpdateDraftIdea();
                }
                else
                {
                    nDraftIdea = await AddDraftIdea();
                    isAddMode = true;
                }
                _dialogService.SuccesfullMessage(" Idea was successfully saved as draft. ");
                await _navigationService.Close(this, CancellationToken.None);
                // The cover uploads only when DraftIdea.MediaFileParams holds a cover, which
                // Prepare or SetFileData supply. The returned original URL is copied onto the
                // saved model.
                if (DraftIdea.MediaFileParams?.FileRole == FileTypeRoles.Cover && nDraftIdea != null)
                {
                    var details = await AddCover(DraftIdea.MediaFileParams, nDraftIdea.Id);
                    nDraftIdea.CoverUrl = details.OriginalUrl;
                }

                SetupCacheAttachments();
                // When no attachment models were collected, the cached cells from other screens
                // supply them.
                if (BaseAttachments.Count == 0 && UnSavedAttachments != null && UnSavedAttachments.Count > 0)
                {
                    foreach (var item in UnSavedAttachments)
                    {
                        BaseAttachments.Add(item.Attachment);
                    }
                }
                if (nDraftIdea != null)
                {
                    var attachmetsList = await AddAttachments(nDraftIdea.Id.ToString(),BaseAttachments)
                               .ConfigureAwait(false);
                    nDraftIdea.Attachments = attachmetsList;
                }

                // Only newly added drafts are announced by message. The update path has already
                // replaced its cell in DraftIdeasForEdit.
                if (nDraftIdea != null & isAddMode)
                {
                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new UpdateDraftsTabForNewIdea(nDraftIdea));
                }

                counter = 0;
            }
        });

        public string GetAttachmetPath(string ideaId, MediaTypes type)
        {
            return _imageFileService.GetAttachmentFilePath(ideaId, type);
        }

        public string GetCoverPath()
        {
            return _imageFileService.GetCoverFilePath((DraftIdea.Id).ToString());
        }

        /// <summary>
        /// Uploads the cover for the given idea in the Ideate phase. The returned details include
        /// OriginalUrl.
        /// </summary>
        public async Task<CoverDetails> AddCover(FileParams param, Guid ideaId)
        {
            return await _imageFileService.AddCover(param, ideaId, ChallengePhases.Ideate);
        }

        /// <summary>
        /// Uploads only when the cache exists and its count differs from countAttachBefore,
        /// clearing the static cache first. Otherwise it returns an empty list. For example, a
        /// recorder never opened leaves countAttachBefore at 0, so any cached items trigger the
        /// upload.
        /// </summary>
        private async Task<List<Models.Attachment>> AddAttachments(string ideaId, List<Models.Attachment> attacments)
        {
            if (UnSavedAttachments != null && countAttachBefore != UnSavedAttachments.Count)
            {
                UnSavedAttachments = null;
                return await _ideaFileService.AddAttachmetsAsync(ideaId, attacments, ChallengePhases.Ideate);
            }

            return new List<Models.Attachment>();
        }

        /// <summary>
        /// Drops the shared cache so the next screen does not pick up these attachments.
        /// </summary>
        public ICommand CancelCommand => new MvxCommand(async () =>
        {
            UnSavedAttachments = null;
            await _navigationService.Close(this, CancellationToken.None);
        });

        /// <summary>
        /// Offers gallery selection as an attachment or as the cover. OnPresentCoverDialog and
        /// IsPhotoChanged are set right after the sheet is requested, not inside the option
        /// handlers.
        /// </summary>
        public ICommand AddPhotoCommand => new MvxCommand(() =>
        {
            var dictionary = new Dictionary<string, Action>();
            dictionary.Add(AS_ATTACHMENT, () =>
            {
                OnGetImageFromGallery?.Invoke(true, false);
            });
            dictionary.Add(AS_COVER, () =>
            {
                OnGetImageFromGallery?.Invoke(true, true);
            });

            _dialogService.ActionSheet(dictionary, "Add Photo");
            OnPresentCoverDialog?.Invoke(); 
            IsPhotoChanged = true;
        });

        /// <summary>
        /// This is the camera counterpart of AddPhotoCommand; the handlers pass false as the first
        /// event argument.
        /// </summary>
        public ICommand TakePhotoCommand => new MvxCommand(() =>
        {
            var dictionary = new Dictionary<string, Action>();
            dictionary.Add(AS_ATTACHMENT, () =>
            {
                OnGetImageFromGallery?.Invoke(false, false);
            });
            dictionary.Add(AS_COVER, () =>
            {
                OnGetImageFromGallery?.Invoke(false, true);
            });

            _dialogService.ActionSheet(dictionary, TAKE_A_PHOTO);
            OnPresentCoverDialog?.Invoke();
            IsPhotoChanged = true;
        });

        /// <summary>
        /// Resets the fields and the selected challenge, then deletes the draft's stored cover and
        /// attachment files by id. Attachment ids are parsed with the Guid constructor, so a
        /// non-Guid id throws before anything is deleted.
        /// </summary>
        public ICommand ClearAllCommand => new MvxCommand(async () =>
        {
            Description = string.Empty;
            OnInfoSet?.Invoke(Description);
            IdeaTitle = string.Empty;
            CoverImagePath = string.Empty;
            CoverImageBase64 = null;
            AttachmentItemViewModels.Clear();
            ChallengeForPublish = null;
            await _imageFileService.DeleteCover(DraftIdea.Id, ChallengePhases.Ideate);
            var attachmentsToDelete = (DraftIdea?.Attachments);
            if (attachmentsToDelete != null && attachmentsToDelete.Count > 0)
            {
                var ids = attachmentsToDelete.Select(x => new Guid(x.Id)).ToList();
                await _imageFileService.DeleteAttachments(ids, ChallengePhases.Ideate);
            }
            DraftIdea?.Attachments?.Clear();
        });

        /// <summary>
        /// Whatever branch runs, the assignment after it leaves IsPhotoChanged true, so edit mode
        /// counts the removal as a change. The cover path and base64 are then emptied.
        /// </summary>
        public ICommand RemoveImageCommand => new MvxCommand(() =>
        {
            if (OriginalCoverUrl == null)
            {
                IsPhotoChanged = false;
            }
            else
            {
                IsPhotoChanged = true;
            }
            IsPhotoChanged = true;
            CoverImagePath = string.Empty;
            CoverImageBase64 = string.Empty;
            OnRemoveImage?.Invoke();
        });

        /// <summary>
        /// Snapshots the attachments, then passes the draft lists, the draft and the shared cache
        /// to the camera screen, which can add to that list.
        /// </summary>
        public ICommand ShowCameraCommand => new MvxCommand(async () =>
        {
            SetupCacheAttachments();
            var bundle = new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>,
                ObservableCollection<DraftIdeaCellViewModel>,
                ChallengeDetailsViewModel, GenericChallengeItem, ChallengePhases, List<AttachmentCellViewModel>>
                (Guid.Empty, null, DraftIdeas,
                null, DraftIdea, ChallengePhases.Ideate, UnSavedAttachments);
            await _navigationService.Navigate<CameraViewModel,
             Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, 
                 ObservableCollection<DraftIdeaCellViewModel>, 
                 ChallengeDetailsViewModel,
                 GenericChallengeItem, ChallengePhases, List<AttachmentCellViewModel>>>(bundle);
        });

        public ICommand ShowVoiceRecorderCommand => new MvxCommand(async () =>
        {
            SetupCacheAttachments();
            // The count is recorded before navigating, so attachments the recorder adds show up as
            // a count difference later.
            countAttachBefore = UnSavedAttachments.Count;
            var bundle = new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, 
                ChallengeDetailsViewModel, GenericChallengeItem, ChallengePhases, List<AttachmentCellViewModel>>
                (Guid.Empty, null, null,
                DraftIdea, ChallengePhases.Ideate, UnSavedAttachments);
            await _navigationService.Navigate<MicrophoneViewModel,
            Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>,
                ChallengeDetailsViewModel, GenericChallengeItem, ChallengePhases, List<AttachmentCellViewModel>>>(bundle);
        });

        public ICommand NavigateToRootCommand => new MvxCommand(async () =>
        {
            await _navigationService.Close(this, CancellationToken.None);
        });

        #endregion

        /// <summary>
        /// Empties the previous cache list before replacing it with a fresh copy of the current
        /// cells. Anyone still holding the old list reference also sees it emptied. BaseAttachments
        /// is filled only when it exists and is empty.
        /// </summary>
        private void SetupCacheAttachments()
        {
            if (UnSavedAttachments != null && UnSavedAttachments.Any())
            {
                UnSavedAttachments.Clear();
            }
            UnSavedAttachments = AttachmentItemViewModels.ToList();
            if (BaseAttachments != null && BaseAttachments.Count == 0)
            {
                foreach (var item in AttachmentItemViewModels)
                {
                    BaseAttachments.Add(item.Attachment);
                }
            }
        }

        private static readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// The services are stored for later use, and the collections start empty.
        /// HasMoreItemsToLoad starts true so the first paging call is allowed.
        /// </summary>
        public AddDraftIdeaViewModel(IMvxNavigationService navigationService, IDialogService dialogService, IImageFileService coverImageFileService, IConnectivityService connectivity, IDevice device, IAppService appService, IDraftIdeaService draftIdeaService, IChallengeService challengeServive, IUserProfileService userProfileService, IChallengeIdeaService challengeIdeaService, ICommonAttacmentService ideaFileService) : base(navigationService)
        {
            _userProfileService = userProfileService;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _imageFileService = coverImageFileService;
            _connectivity = connectivity;
            _device = device;
            _draftIdeaService = draftIdeaService;
            _challengeService = challengeServive;
            _challengeIdeaService = challengeIdeaService;
            _ideaFileService = ideaFileService;

            ChallengesForPublish = new ExtendedObservableCollection<ThinkItemCellViewModel>();
            AttachmentItemViewModels = new ExtendedObservableCollection<AttachmentCellViewModel>();
            BaseAttachments = new List<Models.Attachment>();
            HasMoreItemsToLoad = true;

        }

        /// <summary>
        /// Depends on Prepare having set DraftIdea. The originals are captured before the IdeaTitle
        /// and Description setters run, because those setters call UpdatePostEnabled, which
        /// compares against them.
        /// </summary>
        public override async Task Initialize()
        {
            var context = Mvx.IoCProvider.Resolve<IUserContext>();

            if (AddNewAttachmentTask != null)
                await AddNewAttachmentTask;

            OriginalDescription = DraftIdea.Description;
            OriginalTitle = DraftIdea.Title;
            IdeaTitle = DraftIdea.Title;
            
            _currentUser = await _userProfileService.GetUserInfoAsync(context.UID);
            if (_currentUser != null)
            {
                Avatar = _currentUser.ProfileImageUrl;
                Fullname = $"{_currentUser.FirstName} {_currentUser.LastName}";
                JobTitle = _currentUser.JobTitle;
            }

            if (DraftIdea.Description != null)
            {
                Description = DraftIdea.Description;
                OnInfoSet?.Invoke(Description);
            }

            // A pending cover file from MediaFileParams takes priority over the stored cover. For
            // the path, an empty CoverUrl falls back to OriginalCoverUrl.
            CoverImageBase64 = DraftIdea?.MediaFileParams?.FileRole == FileTypeRoles.Cover
                 ? DraftIdea.MediaFileParams.Data : DraftIdea?.CoverContent;

            CoverImagePath = DraftIdea?.MediaFileParams?.FileRole == FileTypeRoles.Cover
                ? DraftIdea.MediaFileParams.Uri.ToString() :
                (string.IsNullOrWhiteSpace(DraftIdea.CoverUrl) ? DraftIdea.OriginalCoverUrl : DraftIdea.CoverUrl);

            // A standalone draft shows the current user; a draft with a parent challenge shows its
            // creator.
            UserId = DraftIdea?.ParentChallenge == null ? _currentUser?.UserId : DraftIdea?.CreatorDetails?.Id.ToString();
            OnSetUserInfo?.Invoke(UserId);
            LoadAttachmets();
            // When Prepare created a new attachment, cached cells are merged in, skipping those
            // Contains already finds. Only when the cache is empty is NewAttachment itself added.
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

        }

        /// <summary>
        /// Requires DraftIdea.Attachments to be non-null. Each attachment is tagged Ideate and
        /// shown in edit mode. On Android the URL serves as the local path when it lies inside a
        /// fixed app files directory.
        /// </summary>
        private void LoadAttachmets()
        {
            foreach (var item in DraftIdea.Attachments)
            {
                item.Phase = ChallengePhases.Ideate;
                var attach = AttachmentCellViewModel.Create(item);
                attach.IsEditMode = true;
                if (_device.OS == OS.Android)
                    attach.LocalFilePath = (item.Url).Contains(@"/data/user/0/com.albevia.tid/files/") ? item.Url : item.LocalFilePath;
                else
                    attach.LocalFilePath = item.LocalFilePath;
                AttachmentItemViewModels.Add(attach);
            }
            OnInvalidateAttachments?.Invoke();
        }

        /// <summary>
        /// Runs before Initialize. An attachment-role media file increments AttachmentsCount and
        /// becomes NewAttachment. AttachFileSize is set first because CreateNewAttacment reads it
        /// for Size.
        /// </summary>
        public override void Prepare(Tuple<DraftIdeaListItemModel, ExtendedObservableCollection<DraftIdeaCellViewModel>> parameter)
        {
            base.Prepare(parameter);

            DraftIdea = parameter.Item1;
            DraftIdeasForEdit = parameter.Item2;
            FileParams = DraftIdea?.MediaFileParams;
            if (DraftIdea.MediaFileParams?.FileRole == FileTypeRoles.Attachment)
            {
                DraftIdea.AttachmentsCount++;
                AttachFileSize = DraftIdea.MediaFileParams.FileSize;
                NewAttachment = CreateNewAttacment(DraftIdea.Id.ToString(), DraftIdea.MediaFileParams);
            }
        }

        /// <summary>
        /// Ignores null or empty URLs, so an existing cover path is kept.
        /// </summary>
        public void SetCoverImageUrl(string imgUrl)
        {
            if (!string.IsNullOrEmpty(imgUrl))
            {
                CoverImagePath = imgUrl;
            }
        }

        /// <summary>
        /// Byte arrays are base64-encoded and strings are stored as they are; any other type leaves
        /// the cover data unchanged. On Android the path change is re-raised to refresh the view.
        /// </summary>
        public void SetFileParams(object imgData)
        {
            if (imgData != null && imgData is byte[])
            {
                CoverImageBase64 = Convert.ToBase64String(imgData as byte[]);
            }
            else if (imgData != null && imgData is string)
            {
                CoverImageBase64 = imgData as string;
            }
            if (_device.OS == OS.Android) RaisePropertyChanged(nameof(CoverImagePath));
        }

        /// <summary>
        /// A new draft needs only a non-empty title that is not the placeholder. An edit also needs
        /// a change in title, description, photo, attachments or cached attachment count. A
        /// selected publish challenge can override the result afterward.
        /// </summary>
        public void UpdatePostEnabled()
        {
            var isTitleDirty = IdeaTitle?.Trim() != TitlePlaceholder && !string.IsNullOrEmpty(IdeaTitle?.Trim());

            if (IsEdit)
            {
                var isTitleChanged = IdeaTitle?.Trim() != OriginalTitle;

                // Compares the texts after stripping markup and whitespace; the current text also
                // loses edge breaks first. For example, original "<p>Hi there</p>" and current
                // "<p>Hi  there</p><br>" both reduce to "Hithere", so they count as unchanged.
                var isDescriptionChanged = IsDescriptionFormattingChanged
                    || ((Description != null ? tagRegex.Replace(brRegex.Replace(Description, ""), "") : Description) != (OriginalDescription != null ? tagRegex.Replace(OriginalDescription, "") : OriginalDescription));
                var isAttachmentChanged = (isTitleChanged
                    || isDescriptionChanged || IsPhotoChanged || IsAttachmentsChanged) ||
                    (UnSavedAttachments != null && countAttachBefore != UnSavedAttachments.Count);
                IsPostEnabled = isTitleDirty && isAttachmentChanged;
            }
            else
            {
                IsPostEnabled = isTitleDirty;
            }
        }

        /// <summary>
        /// A file with the attachment role becomes a new edit-mode cell plus a model in
        /// BaseAttachments. Any other file is treated as the cover and stored on
        /// DraftIdea.MediaFileParams, which SaveAsDraftCommand later uploads.
        /// </summary>
        public async void SetFileData(FileParams fileData)
        {
            if (fileData != null && fileData.FileRole == FileTypeRoles.Attachment)
            {
                AttachFileBase64 = fileData.Data;
                AttachFilePath = fileData.FilePath;
                var attachment = CreateNewAttacment(DraftIdea.Id.ToString(), fileData);
                attachment.Attachment.FileName = fileData.Name ?? attachment.Attachment.FileName;
                attachment.IsEditMode = true;
                attachment.LocalFilePath = AttachFilePath;
                attachment.LocalFileUri = fileData.Uri;
                attachment.Attachment.Size = ((int)fileData.FileSize);
                DraftIdea.AttachmentsCount++;
                AttachmentItemViewModels.Add(attachment);
                BaseAttachments.Add(attachment.Attachment);
                fileData = null;
                OnInvalidateAttachments?.Invoke();
            }
            else
            {
                CoverImageBase64 = fileData.Data;
                if (_device.OS == OS.iOS)
                {
                    // On iOS, a file path containing "image_" is shown with the marker "Camera"
                    // instead of its URI.
                    CoverImagePath = fileData.FilePath.Contains("image_") ? "Camera" : fileData.Uri.ToString();
                }
                else
                {
                    CoverImagePath = fileData.Uri.ToString();
                }
                DraftIdea.CoverUrl = CoverImagePath;
                DraftIdea.MediaFileParams = fileData;
                FileParams = fileData;
                if (_device.OS == OS.Android) RaisePropertyChanged(nameof(CoverImagePath));
            }

        }
        /// <summary>
        /// When the file has no name, one is derived from its path and extension. A new Guid key
        /// identifies the attachment, and Size comes from AttachFileSize; SetFileData later
        /// overwrites it with the file's own size.
        /// </summary>
        private AttachmentCellViewModel CreateNewAttacment(string ideaId, FileParams file)
        {
            var fileName = string.IsNullOrWhiteSpace(file.Name) ? AttachmentsHelper.GetAttachmentName(file.FilePath, file.FileExtension) : file.Name;
            return AttachmentCellViewModel.Create(new ChallengeIdeaAttachment()
            {
                IdeaId = ideaId,
                Url = file.FilePath,
                Content = file.Data,
                Key = Guid.NewGuid().ToString(),
                FileName = fileName,
                Size = ((int)AttachFileSize),
                Phase = ChallengePhases.Ideate,
                MultipartContent = file.MultipartContent,
            });
        }

        /// <summary>
        /// Normalizes the description first, then creates a draft with no challenge, mapping a
        /// placeholder description to null. Returns whatever the service returns.
        /// </summary>
        public async Task<DraftIdeaListItemModel> AddDraftIdea()
        {
            CleanInformation();
            var draftIdea = new DraftIdeaModel
            {
                Title = string.IsNullOrEmpty(IdeaTitle) ? null : IdeaTitle.Trim(),
                Description = Description == Placeholder ? null : Description?.Trim(),
                ChallengeId = null,
                RowVersion = new byte[] { 1, 0, 0, 0, 0, 0, 0, 0 },
                Tags = new List<IdNamePairModel> { }
            };

            var result = await _draftIdeaService.AddNewItemAsync(draftIdea);

            return result != null ? result : null;

        }

        /// <summary>
        /// Writes the edits into DraftIdea itself and sends it to the service. The caller's cell at
        /// the same index is replaced by one built from the result, keeping the old
        /// ParentViewModel. An analytics event records the id and whether the cover changed.
        /// </summary>
        public async Task<DraftIdeaListItemModel> UpdateDraftIdea()
        {
            CleanInformation();

            var formattedDescription = Description?.Trim();
            DraftIdea.Title = string.IsNullOrEmpty(IdeaTitle) ? null : IdeaTitle.Trim();
            DraftIdea.Description = Description == Placeholder ? null : formattedDescription;
            DraftIdea.CoverUrl = CoverImagePath;

            var result = await _draftIdeaService.UpdateItemAsync(DraftIdea);
            if (DraftIdeasForEdit != null)
            {
                var itemToreplace = DraftIdeasForEdit.FirstOrDefault(x => x.Idea.Id == DraftIdea.Id);
                var indexTReplace = DraftIdeasForEdit.IndexOf(itemToreplace);
                if (indexTReplace != -1)
                {
                    DraftIdeasForEdit.RemoveAt(indexTReplace);
                    var newItem = DraftIdeaCellViewModel.Create(itemToreplace.ParentViewModel, result);
                    DraftIdeasForEdit.Insert(indexTReplace, newItem);
                }
            }
            _analyticProvider.Log("Challenge item updated", new Dictionary<string, string> { { "Challenge item Id", DraftIdea.Id.ToString() }, { "Cover changed", IsPhotoChanged.ToString() } });

            return result;
        }

        /// <summary>
        /// On iOS it removes the literal "&lt;{decimal}.&gt;" token and NS brace groups and turns
        /// newlines into "&lt;br&gt;". On every platform it trims edge breaks and spaces, so "
        /// &lt;br&gt;Idea&lt;br&gt; " becomes "Idea", and a lone "&lt;p&gt;&lt;/p&gt;" becomes
        /// empty. Each assignment reruns UpdatePostEnabled.
        /// </summary>
        private void CleanInformation()
        {
            if (_device.OS == OS.iOS && !string.IsNullOrEmpty(Description))
            {
                Description = Description.Replace("<{decimal}.>", "");
                Description = attributesRegex.Replace(Description, "");
                Description = Description.Replace("\n", "<br>");
            }
            var edgeBreaksRegex = new Regex("(^(<br>| ){0,})|((<br>| ){0,}$)");
            if (!string.IsNullOrEmpty(Description))
            {
                Description = edgeBreaksRegex.Replace(Description, "");
            }
            if (Description == "<p></p>")
            {
                Description = string.Empty;
            }
        }
    }
}
