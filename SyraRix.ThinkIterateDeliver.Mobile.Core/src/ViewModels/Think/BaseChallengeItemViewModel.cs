/*
 * Wraps one challenge item, a suggestion or an idea, for binding: its title, description, relative
 * date and cover URL, the cover download progress, and commands to open the cover full screen,
 * edit it or delete it. Opening the cover builds a cover record from the item's original cover
 * URL. It opens a cached file stored under the item id and a derived file name, or downloads the
 * file with progress when online. Progress events from the shared image file service reach this
 * instance through SetProgress, subscribed in the constructor. The commands reach the parent
 * details view model through the ChallengeItemCellViewModel subtype; that parent owns the busy
 * flag, the item list and the actual deletion.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Suggestion;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think
{
    public class BaseChallengeItemViewModel : BaseViewModel
    {
        /// <summary>
        /// The item being shown; the cover and edit code treat it as either SuggestionDetails or
        /// IdeaExtendedDetails.
        /// </summary>
        protected GenericChallengeItem _challengeItem;

        protected readonly IMvxNavigationService _navigationService;
        protected readonly IUserDialogs _userDialogs;
        protected readonly IChallengeIdeaService _challengeIdeaService;
        protected readonly IChallengeIdeaCoverService _challengeIdeaCoverService;
        protected readonly IChallengeSuggestionCoverService _challengeSuggestionCoverService;
        protected readonly IImageFileService _coverImageFileService;
        protected readonly IUserContext _userContext;
        protected readonly IConnectivityService _connectivityService;
        protected readonly IDialogService _alertService;

        /// <summary>
        /// Read by IsIdea and by the linked-idea check in DeleteChallengeItem; while null, the item
        /// is treated as a post rather than an idea.
        /// </summary>
        protected GenericChallengeItem _idea;

        /// <summary>
        /// Local cover path that CoverUrl falls back to when the item's own cover URL is an empty
        /// string.
        /// </summary>
        private string _localCoverUrl;
        private float _downloadingProgress;
        private bool _isLoaded;
        private string _coverImageBase64;
        private bool _isDownloadingImage;

        public virtual GenericChallengeItem ChallengeItem
        {
            get => _challengeItem;
            protected set => SetProperty(ref _challengeItem, value, "ChallengeItem");
        }

        /// <summary>
        /// Besides storing its dependencies, the constructor subscribes SetProgress to the image
        /// file service, so downloads reported by that service drive DownloadingProgress here.
        /// </summary>
        public BaseChallengeItemViewModel(IMvxNavigationService navigationService, IUserDialogs userDialogs, GenericChallengeItem challengeItem, IChallengeIdeaService challengeIdeaService,
                                            IChallengeIdeaCoverService challengeIdeaCoverService, IChallengeSuggestionCoverService challengeSuggestionCoverService,
                                            IImageFileService coverImageFileService, IUserContext userContext, IConnectivityService connectivityService, IDialogService dialogService) : base(navigationService)
        {
            _challengeItem = challengeItem;

            _navigationService = navigationService;
            _userDialogs = userDialogs;
            _challengeIdeaService = challengeIdeaService;
            _userContext = userContext;
            _coverImageFileService = coverImageFileService;
            _connectivityService = connectivityService;
            _challengeIdeaCoverService = challengeIdeaCoverService;
            _userDialogs = userDialogs;
            _alertService = dialogService;
            _challengeSuggestionCoverService = challengeSuggestionCoverService;

            _coverImageFileService.ProgressChangedEventHandler += SetProgress;
        }
        public GenericChallengeItem Idea => _idea;

        /// <summary>
        /// Formatted by the ToRelativeDate extension each time it is read; nothing caches the text.
        /// </summary>
        public string CreatedDate => ChallengeItem.CreatedDate.ToRelativeDate();

        /// <summary>
        /// The private setter writes straight into the model, so the change lives on the shared
        /// item object, then notifies bindings.
        /// </summary>
        public string Title
        {
            get => ChallengeItem.Title;
            private set
            {
                ChallengeItem.Title = value;
                RaisePropertyChanged(() => Title);
            }
        }
        public string Description
        {
            get => ChallengeItem.Description;
            private set
            {
                ChallengeItem.Description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        /// <summary>
        /// Maps onto the item's CoverUrl and raises no change notification. Assigning it, as
        /// OpenCoverIntoFullScreen does, replaces the URL held by the item.
        /// </summary>
        public string OriginalCoverUrl
        {
            get { return _challengeItem.CoverUrl; }
            set { _challengeItem.CoverUrl = value; }
        }
        public bool IsIdea => _idea != null;

        /// <summary>
        /// Raises a change for CoverUrl rather than for itself, because bindings read CoverUrl,
        /// which falls back to this value.
        /// </summary>
        public string LocalCoverURL
        {
            get { return _localCoverUrl; }
            set
            {
                _localCoverUrl = value;
                RaisePropertyChanged(() => CoverUrl);
            }
        }

        /// <summary>
        /// The getter prefers the local file only when the item's cover URL is exactly an empty
        /// string. With "" and a local path "/c.jpg" it returns "/c.jpg". A null cover URL is
        /// returned as null, because null does not equal string.Empty.
        /// </summary>
        public string CoverUrl
        {
            get
            {
                if (ChallengeItem is SuggestionDetails)
                {
                    if ((ChallengeItem as SuggestionDetails).CoverUrl == string.Empty && !string.IsNullOrEmpty(LocalCoverURL))
                    {
                        return LocalCoverURL;
                    }

                    return (ChallengeItem as SuggestionDetails).CoverUrl;
                }

                if ((ChallengeItem as IdeaExtendedDetails).CoverUrl == string.Empty && !string.IsNullOrEmpty(LocalCoverURL))
                {
                    return LocalCoverURL;
                }

                return (ChallengeItem as IdeaExtendedDetails).CoverUrl;
            }
            set
            {
                if (ChallengeItem is SuggestionDetails)
                {
                    (ChallengeItem as SuggestionDetails).CoverUrl = value;
                }
                else
                {
                    (ChallengeItem as IdeaExtendedDetails).CoverUrl = value;
                }

                RaisePropertyChanged(() => CoverUrl);
            }
        }
        
        /// <summary>
        /// Holds a fraction from 0 to 1, derived in SetProgress from a percentage.
        /// </summary>
        public float DownloadingProgress
        {
            get => _downloadingProgress;
            private set => SetProperty(ref _downloadingProgress, value);
        }

        public bool IsLoaded
        {
            get => _isLoaded;
            set => SetProperty(ref _isLoaded, value);
        }

        /// <summary>
        /// Path returned by the last download in OpenCoverIntoFullScreen; an empty result means no
        /// file is opened.
        /// </summary>
        public string OriginalCoverLocalFilePath { get; set; }

        public string CoverImageBase64
        {
            get { return _coverImageBase64; }
            set { SetProperty(ref _coverImageBase64, value); }
        }

        public bool IsDownloadingImage
        {
            get { return _isDownloadingImage; }
            set { SetProperty(ref _isDownloadingImage, value); }
        }

        /// <summary>
        /// Each read of this property builds a new command instance.
        /// </summary>
        public ICommand OpenCoverIntoFullScreen
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    var parent = this as ChallengeItemCellViewModel;
                    ChallengeDetailsViewModel parentVModel = parent.ParentViewModel;
                    if (parentVModel != null)
                    {
                        // IsBusyImageLoading lives on the parent and is shared by every cell, so
                        // only one cover open runs at a time. It is cleared again once the open
                        // finishes.
                        if (!parentVModel.IsBusyImageLoading)
                        {
                            parentVModel.IsBusyImageLoading = true;

                            BaseChallengeItemCover imageCover = new BaseChallengeItemCover();
                            
                            ChallengeSuggestionCover suggestion = new ChallengeSuggestionCover();
                            suggestion.OriginalUrl = ChallengeItem.CoverUrl;

                            // The full-screen image uses the item's OriginalCoverUrl from its
                            // concrete subtype, not the cover URL shown in the cell.
                            if (ChallengeItem is SuggestionDetails)
                            {
                                imageCover.OriginalUrl = (ChallengeItem as SuggestionDetails).OriginalCoverUrl;
                            }
                            else
                            {
                                imageCover.OriginalUrl = (ChallengeItem as IdeaExtendedDetails).OriginalCoverUrl;
                            }

                            // Turns UpdatedAt's text into a file name by swapping spaces and
                            // slashes for underscores; for example, "a b/c" becomes "a_b_c".
                            var fileName = imageCover.UpdatedAt.ToString().Replace(' ', '_').Replace('/', '_');
                            // Inline content, when present, is written to disk first, so the
                            // IsFileExists checks below can find it under the same id and file
                            // name.
                            if (!string.IsNullOrEmpty(imageCover.Content))
                            {
                                _coverImageFileService.SaveImageFromBase64(ChallengeItem.Id.ToString(), fileName, imageCover.Content);
                            }
                            OriginalCoverUrl = imageCover.OriginalUrl;
                            // When there is a URL, the code opens the cached file if one exists.
                            // Otherwise it downloads the file when online, or shows the
                            // no-connection dialog. Without a URL, only a file that is already
                            // cached can be opened.
                            if (!string.IsNullOrEmpty(OriginalCoverUrl))
                            {
                                if (_coverImageFileService.IsFileExists(ChallengeItem.Id.ToString(), fileName))//cover is saved
                                {
                                    _coverImageFileService.OpenCoverForChallengeItem(ChallengeItem.Id.ToString(), fileName);

                                }
                                else
                                {
                                    if (_connectivityService.IsConnectedToInternet)
                                    {
                                        string dUrl = OriginalCoverUrl;
                                        // This download raises the service's progress events,
                                        // which SetProgress turns into DownloadingProgress and
                                        // IsDownloadingImage.
                                        string path = await _coverImageFileService.DownloadCoverWithProgress(dUrl, ChallengeItem.Id.ToString(), fileName, true);
                                        OriginalCoverLocalFilePath = path;
                                        if (!string.IsNullOrEmpty(OriginalCoverLocalFilePath))
                                        {
                                            _coverImageFileService.OpenCoverForChallengeItem(OriginalCoverLocalFilePath);
                                        }
                                    }
                                    else
                                    {
                                        _alertService.ShowNoConnection();
                                    }
                                }
                            }
                            else if(_coverImageFileService.IsFileExists(ChallengeItem.Id.ToString(), fileName))
                            {
                                _coverImageFileService.OpenCoverForChallengeItem(ChallengeItem.Id.ToString(), fileName);
                            }
                            parentVModel.IsBusyImageLoading = false;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// The creator, matched by comparing the creator id's string with the current user's UID,
        /// gets Edit and Delete. Every other user gets Delete only.
        /// </summary>
        public ICommand OpenEditDialog =>
            new MvxCommand(() =>
            {
                var actionsConfig = new ActionSheetConfig();
                if ((this as ChallengeItemCellViewModel).ChallengeItem.CreatorDetails.Id.ToString().Equals(_userContext.UID))
                {
                    actionsConfig.Add("Edit", (Action)EditChallengeItem);
                    actionsConfig.SetDestructive("Delete", (Action)DeleteChallengeItem);
                }
                else
                {
                    actionsConfig.SetDestructive("Delete", (Action)DeleteChallengeItem);
                }

                actionsConfig.SetCancel();
                actionsConfig.SetUseBottomSheet(true);
                _userDialogs.ActionSheet(actionsConfig);
            });

        /// <summary>
        /// The parent's current tab picks the editor. The Learn phase opens the suggestion editor
        /// with the item cast to SuggestionDetails; any other phase opens the idea editor with an
        /// IdeaExtendedDetails cast. Both pass the parent and its item list, so the editor can
        /// update them in place.
        /// </summary>
        public async void EditChallengeItem()
        {
            var parent = this as ChallengeItemCellViewModel;
            ChallengeDetailsViewModel parentVModel = parent.ParentViewModel;
            if (parentVModel.CurrentTabPhase == ChallengePhases.Learn)
            {
                Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, SuggestionDetails, ChallengePhases, AttachmentCellViewModel> details = new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, SuggestionDetails, ChallengePhases, AttachmentCellViewModel>(ChallengeItem.ChallengeId, parentVModel.ChallengeItemDetails, parentVModel, (SuggestionDetails)ChallengeItem, parentVModel.CurrentTabPhase, null);
                await _navigationService.Navigate<AddSuggestionViewModel, Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, SuggestionDetails, ChallengePhases, AttachmentCellViewModel>>(details);
            }
            else
            {
                Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, IdeaExtendedDetails, ChallengePhases, AttachmentCellViewModel> details = new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, IdeaExtendedDetails, ChallengePhases, AttachmentCellViewModel>(ChallengeItem.ChallengeId, parentVModel.ChallengeItemDetails, parentVModel, (IdeaExtendedDetails)ChallengeItem, parentVModel.CurrentTabPhase, null);
                await _navigationService.Navigate<AddIdeaViewModel, Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, IdeaExtendedDetails, ChallengePhases, AttachmentCellViewModel>>(details);
            }
        }

        /// <summary>
        /// An idea that still has linked ideas is refused with an alert. Otherwise the user
        /// confirms, and the parent deletes the item and this cell.
        /// </summary>
        public void DeleteChallengeItem()
        {
            var cellVmodel = this as ChallengeItemCellViewModel;
            var parentVModel = cellVmodel.ParentViewModel;

            if (_idea is IdeaExtendedDetails)
            {
                if ((_idea as IdeaExtendedDetails)?.LinkedIdeaIds != null && (_idea as IdeaExtendedDetails).LinkedIdeaIds.Any())
                {
                    _userDialogs.Alert("You cannot delete this idea because it has other ideas linked to it.");
                    return;
                }
            }

            var confirmConfig = new ConfirmConfig();
            // The title depends on IsIdea, but the message and the OK text are the same for ideas
            // and posts.
            if (IsIdea)
            {
                confirmConfig.SetTitle("Delete Idea");
            }
            else
            {
                confirmConfig.SetTitle("Delete Post");
            }
            confirmConfig.SetMessage("This post will be no longer available.");
            confirmConfig.SetOkText("Delete");
            confirmConfig.SetAction(IsConfirm =>
            {
                if (IsConfirm)
                {
                    parentVModel.DeleteChallengeItem(ChallengeItem, cellVmodel);
                }
            });
            _userDialogs.Confirm(confirmConfig);
        }
        /// <summary>
        /// The service reports percentages. A ProgressValue of 50 gives a DownloadingProgress of
        /// 0.5 and sets IsDownloadingImage to true, while 0 leaves it false.
        /// </summary>
        private void SetProgress(object sender, ProgressChangedEventArgs e)
        {
            DownloadingProgress = e.ProgressValue / 100f;
            IsDownloadingImage = DownloadingProgress > 0;
        }
    }
}
