/*
 * Drives the screen where a user writes a new suggestion for a challenge or edits an existing one.
 * It handles the title, the rich-text description, the cover image and the attachments. Prepare
 * receives the navigation tuple and Initialize fills the fields from the suggestion and the
 * current user's profile. PostCommand sends the text, closes the screen, and only then uploads the
 * cover and any new attachments. Attachment cells are copied into the static UnSavedAttachments
 * list, which the camera and voice-recorder screens receive and which later decides whether
 * attachments are uploaded. Mention and hashtag searches share one static semaphore, so only one
 * lookup runs at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Attachments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Mentions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Suggestion;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.DraftIdeas;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think
{
    /// <summary>
    /// Item1 of the navigation tuple is the challenge id, Item2 the challenge's list of item cells
    /// that is updated in place after posting, Item3 the challenge details view model, Item4 the
    /// suggestion being added or edited, and Item6 an attachment that has just been captured.
    /// </summary>
    public class AddSuggestionViewModel : BaseViewModel<Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, 
        ChallengeDetailsViewModel, SuggestionDetails, ChallengePhases, AttachmentCellViewModel>>
    {
        #region Static Properties

        public static ExtendedObservableCollection<DraftIdeaCellViewModel> DraftIdeasForEdit;
        public static bool IsSaveAsDraftStrategy { get; set; }

        #endregion

        #region Private & Protected Fields

        private readonly IChallengeSuggestionService _challengeSuggestionService;
        private readonly IChallengeSuggestionCoverService _challengeSuggestionCoverService;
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
        private Task AddNewAttachmentTask;

        public ObservableCollection<ChallengeItemCellViewModel> _challengeItemDetails;
        private UserHoverInfoModel _currentUser;
        public ChallengeDetailsViewModel _challengeDetailViewModel;
        public string OriginalDescription;
        public string OriginalTitle;
        public string OriginalCoverUrl;
        private bool isUploadedPhoto;

        /// <summary>
        /// Static, so one snapshot is shared by every instance and by the camera and microphone
        /// screens it is passed to. SetupCacheAttachments sets it; CancelCommand and AddAttachments
        /// reset it to null.
        /// </summary>
        public static List<AttachmentCellViewModel> UnSavedAttachments;
        /// <summary>
        /// Size of UnSavedAttachments when the voice recorder was opened, 0 until then.
        /// ViewAppearing, UpdatePostEnabled and AddAttachments compare the current count with it to
        /// detect added attachments.
        /// </summary>
        private int countAttachBefore;
        private const string AsCover = "As Cover";
        private const string AsAttachment = "As Attachment";
        private const string TakeAPhoto = "Take a Photo";

        public FileParams _coverFileParams;
        public FileParams _fileParams;
        /// <summary>
        /// Static with a count of 1, so the mention and hashtag searches of all instances run one
        /// after another and never fill their result lists at the same time.
        /// </summary>
        private static readonly SemaphoreSlim _semaphore = new SemaphoreSlim(initialCount: 1, maxCount: 1);
        private bool _isSearchEnable;
        private bool _isLoadingData;
        private bool _isNoSearchResultHidden;
        private bool _everythingIsOk;
        private bool _isZeroStateHidden;
        private bool _isPhotoChanged;
        private bool _isAttachmentsChanged;
        private bool _isPostEnabled;
        private string _avatar;
        private string _fullname;
        private string _userId;
        private string _jobTitle;
        private string _description;
        private string _title;
        private string _coverImagePath;
        private string _coverImageBase64;
        private string _mentionSearchKey;
        private string _tagSearchKey;
        /// <summary>
        /// Matches a leading run and a trailing run of "&lt;br&gt;" or spaces. For example,
        /// "&lt;br&gt; hi &lt;br&gt;" becomes "hi".
        /// </summary>
        private Regex brRegex = new Regex(@"(^(<br>| ){0,})|((<br>| ){0,}$)");
        /// <summary>
        /// Matches one brace-delimited block with no nested braces that contains "NS" anywhere
        /// inside it, such as "{NSFont x}". CleanInformation removes such blocks from iOS text.
        /// </summary>
        private Regex attributesRegex = new Regex(@"{[^{}]*(NS){1}[^{}]*}");
        /// <summary>
        /// Matches any single markup tag or any single whitespace character. Removing all matches
        /// reduces "&lt;p&gt;a b&lt;/p&gt;" to "ab", so descriptions can be compared by their
        /// visible characters only.
        /// </summary>
        private Regex tagRegex = new Regex(@"<[^<>]{0,}>|\s");
        /// <summary>
        /// Re-entrancy flag for PostCommand. It is set before the save starts and cleared only
        /// after an error or after the attachment upload finishes, so repeated taps during that
        /// time are ignored.
        /// </summary>
        private bool _isSavePostTapped;

        #endregion

        #region Private & Protected Properties

        public Guid ChallengeID { get; set; }
        public ExtendedObservableCollection<UserProfileShortModel> SearchUsers { get; private set; }
        public ExtendedObservableCollection<HashTagModel> SearchTags { get; private set; }
        public SuggestionDetails Suggestion { get; set; }

        public event Action<string> OnSetUserInfo;
        public event Action<string> OnInfoSet;
        public event Action<bool, bool> OnGetImageFromGallery;
        public event Action OnRemoveImage;
        public event Action OnPresentCoverDialog;
        public event Action OnInvalidateAttachments;

        public bool IsDescriptionFormattingChanged { get; set; }
        #endregion

        #region Public Properties

        public ExtendedObservableCollection<AttachmentCellViewModel> AttachmentItemViewModels { get; private set; }
        public List<Attachment> BaseAttachments { get; set; }

        public bool HasMoreItemsToLoad { get; private set; }

        public AttachmentCellViewModel NewAttachment { get; set; }

        public AttachingMode AttachMode { get; set; }

        public FileParams CoverFileParams
        {
            get => _coverFileParams;
            set
            {
                SetProperty(ref _coverFileParams, value);
            }
        }

        public FileParams FileParams
        {
            get => _fileParams;
            set
            {
                SetProperty(ref _fileParams, value);
            }
        }

        public bool IsSearchEnable
        {
            get => _isSearchEnable;
            set
            {
                SetProperty(ref _isSearchEnable, value);
            }

        }

        public bool IsLoadingData
        {
            get => _isLoadingData;
            set
            {
                SetProperty(ref _isLoadingData, value);
            }

        }

        public bool IsChallengesTableHidden
        {
            get => _isNoSearchResultHidden;
            set
            {
                SetProperty(ref _isNoSearchResultHidden, value);
            }

        }

        public bool EverythingIsOk
        {
            get => _everythingIsOk;
            set
            {
                SetProperty(ref _everythingIsOk, value);
            }

        }

        public bool IsZeroStateHidden
        {
            get => _isZeroStateHidden;
            set
            {
                SetProperty(ref _isZeroStateHidden, value);
            }

        }

        #endregion

        #region Public Constructors

        public AddSuggestionViewModel(IMvxNavigationService navigationService, IDialogService dialogService,
                                      IUserProfileService userProfileService, IChallengeSuggestionService challengeSuggestionService,
                                      IChallengeSuggestionCoverService challengeSuggestionCoverService, IImageFileService coverImageFileService,
                                      IRateProvider rateProvider, IConnectivityService connectivity, IDevice device, IMentionsService mentionsService, IHashTagsService hashTagsService, ICommonAttacmentService ideaSuggectionAttacmentService)
            : base(navigationService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _userProfileService = userProfileService;
            _challengeSuggestionService = challengeSuggestionService;
            _challengeSuggestionCoverService = challengeSuggestionCoverService;
            _imageFileService = coverImageFileService;
            _rateProvider = rateProvider;
            _connectivity = connectivity;
            _device = device;
            _mentionsService = mentionsService;
            _hashTagsService = hashTagsService;
            _ideaSuggectionAttacmentService = ideaSuggectionAttacmentService;
            SearchUsers = new ExtendedObservableCollection<UserProfileShortModel>();
            SearchTags = new ExtendedObservableCollection<HashTagModel>();
            AttachmentItemViewModels = new ExtendedObservableCollection<AttachmentCellViewModel>();
            BaseAttachments = new List<Attachment>();
        }

        #endregion

        #region Public Properties
        public string Title
        {
            get
            {
                if (IsEdit)
                {
                    return "Edit Post";
                }
                return "Add Information";
            }
        }


        public string BtnPostText
        {
            get
            {
                if (IsEdit)
                {
                    return "Save";
                }
                return "Post";
            }
        }


        public string Placeholder => "Type description and add @username";
        public string TitlePlaceholder => "Type Title";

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

        public bool IsPostEnabled
        {
            get => _isPostEnabled;
            set
            {
                SetProperty(ref _isPostEnabled, value);
            }
        }

        public string Avatar
        {
            get => _avatar;
            set
            {
                SetProperty(ref _avatar, value);
            }
        }

        public string Fullname
        {
            get => _fullname;
            set
            {
                SetProperty(ref _fullname, value);
            }
        }

        public string UserId
        {
            get => _userId;
            set
            {
                SetProperty(ref _userId, value);
            }
        }

        public string JobTitle
        {
            get => _jobTitle;
            set
            {
                SetProperty(ref _jobTitle, value);
            }
        }

        /// <summary>
        /// Each change of the description, the title or the cover path re-runs UpdatePostEnabled,
        /// so the post button follows every edit.
        /// </summary>
        public string Description
        {
            get => _description;
            set
            {
                SetProperty(ref _description, value);
                UpdatePostEnabled();
            }
        }

        public string IdeaTitle
        {
            get => _title;
            set
            {
                SetProperty(ref _title, value);
                UpdatePostEnabled();
            }
        }

        public string CoverImagePath
        {
            get => _coverImagePath;
            set
            {
                SetProperty(ref _coverImagePath, value);
                UpdatePostEnabled();
            }
        }

        public string CoverImageBase64
        {
            get => _coverImageBase64;
            set
            {
                SetProperty(ref _coverImageBase64, value);
            }
        }

        /// <summary>
        /// The setter starts LoadUsers without awaiting it, so SearchUsers is refilled some time
        /// after the key changes.
        /// </summary>
        public string MentionSearchKey
        {
            get => _mentionSearchKey;
            set
            {
                SetProperty(ref _mentionSearchKey, value);
                LoadUsers();
            }
        }

        /// <summary>
        /// As with mentions, LoadTags runs without being awaited and refills SearchTags when it
        /// completes.
        /// </summary>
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
        /// Edit mode is detected by a non-empty suggestion id, so Suggestion must be set before
        /// this is read. The setter ignores the value it is given and only raises a change
        /// notification.
        /// </summary>
        public bool IsEdit
        {
            get
            {
                return (Suggestion.Id != Guid.Empty);
            }

            set
            {
                RaisePropertyChanged(nameof(IsEdit));
            }
        }

        #endregion

        #region Load Users
        /// <summary>
        /// Fetches up to count mention candidates, 4 by default, for the current challenge and
        /// search key. Clear runs before notifications are suppressed, so the view sees the list
        /// empty out, and the items that follow are added without a notification for each one.
        /// Errors are logged and leave the list cleared or unchanged.
        /// </summary>
        private async Task LoadUsers(int count = 4)
        {
            try
            {
                await _semaphore.WaitAsync();
                var models = await _mentionsService.GetMentions(ChallengeID.ToString(), MentionSearchKey, count);
                SearchUsers.Clear();
                SearchUsers.SupressNotification = true;
                foreach (var model in models)
                {
                    SearchUsers.Add(model);
                }
                SearchUsers.SupressNotification = false;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        #endregion

        #region Load Tags
        /// <summary>
        /// Same pattern as LoadUsers, but for hashtags matching TagSearchKey and with no result
        /// limit passed. It waits on the same semaphore, so a tag lookup waits for any mention
        /// lookup in progress.
        /// </summary>
        private async Task LoadTags()
        {
            try
            {
                await _semaphore.WaitAsync();
                var models = await _hashTagsService.GetHashTags(TagSearchKey);
                SearchTags.Clear();
                SearchTags.SupressNotification = true;
                foreach (var model in models)
                {
                    SearchTags.Add(model);
                }
                SearchTags.SupressNotification = false;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
            finally
            {
                _semaphore.Release();
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Each read of a command property builds a new MvxCommand. This one runs the post flow,
        /// then asks the view to show the cover dialog and marks the photo as changed.
        /// </summary>
        public System.Windows.Input.ICommand SelectTypeExecutionCommand => new MvxCommand(() =>
        {
            PostCommand?.Execute(null);
            OnPresentCoverDialog?.Invoke();
            IsPhotoChanged = true;
        });

        /// <summary>
        /// Does nothing until the user profile has loaded in Initialize and UpdatePostEnabled has
        /// enabled posting. A failed add or update hides the loader, frees the flag and leaves the
        /// screen open for another try.
        /// </summary>
        public System.Windows.Input.ICommand PostCommand => new MvxCommand(async () =>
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

            try
            {
                if (IsEdit)
                {
                    await UpdateChallengeItem();
                }
                else
                {
                    await AddChallengeItem();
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

            _analyticProvider.Log("Challenge item posted",
                new Dictionary<string, string>
                {
                    { "Challenge Id", ChallengeID.ToString() },
                    { "Phase", ChallengePhases.Learn.ToString() },
                    { "Cover added", isUploadedPhoto.ToString()}
                }
            );

            // The screen closes before the cover and attachments are uploaded, so those uploads
            // continue after navigation. They use Suggestion.Id, which AddChallengeItem has
            // already replaced with the id of the newly created suggestion.
            await _navigationService.Close(this);

            // CoverFileParams wins when it is set. FileParams may hold the last attachment picked,
            // because SetFileData stores files of every role there, so the role is checked before
            // uploading a cover.
            var coverParams = CoverFileParams ?? FileParams;
            if (coverParams != null)
            {
                if (coverParams?.FileRole == FileTypeRoles.Cover)
                {
                    await AddCover(coverParams, Suggestion.Id);
                }
            }
            // The attachment cells are copied again just before upload, so AddAttachments compares
            // the final count with countAttachBefore. Example: two new attachments and no recorder
            // visit gives 2 against 0, so the upload runs.
            SetupCacheAttachments();
            // ConfigureAwait(false) lets the rest of this handler, the rate request and the flag
            // reset, continue off the captured context.
            await AddAttachments(Suggestion.Id.ToString(), BaseAttachments).ConfigureAwait(false);
            _rateProvider.RequesForRate();
            this._isSavePostTapped = false;
        });

        #region Payload Logic

        /// <summary>
        /// Uploads the picked cover for the Learn phase. When the service returns a cover, its
        /// OriginalUrl goes into both URL fields of the suggestion and into CoverImagePath, which
        /// also re-runs UpdatePostEnabled.
        /// </summary>
        public async Task AddCover(FileParams param, Guid ideaOrSuggestionId)
        {
            var createdCover = await _imageFileService.AddCover(param, ideaOrSuggestionId, ChallengePhases.Learn);
            if (createdCover != null)
            {
                Suggestion.CoverUrl = createdCover.OriginalUrl;
                Suggestion.OriginalCoverUrl = createdCover.OriginalUrl;
                CoverImagePath = createdCover.OriginalUrl;
            }
        }

        /// <summary>
        /// Runs only when a snapshot exists and its size differs from countAttachBefore. The
        /// snapshot is reset to null before the upload starts, and the whole given list is sent.
        /// Returned attachments are appended to the suggestion, and the cells are rebuilt from it.
        /// </summary>
        private async Task AddAttachments(string ideaOrSuggestionId, List<Attachment> attacments)
        {
            if (UnSavedAttachments != null && countAttachBefore != UnSavedAttachments.Count)
            {
                UnSavedAttachments = null;
                var ideaAttachments = await _ideaSuggectionAttacmentService.AddAttachmetsAsync(ideaOrSuggestionId, attacments, ChallengePhases.Learn);
                if (ideaAttachments != null && ideaAttachments.Count > 0)
                {
                    Suggestion.Attachments.AddRange(ideaAttachments);
                }
                LoadAttachmets();
            }
        }

        #endregion

        /// <summary>
        /// Drops the shared snapshot so that the next screen does not pick up attachments that were
        /// never saved.
        /// </summary>
        public System.Windows.Input.ICommand CancelCommand => new MvxCommand(async () =>
        {
            UnSavedAttachments = null;
            await _navigationService.Close(this);
        });

        /// <summary>
        /// Offers two choices. Both raise OnGetImageFromGallery with true as the first argument,
        /// where TakePhotoCommand passes false; the second argument is true only for the cover
        /// choice. IsPhotoChanged is set as soon as the sheet opens, whatever the user picks.
        /// </summary>
        public System.Windows.Input.ICommand AddPhotoCommand => new MvxCommand(() =>
        {          
            var actions = new Dictionary<string, Action>();           
            actions.Add(AsAttachment, () =>               
            {
                OnGetImageFromGallery?.Invoke(true, false);
            });
            actions.Add(AsCover, () =>
            {
                OnGetImageFromGallery?.Invoke(true, true);
            });

            _dialogService.ActionSheet(actions, "Add Photo", -1);
            OnPresentCoverDialog?.Invoke();
            IsPhotoChanged = true;
        });

        public System.Windows.Input.ICommand TakePhotoCommand => new MvxCommand(() =>
        {
            var actions = new Dictionary<string, Action>();
            actions.Add(AsAttachment, () =>
            {
                OnGetImageFromGallery?.Invoke(false, false);
            });
            actions.Add(AsCover, () =>
            {
                OnGetImageFromGallery?.Invoke(false, true);
            });
            _dialogService.ActionSheet(actions, TakeAPhoto, -1);
            OnPresentCoverDialog?.Invoke();
            IsPhotoChanged = true;
        });

        /// <summary>
        /// Empties the local fields, each of which re-runs UpdatePostEnabled, and pushes the empty
        /// description to the view. It then deletes the stored cover and every stored attachment of
        /// the suggestion. new Guid throws a FormatException for an attachment id that is not a
        /// valid GUID string.
        /// </summary>
        public System.Windows.Input.ICommand ClearAllCommand => new MvxCommand(async () =>
        {
            Description = string.Empty;
            OnInfoSet?.Invoke(Description);
            IdeaTitle = string.Empty;
            CoverImagePath = string.Empty;
            CoverImageBase64 = null;
            AttachmentItemViewModels.Clear();
            await _imageFileService.DeleteCover(Suggestion.Id, ChallengePhases.Learn);
            if (Suggestion.Attachments != null)
            {
                if (Suggestion.Attachments?.Count > 0)
                {
                    var ids = Suggestion.Attachments?.Select(x => new Guid(x.Id)).ToList();
                    await _imageFileService.DeleteAttachments(ids, ChallengePhases.Learn);
                }
            }
            Suggestion.Attachments.Clear();
        });

        /// <summary>
        /// Clears the local cover path first so the view updates, deletes the stored cover, and
        /// then nulls both cover URLs of the suggestion. Because IsPhotoChanged ends up true, an
        /// edit with a valid title becomes postable.
        /// </summary>
        public System.Windows.Input.ICommand RemoveImageCommand => new MvxCommand(async () =>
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
            Suggestion.CoverUrl = string.Empty;
            await _imageFileService.DeleteCover(Suggestion.Id, ChallengePhases.Learn);
            Suggestion.OriginalCoverUrl = null;
            Suggestion.CoverUrl = null;
            OnRemoveImage?.Invoke();
        });

        /// <summary>
        /// The current attachment cells are copied into the shared static list, and that same list
        /// instance is handed to the camera screen along with the challenge context. The draft
        /// collection slot is passed as null.
        /// </summary>
        public System.Windows.Input.ICommand ShowCameraCommand => new MvxCommand(async () =>
        {
            SetupCacheAttachments();
            var cameraParams = new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>,
                              ObservableCollection<DraftIdeaCellViewModel>, ChallengeDetailsViewModel, GenericChallengeItem,
                              ChallengePhases, List<AttachmentCellViewModel>>(
                              ChallengeID, _challengeItemDetails, null, _challengeDetailViewModel, Suggestion, ChallengePhases.Learn, UnSavedAttachments);

            await _navigationService.Navigate<CameraViewModel, Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>,
                ObservableCollection<DraftIdeaCellViewModel>, ChallengeDetailsViewModel, GenericChallengeItem,
                ChallengePhases, List<AttachmentCellViewModel>>>(cameraParams);
        });

        /// <summary>
        /// Also records the attachment count before leaving. Example: 2 cells gives
        /// countAttachBefore = 2; if the shared list holds 3 when this screen reappears,
        /// ViewAppearing and UpdatePostEnabled treat the attachments as changed.
        /// </summary>
        public System.Windows.Input.ICommand ShowVoiceRecorderCommand => new MvxCommand(async () =>
        {
            SetupCacheAttachments();
            countAttachBefore = UnSavedAttachments.Count;
            var recorderParams = new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>,
                              ChallengeDetailsViewModel, GenericChallengeItem,
                              ChallengePhases, List<AttachmentCellViewModel>>(
                              ChallengeID, _challengeItemDetails, _challengeDetailViewModel, Suggestion, ChallengePhases.Learn, UnSavedAttachments);

            await _navigationService.Navigate<MicrophoneViewModel, Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>,
                ChallengeDetailsViewModel, GenericChallengeItem,
                ChallengePhases, List<AttachmentCellViewModel>>>(recorderParams);
        });

        /// <summary>
        /// Clear empties the old list instance, which other screens may still hold, and the static
        /// field then points to a new list built from the current cells.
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
        /// Relies on Prepare having set Suggestion. It awaits any pending attachment task before
        /// reading the suggestion.
        /// </summary>
        public async override Task Initialize()
        {
            var _userContext = Mvx.IoCProvider.Resolve<IUserContext>();
            if (AddNewAttachmentTask != null)
            {
                await AddNewAttachmentTask;
            }

            // The original title and description must be stored before IdeaTitle and Description
            // are assigned. Both setters run UpdatePostEnabled, which compares against these
            // originals in edit mode.
            OriginalDescription = Suggestion.Description;
            OriginalTitle = Suggestion.Title;
            IdeaTitle = Suggestion.Title;


            // Posting stays blocked if this lookup returns null, because PostCommand requires
            // _currentUser.
            _currentUser = await _userProfileService.GetUserInfoAsync(_userContext.UID);

            if (_currentUser != null)
            {
                Avatar = _currentUser.ProfileImageUrl;
                Fullname = $"{_currentUser.FirstName} {_currentUser.LastName}";
                JobTitle = _currentUser.JobTitle;
            }
            if (Suggestion.Description != null)
            {
                Description = Suggestion.Description;
                OnInfoSet?.Invoke(Description);
            }

            // A freshly picked file with the Cover role takes precedence over the suggestion's
            // stored cover. For the path, a blank CoverUrl falls back to OriginalCoverUrl.
            CoverImageBase64 = Suggestion?.MediaFileParams?.FileRole == FileTypeRoles.Cover ? 
                                                                                        Suggestion.MediaFileParams.Data : Suggestion?.CoverContent;
            CoverImagePath = Suggestion?.MediaFileParams?.FileRole == FileTypeRoles.Cover ? Suggestion?.MediaFileParams?.Uri.ToString() :
                (string.IsNullOrWhiteSpace(Suggestion.CoverUrl) ? Suggestion.OriginalCoverUrl : Suggestion.CoverUrl);
            // The creator's id is shown when the suggestion has a parent challenge; otherwise the
            // current user's id is shown.
            UserId = Suggestion?.ParentChallenge != null ? Suggestion.CreatorDetails.Id.ToString() : _currentUser?.UserId;

            OnSetUserInfo?.Invoke(UserId);
            LoadAttachmets();
            // When a captured attachment was passed in, cached cells missing from the rebuilt list
            // are merged back in, each one also added to BaseAttachments for upload. The new
            // attachment is added on its own only when there is no cache.
            if (NewAttachment != null)
            {
                if (UnSavedAttachments != null && UnSavedAttachments.Any())
                {
                    foreach (var att in UnSavedAttachments)
                    {
                        if (!AttachmentItemViewModels.Contains(att))
                        {
                            AttachmentItemViewModels.Add(att);
                            BaseAttachments.Add(att.Attachment);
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
        /// Runs before Initialize. A null item list becomes an empty collection, so later inserts
        /// never hit null. Any existing or picked cover path sets IsPhotoChanged, which in edit
        /// mode lets a valid title enable posting.
        /// </summary>
        public override void Prepare(Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, 
            ChallengeDetailsViewModel, SuggestionDetails, ChallengePhases, AttachmentCellViewModel> parameter)
        {
            base.Prepare(parameter);
            ChallengeID = parameter.Item1;
            _challengeItemDetails = parameter.Item2 ?? new ObservableCollection<ChallengeItemCellViewModel>();
            _challengeDetailViewModel = parameter.Item3;
            Suggestion = parameter.Item4;
            NewAttachment = parameter.Item6;
            FileParams = Suggestion?.MediaFileParams;
            CoverImagePath = Suggestion?.MediaFileParams?.FileRole == FileTypeRoles.Cover ? 
                        Suggestion?.MediaFileParams.Uri.ToString() : Suggestion.CoverUrl;
            CoverImageBase64 = Suggestion?.MediaFileParams?.FileRole == FileTypeRoles.Cover ?
                        Suggestion?.MediaFileParams.Data : Suggestion.CoverContent;
            if (!string.IsNullOrWhiteSpace(CoverImagePath))
            {
                IsPhotoChanged = true;
            }
        }

        /// <summary>
        /// Runs again when the user returns from the camera or recorder. A change in the shared
        /// list's size, with a missing list counted as 0, re-evaluates the post button.
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            int countAttachAfter = UnSavedAttachments != null ? UnSavedAttachments.Count : 0; ;
            if (countAttachBefore != countAttachAfter)
            {
                UpdatePostEnabled();
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds every cell from Suggestion.Attachments, so cells added only locally are
        /// dropped. Each rebuilt cell is set to the Learn phase and edit mode and keeps its local
        /// file path.
        /// </summary>
        private void LoadAttachmets()
        {
            AttachmentItemViewModels.Clear();

            foreach (var attachment in Suggestion.Attachments)
            {
                var attachmentViewModel = AttachmentCellViewModel.Create(attachment);
                attachmentViewModel.Attachment.Phase = ChallengePhases.Learn;
                attachmentViewModel.IsEditMode = true;
                attachmentViewModel.LocalFilePath = attachment.LocalFilePath;
                AttachmentItemViewModels.Add(attachmentViewModel);
            }

            OnInvalidateAttachments?.Invoke();
        }

        #region Posting Challenges
        /// <summary>
        /// Cleans and trims the description, then sends the update. A description equal to the
        /// placeholder is sent as null, and an empty title is sent as null. The matching cell is
        /// replaced at the same index with a fresh one that keeps the old LinkedIdeas.
        /// </summary>
        public async Task UpdateChallengeItem()
        {
            CleanInformation();
            var userInput = Description?.Trim();
            Suggestion.Title = string.IsNullOrEmpty(IdeaTitle) ? null : IdeaTitle.Trim();
            Suggestion.Description = Description == Placeholder ? null : userInput;
            await _challengeSuggestionService.UpdateItemAsync(Suggestion);
            // If no cell has this id, current is null and IndexOf returns -1, which leads to the
            // insert branch below.
            var current = _challengeItemDetails.FirstOrDefault(x => x.ChallengeItem.Id == Suggestion.Id);
            var indexOfItem = _challengeItemDetails.IndexOf(current);
            if (indexOfItem != -1)
            {
                _challengeItemDetails.RemoveAt(indexOfItem);
                var newModel = ChallengeItemCellViewModel.Create(_challengeDetailViewModel, _navigationService, Suggestion);
                newModel.CoverImageBase64 = CoverImageBase64;
                newModel.CoverUrl = CoverImagePath;
                newModel.IsLoaded = true;
                newModel.LinkedIdeas = current.LinkedIdeas;
                _challengeItemDetails.Insert(indexOfItem, newModel);
            }
            else
            {
                // hack: for new item may not load yet when we update this for first time
                var newModel = ChallengeItemCellViewModel.Create(_challengeDetailViewModel, _navigationService, Suggestion);
                newModel.CoverImageBase64 = CoverImageBase64;
                newModel.CoverUrl = CoverImagePath;
                newModel.Idea.CreatorDetails.FirstName = _currentUser.FirstName;
                newModel.Idea.CreatorDetails.LastName = _currentUser.LastName;
                newModel.Idea.CreatorDetails.JobTitle = _currentUser.JobTitle;
                _challengeItemDetails.Insert(0, newModel);
            }
            _analyticProvider.Log("Challenge item updated",
                new Dictionary<string, string>
                {
                    { "Challenge Id", ChallengeID.ToString() },
                    { "Challenge item Id", Suggestion.Id.ToString() },
                    { "Phase", ChallengePhases.Learn.ToString() },
                    { "Cover changed", IsPhotoChanged.ToString() }
                }
            );
        }

        /// <summary>
        /// Suggestion is replaced with the server's copy here. Later steps of PostCommand depend on
        /// this, because they use its new id for the cover and attachment uploads.
        /// </summary>
        public async Task AddChallengeItem()
        {
            CleanInformation();
            var posted = await PostInfo();
            Suggestion = posted;
            Suggestion.CreatorDetails.ProfileImageUrl = posted.CreatorDetails.AvatarUrl;
            var newModel = ChallengeItemCellViewModel.Create(_challengeDetailViewModel, _navigationService, posted);
            newModel.CoverImageBase64 = CoverImageBase64;
            newModel.CoverUrl = CoverImagePath;
            newModel.IsLoaded = true;
            // When any pinned item exists the new cell goes to index 1; otherwise it goes to index
            // 0. Example: a list headed by a pinned item gets the new post second.
            var pinnedItems = _challengeItemDetails.FirstOrDefault(cid => cid.ChallengeItem.IsPinned);
            if (pinnedItems == null)
            {
                _challengeItemDetails.Insert(0, newModel);
            }
            else
            {
                _challengeItemDetails.Insert(1, newModel);
            }
        }
        #endregion

        public System.Windows.Input.ICommand NavigateToRootCommand => new MvxCommand(async () =>
        {
            await _navigationService.Close(this);
        });

        /// <summary>
        /// Each assignment to Description re-runs UpdatePostEnabled. On iOS the literal text
        /// "&lt;{decimal}.&gt;" and the brace blocks matched by attributesRegex are removed, and
        /// newlines become "&lt;br&gt;". On every platform leading and trailing "&lt;br&gt;" or
        /// spaces are trimmed, and a lone "&lt;p&gt;&lt;/p&gt;" becomes empty.
        /// </summary>
        private void CleanInformation()
        {
            if (_device.OS == OS.iOS && !string.IsNullOrEmpty(Description))
            {
                Description = Description.Replace("<{decimal}.>", "");
                Description = attributesRegex.Replace(Description, "");
                Description = Description.Replace("\n", "<br>");
            }
            // This local regex has the same pattern as the field and hides it within this method.
            Regex brRegex = new Regex(@"(^(<br>| ){0,})|((<br>| ){0,}$)");
            if (!string.IsNullOrEmpty(Description))
            {
                Description = brRegex.Replace(Description, "");
            }
            if (Description == "<p></p>")
            {
                Description = string.Empty;
            }

        }

        /// <summary>
        /// Creates the suggestion with no attachments, no cover and no tags; the cover and
        /// attachments are uploaded afterwards in PostCommand. The creator details in the result
        /// are filled from the cached profile. new Guid throws if the profile's UserId is not a
        /// valid GUID string.
        /// </summary>
        private async Task<SuggestionDetails> PostInfo()
        {
            var userInput = Description?.Trim();
            var atts = new List<AttachmentModel>();
            Models.v2.Think.Suggestion.SuggestionModel suggestion = new Models.v2.Think.Suggestion.SuggestionModel
            {
                Title = string.IsNullOrEmpty(IdeaTitle) ? null : IdeaTitle.Trim(),
                Description = Description == Placeholder ? null : userInput,
                ChallengeId = ChallengeID,
                Attachments = atts,
                Cover = null,
                ImgUrl = string.Empty,
                RowVersion = null,
                Tags = new List<IdNamePairModel>()
            };

            var addedItem = await _challengeSuggestionService.AddNewItemAsync(suggestion);
            addedItem.CreatorDetails.FirstName = _currentUser.FirstName;
            addedItem.CreatorDetails.LastName = _currentUser.LastName;
            addedItem.CreatorDetails.JobTitle = _currentUser.JobTitle;
            addedItem.CreatorDetails.AvatarUrl = _currentUser.ProfileImageUrl;
            addedItem.CreatorDetails.Email = _currentUser.Email;
            addedItem.CreatorDetails.Id = new Guid(_currentUser.UserId);
            return addedItem;
        }

        #region Logic
        /// <summary>
        /// A title is valid when it is non-empty after trimming and differs from the placeholder.
        /// Outside edit mode, validity alone enables posting. In edit mode something must also have
        /// changed: the title, the description text or its formatting, the photo, the attachment
        /// flag, or the attachment count. Example: an original "&lt;p&gt;Hi there&lt;/p&gt;" and a
        /// current "&lt;br&gt;&lt;p&gt;Hi  there&lt;/p&gt;" both reduce to "Hithere", so the
        /// description counts as unchanged.
        /// </summary>
        public void UpdatePostEnabled()
        {
            string titlecheck = IdeaTitle != null ? this.IdeaTitle.Trim() : IdeaTitle;
            string descrCheck = Description != null ? tagRegex.Replace(brRegex.Replace(Description, ""), "") : Description;
            string desrDescr = OriginalDescription != null ? tagRegex.Replace(OriginalDescription, "") : OriginalDescription;

            bool isValid = titlecheck != TitlePlaceholder && !string.IsNullOrEmpty(titlecheck);

            if (IsEdit)
            {
                // The trimmed title is compared with the untrimmed original, so a stored title
                // with surrounding spaces counts as changed.
                bool isTitleChanged = titlecheck != OriginalTitle;
                bool isDescriptionChanged = IsDescriptionFormattingChanged || descrCheck != desrDescr;
                bool isChanged = isTitleChanged || isDescriptionChanged;

                bool isAttachmentChanged = false;
                if (UnSavedAttachments != null)
                {
                    isAttachmentChanged = countAttachBefore != UnSavedAttachments.Count;
                }

                bool eventCanBeTurnedON = isChanged || IsPhotoChanged || IsAttachmentsChanged || isAttachmentChanged;
                IsPostEnabled = isValid && eventCanBeTurnedON;
            }
            else
            {
                IsPostEnabled = isValid;
            }
        }
        #endregion

        public string GetCoverPath()
        {
            return _imageFileService.GetCoverFilePath(Suggestion.Id.ToString());
        }

        public string GetAttachmetPath(string ideaSuggestionId, MediaTypes type)
        {
            return _imageFileService.GetAttachmentFilePath(ideaSuggestionId, type);
        }

        /// <summary>
        /// Ignores a null file or one without data. FileParams is set for every role, but only a
        /// file with the Cover role updates the cover fields; any other file becomes a new local
        /// attachment cell, raises the suggestion's attachment count and asks the view to refresh.
        /// </summary>
        public void SetFileData(FileParams fileData)
        {
            if (fileData != null && fileData?.Data != null)
            {
                FileParams = fileData;
                if (fileData.FileRole == FileTypeRoles.Cover)
                {
                    CoverFileParams = fileData;
                    CoverImageBase64 = fileData.Data;
                    CoverImagePath = fileData.Uri.ToString();

                }
                else
                {
                    var newAttacment = CreateNewAttacment(Suggestion.Id.ToString(), fileData);
                    newAttacment.Attachment.FileName = fileData.Name ?? newAttacment.Attachment.FileName;
                    newAttacment.IsEditMode = true;
                    newAttacment.LocalFilePath = fileData.FilePath;
                    newAttacment.LocalFileUri = fileData.Uri;

                    Suggestion.AttachmentsCount++;

                    AttachmentItemViewModels.Add(newAttacment);

                    fileData = null;

                    OnInvalidateAttachments?.Invoke();
                }
            }
        }

        /// <summary>
        /// Uses the file's own name when it has one, and otherwise builds one from its path and
        /// extension. A new random Key is assigned. The attachment is also added to
        /// BaseAttachments, which PostCommand passes to AddAttachments for upload.
        /// </summary>
        private AttachmentCellViewModel CreateNewAttacment(string suggestionId, FileParams file)
        {
            var name = string.IsNullOrWhiteSpace(file.Name)
                    ? AttachmentsHelper.GetAttachmentName(file.FilePath, file.FileExtension)
                    : file.Name;

            var newAttachment = AttachmentCellViewModel.Create(new ChallengeSuggestionAttachment
            {
                SuggestionId = suggestionId,
                Url = file.FilePath,
                Content = file.Data,
                Key = Guid.NewGuid().ToString(),
                FileName = name,
                Size = (int)file.FileSize,
                MultipartContent = file.MultipartContent
            });
            BaseAttachments.Add(newAttachment.Attachment);
            return newAttachment;
        }
    }
}
