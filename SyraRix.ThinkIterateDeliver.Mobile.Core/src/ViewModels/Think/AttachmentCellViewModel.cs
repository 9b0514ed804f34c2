/*
 * Backs one attachment row: it tracks whether the attachment's file is on the device, downloads it
 * through the attachment file service with progress, and publishes an OpenFileMessage so another
 * part of the app can open it. LocalFilePath is the central state. Setting it updates
 * IsFileDownloaded and ShouldDownloadAttachment, and every command branches on whether it is
 * empty. Both delete flows call the common attachment service only when the attachment has an Id,
 * then remove the local file and publish RemoveUnsavedAttachment. Create resolves the services
 * from the MvvmCross IoC container, while the constructor takes them explicitly.
 */
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think
{
    public class AttachmentCellViewModel: MvxViewModel
    {
        private IAttachmentFileService _attachmentFileService { get; set; }
        private IConnectivityService _connectivityService;
        private IUserDialogs _userDialogs { get; set; }
        private IMvxMessenger _messenger { get; set; }

        public AttachmentCellViewModel(Attachment attachment, 
            IAttachmentFileService attachmentFileService, 
            IMvxMessenger messenger,
            IUserDialogs userDialogs, 
            IConnectivityService connectivityService)
        {
            Attachment = attachment;
            _attachmentFileService = attachmentFileService;
            _connectivityService = connectivityService;
            _messenger = messenger;
            _userDialogs = userDialogs;

            // If the file is already on the device, the path is copied to both the view model and
            // the Attachment model. Because this goes through the setter, the row starts in the
            // downloaded state with no extra step.
            if (_attachmentFileService.IsFileExists(attachment))
            {
                LocalFilePath = _attachmentFileService.GetFilePath(attachment);
                Attachment.LocalFilePath = LocalFilePath;
            }
        }

        /// <summary>
        /// Resolves the four dependencies from the container, so they must be registered before any
        /// cell is created this way.
        /// </summary>
        public static AttachmentCellViewModel Create(Attachment attachment)
        {
            var fileService = Mvx.IoCProvider.Resolve<IAttachmentFileService>();
            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            var userDialogs = Mvx.IoCProvider.Resolve<IUserDialogs>();
            var connectivityService = Mvx.IoCProvider.Resolve<IConnectivityService>();
            return new AttachmentCellViewModel(attachment, fileService, messenger, userDialogs, connectivityService);
        }

        private bool _isFileDownloaded;
        public bool IsFileDownloaded
        {
            get { return _isFileDownloaded; }
            private set
            {
                SetProperty(ref _isFileDownloaded, value);
            }
        }

        /// <summary>
        /// Used in attachment model to make decision whether to download the file or to try to open it from local device if exists.
        /// </summary>
        public bool ShouldDownloadAttachment {
            get
            {
                return String.IsNullOrEmpty(LocalFilePath);
            }
        }

        private Attachment _attachment;
        public Attachment Attachment
        {
            get { return _attachment; }
            private set
            {
                SetProperty(ref _attachment, value);
            }
        }

        bool isEditMode;
        public bool IsEditMode
        {
            get => isEditMode;
            set => SetProperty(ref isEditMode, value);
        }

        private string _localFilePath;
        public string LocalFilePath
        {
            get
            {
                return _localFilePath;
            }
            set
            {
                SetProperty(ref _localFilePath, value);
                // IsFileDownloaded is derived, not set directly. The LocalFileUri setter also
                // writes it, so whichever of the two was assigned last decides its value.
                IsFileDownloaded = !String.IsNullOrEmpty(value);
                // ShouldDownloadAttachment has no backing field, so bindings learn of its change
                // only through this explicit notification.
                RaisePropertyChanged(nameof(ShouldDownloadAttachment));
            }
        }

        private object _localFileUri;
        public object LocalFileUri
        {
            get
            {
                return _localFileUri;
            }
            set
            {
                SetProperty(ref _localFileUri, value);
                // A non-null URI marks the file as downloaded even when LocalFilePath is empty.
                IsFileDownloaded = value != null;
            }
        }

        private float _downloadingProgress;
        public float DownloadingProgress
        {
            get
            {
                return _downloadingProgress;
            }
            private set
            {
                SetProperty(ref _downloadingProgress, value);
                // IsDownloading follows the sign of the progress value, so it becomes false again
                // only when progress is set to zero or below.
                IsDownloading = value > 0;
            }
        }

        private bool _isDownloading = false;
        public bool IsDownloading
        {
            get
            {
                return _isDownloading;
            }
            private set
            {
                SetProperty(ref _isDownloading, value);
            }
        }

        /// <summary>
        /// Flow to open attached file.
        /// </summary>
        public ICommand OpenDownloadedFile
        {
            get
            {
                // Each read of the property builds a new command instance. The check keeps a tap
                // on a row with no local file from publishing anything.
                return new MvxCommand(() =>
                {
                    if (!String.IsNullOrEmpty(LocalFilePath))
                    {
                        var openFileMessage = new OpenFileMessage(this, LocalFilePath);
                        _messenger.Publish(openFileMessage);
                    }
                });
            }
        }

        /// <summary>
        /// Flow to download a file.
        /// </summary>
        public ICommand DownloadFile
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // Downloads only when there is no local copy and the connectivity service
                    // reports internet access. Offline taps do nothing and show no message.
                    if (string.IsNullOrEmpty(LocalFilePath) && _connectivityService.IsConnectedToInternet)
                    {
                        await DownloadAttachment();
                    }
                });
            }
        }

        public ICommand ShowAttachmentFile
        {
            get
            {
                return new MvxCommand(() =>
                {
                    if (!String.IsNullOrEmpty(LocalFilePath))
                    {
                        // Delegates to DisplayAttacmentFile, which also handles paths outside
                        // "/data/" that need LocalFileUri to open.
                        DisplayAttacmentFile();
                    }
                });
            }
        }

        public ICommand InteractWithFileCommand
        {
            get
            {
                // Single tap action: a missing file is downloaded if online, and an existing one
                // is opened through the messenger.
                return new MvxCommand(async () =>
                {
                    if (String.IsNullOrEmpty(LocalFilePath))
                    {
                        if (_connectivityService.IsConnectedToInternet)
                        {
                            await DownloadAttachment();
                        }
                    }
                    else
                    {
                        var openFileMessage = new OpenFileMessage(this, LocalFilePath);
                        _messenger.Publish(openFileMessage);
                    }
                });
            }
        }

        public ICommand ShowActionSheetCommand
        {
            get
            {
                // The bool parameter decides whether the destructive Delete entry is offered.
                // Re-download is listed only when a local path exists, so the sheet may contain
                // just Cancel.
                return new MvxCommand<bool>((possibleToDelete) =>
                {

                    var config = new ActionSheetConfig();
                    config.Title = Attachment.FileName;
                    if (possibleToDelete)
                    {
                        config.SetDestructive("Delete", async () =>
                        {
                            var commonAttachmentService = Mvx.IoCProvider.Resolve<ICommonAttacmentService>();
                            // Attachments without an Id skip the service call and are only cleaned
                            // up locally. new Guid throws FormatException if Id is not a GUID
                            // string, and in that case the local file is not deleted.
                            if(Attachment.Id != null)
                            {
                                await commonAttachmentService.DeleteAttachments(new List<Guid> { new Guid(Attachment.Id) }, Attachment.Phase);
                            }
                            DeleteAttachmentFile();
                        });
                    }

                    if (!String.IsNullOrEmpty(LocalFilePath))
                    {
                        config.Add("Re-download", async () =>
                        {
                            await RedownloadAttachment();
                        });
                    }

                    config.SetCancel();
                    config.SetUseBottomSheet(true);
                    _userDialogs.ActionSheet(config);
                });
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    var dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
                    // Asks for confirmation first. Choosing Cancel leaves both the record and the
                    // local file untouched.
                    if (await dialogService.ConfirmAsync(
                        message: $"This attachment will be permanently deleted.",
                        title: null,
                        okText: "Delete",
                        cancelText: "Cancel"))
                    {
                        var commonAttachmentService = Mvx.IoCProvider.Resolve<ICommonAttacmentService>();
                        if (Attachment.Id != null)
                        {
                            // Same deletion order as the action sheet: the service call is awaited
                            // before the local file is removed.
                            await commonAttachmentService.DeleteAttachments(new List<Guid> { new Guid(Attachment.Id) }, Attachment.Phase);
                        }
                        DeleteAttachmentFile();
                    }

                });
            }
        }

        /// <summary>
        /// Removes the local file, tells subscribers through RemoveUnsavedAttachment that this cell
        /// should be dropped, and clears LocalFilePath. Clearing the path turns IsFileDownloaded
        /// false and raises ShouldDownloadAttachment.
        /// </summary>
        public void DeleteAttachmentFile()
        {
            _attachmentFileService.DeleteAttachment(Attachment);
            var messenger = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>();
            messenger.Publish(new RemoveUnsavedAttachment(this));
            LocalFilePath = string.Empty;
        }

        /// <summary>
        /// The path is cleared before the new download is awaited, so the row shows the
        /// not-downloaded state while the file is fetched again.
        /// </summary>
        public async Task RedownloadAttachment()
        {
            _attachmentFileService.DeleteAttachment(Attachment);
            LocalFilePath = string.Empty;
            await DownloadAttachment();
        }

        public async Task DownloadAttachment()
        {
            // The service reports progress through the SetProgress callback as an integer percent.
            // The returned path is stored on both the view model and the model, so other code
            // reading Attachment.LocalFilePath sees the new file.
            LocalFilePath = await _attachmentFileService.DownloadAttachment(Attachment, SetProgress);
            Attachment.LocalFilePath = LocalFilePath;
        }

        public void DisplayAttacmentFile()
        {
            if (!String.IsNullOrEmpty(LocalFilePath))
            {
                // Paths containing "/data/" are opened by path alone. Any other path is opened
                // only when LocalFileUri is set, and then the URI travels with the message. If it
                // is null, nothing is published.
                if (LocalFilePath.Contains("/data/"))
                {
                    var openFileMessage = new OpenFileMessage(this, LocalFilePath);
                    _messenger.Publish(openFileMessage);
                }
                else
                {
                    if (LocalFileUri != null)
                    {
                        var openFileMessage = new OpenFileMessage(this, LocalFilePath) 
                        {
                            Uri = LocalFileUri 
                        };
                        _messenger.Publish(openFileMessage);
                    }
                }
            }
        }

        private void SetProgress(int progress)
        {
            // Converts a percent to a 0–1 fraction. The cast comes before the division, so 45
            // gives 0.45 instead of the 0 that integer division would give, and 100 gives 1.0.
            DownloadingProgress = (float)progress / 100;
        }
    }
}
