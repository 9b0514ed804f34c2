/*
 * View model for one row in a list of draft ideas. It holds the idea model and a reference to the
 * parent list view model, and turns row actions into work: showing the cover image full screen,
 * offering edit and delete in an action sheet, navigating to the publish and edit screens, and
 * publishing a message that opens a detail popup. Progress reports from the image file service
 * reach this cell through SetProgress, which updates the bound progress properties. Create
 * resolves the services from the MvvmCross IoC container and passes them to the constructor.
 */
using Microsoft.Azure.Mobile.Client;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.DraftIdeas
{
    public class DraftIdeaCellViewModel : MvxViewModel
    {
        #region Fields

        protected readonly IChallengeIdeaCoverService _challengeIdeaCoverService;
        protected readonly IImageFileService _coverImageFileService;
        protected readonly IConnectivityService _connectivityService;
        protected readonly IDialogService _alertService;
        private readonly IMvxNavigationService _navigationService;
        private readonly IChallengeIdeaService _challengeIdeaService;

        /// <summary>
        /// Static, so every cell shares one value; each constructed cell overwrites it with its own
        /// challenge argument, which is null when Create is called without one.
        /// </summary>
        private static ChallengeListItemModel _challengeToPublish;
        private bool _isDownloadingImage;
        private float _downloadingProgress;

        #endregion
        #region Services and commands

        /// <summary>
        /// Stays null until OpenDraftIdeaDetailPopup runs, which resolves it from the container.
        /// </summary>
        IMvxMessenger _messenger { get; set; }

        #endregion

        #region Properties

        public DraftIdeaListItemModel Idea { get; set; }

        public DraftIdeasViewModel ParentViewModel { get; set; }

        public bool IsDownloadingImage
        {
            get { return _isDownloadingImage; }
            set { SetProperty(ref _isDownloadingImage, value); }
        }

        /// <summary>
        /// Fraction from 0 to 1, set only by SetProgress from the service's percentage reports.
        /// </summary>
        public float DownloadingProgress
        {
            get { return _downloadingProgress; }
            private set { SetProperty(ref _downloadingProgress, value); }
        }
        public string MoreIconImage => "more_vertical.svg";

        #endregion

        #region Constructors

        public DraftIdeaCellViewModel(DraftIdeasViewModel draftIdeasViewModel, DraftIdeaListItemModel idea,
            ChallengeListItemModel challenge, IChallengeIdeaCoverService challengeIdeaCoverService,
            IImageFileService coverImageFileService, IConnectivityService connectivityService,
            IDialogService dialogService, IChallengeIdeaService challengeIdeaService)
        {
            Idea = idea;
            ParentViewModel = draftIdeasViewModel;
            _challengeToPublish = challenge;
            _challengeIdeaCoverService = challengeIdeaCoverService;
            _coverImageFileService = coverImageFileService;
            _connectivityService = connectivityService;
            _alertService = dialogService;
            _challengeIdeaService = challengeIdeaService;
            _navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            // From here on, every progress event the resolved image file service raises updates
            // this cell's progress properties.
            _coverImageFileService.ProgressChangedEventHandler += SetProgress;
        }

        /// <summary>
        /// Resolves each dependency from the container on every call; the challenge defaults to
        /// null.
        /// </summary>
        public static DraftIdeaCellViewModel Create(DraftIdeasViewModel draftIdeasViewModel, DraftIdeaListItemModel idea,
            ChallengeListItemModel challenge = null)
        {
            var challengeIdeaCoverService = Mvx.IoCProvider.Resolve<IChallengeIdeaCoverService>();
            var coverImageFileService = Mvx.IoCProvider.Resolve<IImageFileService>();
            var connectivityService = Mvx.IoCProvider.Resolve<IConnectivityService>();
            var dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            var challengeIdeaService = Mvx.IoCProvider.Resolve<IChallengeIdeaService>();
            return new DraftIdeaCellViewModel(draftIdeasViewModel, idea, challenge, challengeIdeaCoverService, coverImageFileService,
                connectivityService, dialogService, challengeIdeaService);
        }

        #endregion Constructors

        #region Commands

        public ICommand OpenCoverIntoFullScreen
        {
            get
            {
                // The getter builds a new command on each access, so bindings get a fresh instance
                // every time they read it.
                return new MvxCommand(async () =>
                {
                    // Only OriginalUrl is set here; UpdatedAt and Content keep whatever the type
                    // initializes them to.
                    var coverInfo = new BaseChallengeItemCover
                    {
                        OriginalUrl = Idea?.OriginalCoverUrl
                    };

                    // The file name comes from UpdatedAt's text with spaces and slashes turned
                    // into underscores, so "a b/c" becomes "a_b_c".
                    var coverName = coverInfo.UpdatedAt.ToString().Replace(' ', '_').Replace('/', '_');

                    // Inline content is written to disk first, so the existence check below finds
                    // that file and opens it without downloading.
                    if (!string.IsNullOrEmpty(coverInfo.Content))
                    {
                        _coverImageFileService.SaveImageFromBase64(Idea.Id.ToString(),
                            coverName, coverInfo.Content);
                    }

                    var coverImageUrl = coverInfo.OriginalUrl;
                    // With a URL, a file already stored under the idea's id is opened directly;
                    // otherwise it is downloaded when online, or a no-connection alert is shown.
                    if (!string.IsNullOrEmpty(coverImageUrl))
                    {
                        if (!_coverImageFileService.IsFileExists(Idea.Id.ToString(), coverName))
                        {
                            if (_connectivityService.IsConnectedToInternet)
                            {
                                var path = await _coverImageFileService.DownloadCoverWithProgress(
                                    coverImageUrl, Idea.Id.ToString(), coverName, true);

                                // An empty path from the download means nothing is opened.
                                if (!string.IsNullOrEmpty(path))
                                {
                                    _coverImageFileService.OpenCoverForChallengeItem(path);
                                }
                            }
                            else
                            {
                                _alertService.ShowNoConnection();
                            }
                        }
                        else
                        {
                            _coverImageFileService.OpenCoverForChallengeItem(Idea.Id.ToString(), coverName);
                        }
                    }
                    else if (_coverImageFileService.IsFileExists(Idea.Id.ToString(), coverName))
                    {
                        _coverImageFileService.OpenCoverForChallengeItem(Idea.Id.ToString(), coverName);
                    }
                });
            }
        }
        public ICommand OpenEditDialog
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Keys are the labels shown in the sheet; selecting one runs its action.
                    var items = new Dictionary<string, Action>()
                    {
                        { "Edit Idea", EditChallengeItem },
                        { "Delete Idea", DeleteChallengeItem }
                    };
                    _alertService.ActionSheet(items, null, SelectorStyles.NewMessageStyling);
                });
            }
        }

        public ICommand PublishToChallengeCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // Passes this cell and the parent's DraftIdeas collection to the publish
                    // screen; the third slot is null here.
                    var tupleParameters = new Tuple<DraftIdeaCellViewModel, ObservableCollection<DraftIdeaCellViewModel>, ObservableCollection<ChallengeItemCellViewModel>>(
                        this,
                        ParentViewModel.DraftIdeas,
                        null
                        );

                    await _navigationService.Navigate<PublishToChallengeViewModel,
                        Tuple<DraftIdeaCellViewModel, ObservableCollection<DraftIdeaCellViewModel>,
                        ObservableCollection<ChallengeItemCellViewModel>>>(tupleParameters);

                });
            }
        }

        #endregion


        #region Public Methods
        /// <summary>
        /// Declared async void so it fits the Action slot in the action sheet dictionary; callers
        /// cannot await the navigation.
        /// </summary>
        public async void EditChallengeItem()
        {
            // The edit screen receives the idea model together with the parent's DraftIdeas
            // collection.
            var tupleParameters =
                new Tuple<DraftIdeaListItemModel, ExtendedObservableCollection<DraftIdeaCellViewModel>>(Idea, ParentViewModel.DraftIdeas);

            await _navigationService.Navigate<AddDraftIdeaViewModel, Tuple<DraftIdeaListItemModel, 
                ExtendedObservableCollection<DraftIdeaCellViewModel>>>(tupleParameters);
        }

        public void DeleteChallengeItem()
        {
            // Deletion runs only if the user confirms; both the model and this cell are handed to
            // the parent's DeleteDraftIdea.
            _alertService
                .Confirm(() => ParentViewModel.DeleteDraftIdea(Idea, this),
                    "This draft idea will be no longer available.",
                    "Delete Draft",
                    "Delete",
                    null);
        }

        #endregion Public Methods

        #region Private Methods

        private void SetProgress(object sender, ProgressChangedEventArgs e)
        {
            // A report of 50 gives 0.5 and sets IsDownloadingImage to true; a report of 0 gives 0
            // and sets it to false.
            DownloadingProgress = e.ProgressValue / 100f;

            // A final report of 100 leaves the flag true; only a report of 0 clears it.
            IsDownloadingImage = DownloadingProgress > 0;
        }

        #endregion Private Methods

        /// <summary>
        /// A new command is built on each read; it publishes a message that carries this cell to
        /// whoever subscribes.
        /// </summary>
        public ICommand OpenDraftIdeaDetailPopup =>
            new MvxCommand(() =>
            {
                _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
                _messenger.Publish(new ShowDraftIdeaInfoMessage(this));
            });
    }
}
