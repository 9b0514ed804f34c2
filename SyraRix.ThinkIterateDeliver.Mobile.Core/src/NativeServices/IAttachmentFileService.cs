/*
 * Manages local copies of challenge attachments and starts the video and audio attachment flows. A
 * download reports integer progress through a callback and completes with a string. Existence
 * checks, path lookup, single delete and a cache purge work on the stored files. The two
 * add-and-navigate methods receive the challenge, its item list, its details view model, the idea
 * or post, the phase and both attachment collections.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices
{
    public interface IAttachmentFileService
    {
        /// <summary>
        /// setProgress receives an int for each progress report, while the returned task completes
        /// with a string.
        /// </summary>
        Task<string> DownloadAttachment(Attachment attachment, Action<int /*progress*/> setProgress);

        bool IsFileExists(Attachment attachment);

        string GetFilePath(Attachment attachment);

        void DeleteAttachment(Attachment attachment);

        void PurgeFileCache();

        /// <summary>
        /// Takes the file as FileParams and lists AttachmentItemViewModels before
        /// _unSavedAttachments.
        /// </summary>
        void AddAttachmentVideoAndNavigate(ChallengeListItemModel challenge, ObservableCollection<ChallengeItemCellViewModel> listIdeasOrPosts, ChallengeDetailsViewModel challengeDetailsViewModel, GenericChallengeItem ideaOrPost, FileParams fileData, ChallengePhases _phase, ExtendedObservableCollection<AttachmentCellViewModel> AttachmentItemViewModels, List<AttachmentCellViewModel> _unSavedAttachments, string nameViewModel);

        /// <summary>
        /// Takes the file as a path string and, unlike the video method, lists _unSavedAttachments
        /// before AttachmentItemViewModels, so positional arguments must follow this order.
        /// </summary>
        void AddAttachmentAudioAndNavigate(ChallengeListItemModel challenge, ObservableCollection<ChallengeItemCellViewModel> listIdeasOrPosts, ChallengeDetailsViewModel challengeDetailsViewModel,
                                                         GenericChallengeItem ideaOrPost, string pathFile, ChallengePhases _phase, List<AttachmentCellViewModel> _unSavedAttachments,
                                                         ExtendedObservableCollection<AttachmentCellViewModel> AttachmentItemViewModels, string nameViewModel);


    }
}
