/*
 * Lets the camera screen hand a captured file back to the screen that opened it. Prepare unpacks a
 * seven-part context tuple, which includes the post and phase the attachment belongs to and the
 * caller's list of unsaved attachments. A captured file becomes an attachment in edit mode and is
 * added to that shared list before the screen closes, so the caller sees it without any return
 * value. Going back clears the list reference first, so a late capture adds nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.DraftIdeas;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think
{
    /// <summary>
    /// Tuple order: challenge id, item cells, draft cells, details view model, post, phase, unsaved
    /// attachments.
    /// </summary>
    public class CameraViewModel : BaseViewModel<Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, 
                                                       ObservableCollection<DraftIdeaCellViewModel>, ChallengeDetailsViewModel, 
                                                       GenericChallengeItem, ChallengePhases, List<AttachmentCellViewModel>>>
    {
        private IMvxNavigationService _navigationService;

        private Guid _challengeID;
        private ObservableCollection<ChallengeItemCellViewModel> _challengeItemDetails;
        private ObservableCollection<DraftIdeaCellViewModel> _draftDetails;
        private ChallengeDetailsViewModel _challengeItem;
        private ChallengePhases _phase;
        private readonly ICommonAttacmentService _ideaSuggectionAttacmentService;
        private readonly IDialogService _dialogService;

        public GenericChallengeItem NewOrExistedPost { get; set; }
        /// <summary>
        /// Owned by the caller; additions made here show up in the caller's list because both hold
        /// the same reference.
        /// </summary>
        private List<AttachmentCellViewModel> _unSavedAttachments;

        public CameraViewModel(IMvxNavigationService navigationService, ICommonAttacmentService ideaSuggectionAttacmentService, IDialogService dialogService) : base(navigationService)
        {
            _navigationService = navigationService;
            _ideaSuggectionAttacmentService = ideaSuggectionAttacmentService;
            _dialogService = dialogService;
        }

        /// <summary>
        /// Must run before AddAttachmentVideoAndNavigate, which needs NewOrExistedPost and _phase.
        /// </summary>
        public override void Prepare(Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ObservableCollection<DraftIdeaCellViewModel>, 
                                           ChallengeDetailsViewModel, GenericChallengeItem, ChallengePhases, List<AttachmentCellViewModel>> parameter)
        {
            base.Prepare(parameter);

            _challengeID = parameter.Item1;
            _challengeItemDetails = parameter.Item2;
            _draftDetails = parameter.Item3;
            _challengeItem = parameter.Item4;
            NewOrExistedPost = parameter.Item5;
            _phase = parameter.Item6;
            _unSavedAttachments = parameter.Item7;
        }

        public ICommand BackCommand => new MvxCommand(async () =>
        {
            // Nulling the reference makes a later AddAttachmentVideoAndNavigate skip the add and
            // the close.
            _unSavedAttachments = null;
            await _navigationService.Close(this);
        });

        /// <summary>
        /// A null fileData does nothing. Otherwise the attachment is created for the post's id and
        /// phase, and the post's AttachmentsCount goes up by one before the list check.
        /// </summary>
        public async void AddAttachmentVideoAndNavigate(FileParams fileData)
        {
            if (fileData != null)
            {
                _dialogService.ShowLoading("Saving...");

                var nAttachment = AttachmentsHelper.CreateNewAttacment(NewOrExistedPost.Id.ToString(), _phase, fileData);
                nAttachment.IsEditMode = true;

                NewOrExistedPost.AttachmentsCount++;
                nAttachment.LocalFilePath = fileData.FilePath;
                nAttachment.LocalFileUri = fileData.Uri;
                _dialogService.HideLoading();

                // The screen closes only when there is a caller list to receive the attachment.
                if (_unSavedAttachments != null)
                {
                    _unSavedAttachments.Add(nAttachment);
                    await _navigationService.Close(this);
                }
            }
        }

        /// <summary>
        /// Sends the attachment's model to the attachment service under the post's id and current
        /// phase.
        /// </summary>
        private async Task AddAttachments(AttachmentCellViewModel nAttachment)
        {
            await _ideaSuggectionAttacmentService.AddAttachmetsAsync(NewOrExistedPost.Id.ToString(), new List<Attachment>() { nAttachment.Attachment }, _phase);
        }
    }
}
