/*
 * Handles image files for challenge item covers and user avatars: downloading, saving from raw
 * data or Base64, path and name lookup, existence checks, opening full images, and async add and
 * delete calls. Cover files are keyed by challenge item id, some methods also by an updatedAt
 * string, and avatars by user id.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Attachments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices
{
    public interface IImageFileService
    {
        Task<string> DownloadCover(string fileUrl, string challengeItemId);
        /// <summary>
        /// Takes updatedAt and isOriginal in addition to DownloadCover's URL and item id.
        /// </summary>
        Task<string> DownloadCoverWithProgress(string fileUrl, string challengeItemId, string updatedAt, bool isOriginal);
        /// <summary>
        /// imageData is typed object, so the interface fixes no image format.
        /// </summary>
        string SaveCoverImage(object imageData, string challengeItemId);

        string SaveAvatarImage(object imageData, string userId);

        bool IsFileExists(string challengeItemId);
        string GetCoverFilePath(string challengeItemId);
        string GetAvatarFilePath(string userId);
        void DeleteCoverImage(string challengeItemId);
        string GetBase64StringForCover(string challengeItemId);
        string GetBase64StringForAvatar(string userId);
        string GetCoverFileName(string challengeItemId);
        string GetAvatarFileName(string userId);

        /// <summary>
        /// Overloads IsFileExists with updatedAt, the same id and updatedAt pair that GetFilePath
        /// and SaveImageFromBase64 take.
        /// </summary>
        bool IsFileExists(string challengeItemId, string updatedAt);
        bool IsFileExistsByUserId(string userId);
        string GetFilePath(string challengeItemId, string updatedAt);
        event EventHandler<ProgressChangedEventArgs> ProgressChangedEventHandler;
        bool HasImagePathValid(string path);
        void SaveImageFromBase64(string challengeItemId, string updatedAt, string content);
        /// <summary>
        /// One overload takes a ready file path, the other takes the id and updatedAt pair.
        /// </summary>
        void OpenCoverForChallengeItem(string originalFilePath);
        void OpenCoverForChallengeItem(string challengeItemId, string updatedAt);

        Task OpenAvatarUserProfile(string userId, string originalUrl);

        string GetAttachmentFilePath(string postId, MediaTypes type);
        Task OpenAttachmentFile(string id, string originalUrl);

        /// <summary>
        /// Add and delete calls address an idea by Guid and pass its ChallengePhases; attachment
        /// deletes take a list of Guids.
        /// </summary>
        Task<CoverDetails> AddCover(FileParams cover, Guid ideaId, ChallengePhases phase);

        Task<AttachmentDetails> AddAttachment(Attachment attachment, Guid ideaId, ChallengePhases phase);

        Task DeleteCover(Guid ideaId, ChallengePhases phase);

        Task DeleteAttachments(List<Guid> attachmentIds, ChallengePhases phase);
    }
}
