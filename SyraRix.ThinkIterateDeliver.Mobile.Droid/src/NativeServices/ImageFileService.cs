/*
 * Stores, finds and transfers cover, avatar and attachment images for the Android app. The
 * constructor sets up two folders per user: one for covers and avatars, one for attachments. Paths
 * for covers and avatars come from fixed name patterns, so the save, exists, path, base64 and
 * delete methods only find each other's files while those patterns match. Downloads use WebClient,
 * and the WithProgress variants report through ProgressChangedEventHandler, sending 0 when a
 * download ends or fails. Uploads post multipart content to the mobile service with HttpClient.
 * Deletions go through the app service's client.
 */
using System;
using System.Threading.Tasks;
using Android.Graphics;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using Android.Media;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using System.Net.Http;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using System.ComponentModel;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using System.Net.Http.Headers;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Attachments;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using ProgressChangedEventArgs = SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices.ProgressChangedEventArgs;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.NativeServices
{
    public class ImageFileService : IImageFileService
    {
        /// <summary>
        /// Raised with a positive percentage while a WithProgress download runs, and with 0 when it
        /// completes or fails, so listeners can treat 0 as the end of the transfer.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChangedEventHandler;

        private readonly IAppService _appService;
        private readonly IConnectivityService _connectivityService;
        private readonly IUserContext _userContext;
        private readonly IConfigurationManager _configurationManager;

        /// <summary>
        /// Root for cover images, avatars and the per-item subfolders that hold original images; it
        /// is set only in the constructor.
        /// </summary>
        private string directoryPath { get; set; }

        /// <summary>
        /// Root for downloaded attachments and for the paths GetAttachmentFilePath hands out.
        /// </summary>
        private string directoryAttachmentPath { get; set; }

        private const string baseCoverFolderName = "InnovationPlatformFiles/ChallengeItemCovers";
        private const string baseAttachmentFolderName = "InnovationPlatformFiles/Attachments";
        private const int maxSideLenght = 1280;

        public ImageFileService(IAppService appService, IUserContext userContext,
                                IConnectivityService connectivityService, IConfigurationManager configrationManager)
        {
            _appService = appService;
            _userContext = userContext;
            _connectivityService = connectivityService;
            _configurationManager = configrationManager;

            string dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // The user's UID prefix keeps each user's files apart. Because the base name contains
            // a slash, Combine gives a nested path such as
            // Personal/{UID}-InnovationPlatformFiles/ChallengeItemCovers, and CreateDirectory
            // builds every missing level.
            string folderName = string.Format("{0}-{1}", userContext.UID, baseCoverFolderName);

            directoryPath = System.IO.Path.Combine(dir, folderName);
            System.IO.Directory.CreateDirectory(directoryPath);

            string folderAttachmentName = string.Format("{0}-{1}", userContext.UID, baseAttachmentFolderName);
            directoryAttachmentPath = System.IO.Path.Combine(dir, folderAttachmentName);
            System.IO.Directory.CreateDirectory(directoryAttachmentPath);
        }

        public async Task<string> DownloadCover(string fileUrl, string challengeItemId)
        {
            // Downloads to the fixed cover name, so it overwrites any earlier cover for the item.
            // It returns the local path, or an empty string after logging any failure.
            string fileName = $"CoverImage_{challengeItemId}.jpg"; //cover file is always jpg
            string filePath = System.IO.Path.Combine(directoryPath, fileName);
            try
            {
                WebClient webClient = new WebClient();
                webClient.DownloadFileCompleted += new AsyncCompletedEventHandler((sender, e) =>
                {
                    // The client is disposed from its own completion event, which releases it once
                    // the transfer ends.
                    webClient.Dispose();
                    webClient = null;
                });

                await webClient.DownloadFileTaskAsync(new Uri(fileUrl), filePath);
                return filePath;
            }
            catch (System.Exception ex)
            {
                Logger.LogError(ex.ToString());
                return string.Empty;
            }
        }

        public string SaveCoverImage(object imageData, string challengeItemId)
        {
            string fileName = $"CoverImage_{challengeItemId}.jpg"; //cover file is always jpg
            string filePath = System.IO.Path.Combine(directoryPath, fileName);

            // imageData must be an Android Bitmap. The cast runs before the try block, so a wrong
            // type throws to the caller instead of returning an empty string.
            var imageSource = (Bitmap)imageData;

            try
            {
                var imageQuality = imageSource.Width > imageSource.Height ? imageSource.Width : imageSource.Height;

                // JPEG quality falls as the longer side grows. For example, 128000 / 1280 gives
                // 100 and 128000 / 2560 gives 50. Integer division truncates, so 3000 gives 42.
                // Any side of 1280 or less is capped at 100. A zero-size bitmap throws here and
                // ends in the catch block.
                var quality = (int)(128000 / imageQuality);
                if (quality >= 100)
                {
                    quality = 100;
                }

                // FileMode.Create replaces an existing cover for the same item.
                using (FileStream f = new FileStream(filePath, FileMode.Create))
                {
                    imageSource.Compress(Bitmap.CompressFormat.Jpeg, quality, f);
                }

                return filePath;
            }
            catch (System.Exception ex)
            {
                Logger.LogError(ex.ToString());
                return string.Empty;
            }
        }

        public string SaveAvatarImage(object imageData, string userId)
        {
            string fileName = $"AvatarImage_{userId}.jpg"; //AvatarImage file is always jpg
            // Avatars are written into the cover folder, next to cover images, and use the same
            // quality rule as SaveCoverImage.
            string filePath = System.IO.Path.Combine(directoryPath, fileName);

            var imageSource = (Bitmap)imageData;

            try
            {
                var imageQuality = imageSource.Width > imageSource.Height ? imageSource.Width : imageSource.Height;

                var quality = (int)(128000 / imageQuality);
                if (quality >= 100)
                {
                    quality = 100;
                }

                using (FileStream f = new FileStream(filePath, FileMode.Create))
                {
                    imageSource.Compress(Bitmap.CompressFormat.Jpeg, quality, f);
                }

                return filePath;
            }
            catch (System.Exception ex)
            {
                Logger.LogError(ex.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// Checks only the plain cover written by SaveCoverImage, DownloadCover or the non-original
        /// DownloadCoverWithProgress, not the original kept in the item's subfolder.
        /// </summary>
        public bool IsFileExists(string challengeItemId)
        {
            string fileName = $"CoverImage_{challengeItemId}.jpg"; //cover file is always jpg
            string filePath = System.IO.Path.Combine(directoryPath, fileName);

            return File.Exists(filePath);
        }

        public string GetCoverFilePath(string challengeItemId)
        {
            string fileName = $"CoverImage_{challengeItemId}.jpg"; //cover file is always jpg
            return System.IO.Path.Combine(directoryPath, fileName);
        }

        /// <summary>
        /// Only builds a path in the attachment folder and creates nothing on disk. The random
        /// suffix, 0 to 9998, lets one idea hold several attachments of the same type under
        /// different names.
        /// </summary>
        public string GetAttachmentFilePath(string ideaId, MediaTypes type)
        {
            string fileName = string.Empty;
            // Removing the dashes turns a GUID string into its 32 hex digits, which the Guid
            // constructor below still accepts.
            var ideaIdWithoutDash = ideaId.Replace("-", "");
            var rand = new Random();
            switch (type)
            {
                case MediaTypes.Image:
                    fileName = $"img_{ideaIdWithoutDash}_{rand.Next(9999)}.jpg";
                    break;
                case MediaTypes.Video:
                    fileName = $"video_{ideaIdWithoutDash}_{rand.Next(9999)}.mp4";
                    break;
                case MediaTypes.Audio:
                case MediaTypes.Record:
                    // For audio and recordings the id must parse as a GUID. When it is the empty
                    // GUID, the local time takes its place in the name.
                    var ideaIdForAudio = new Guid(ideaIdWithoutDash) != Guid.Empty
                        ? ideaIdWithoutDash
                        : DateTime.Now.ToString("yyyyddMHHmmss");
                    fileName = $"audio_{ideaIdForAudio}_{rand.Next(9999)}.mp4";
                    break;
                // Default and any other type leave the name empty, so the returned path is the
                // attachment folder itself.
                case MediaTypes.Default:
                    break;
                default:
                    break;
            }
            return System.IO.Path.Combine(directoryAttachmentPath, fileName);
        }

        public void DeleteCoverImage(string challengeItemId)
        {
            string fileName = $"CoverImage_{challengeItemId}.jpg"; //cover file is always jpg
            string filePath = System.IO.Path.Combine(directoryPath, fileName);

            // File.Delete does nothing when the file is absent.
            File.Delete(filePath);
        }

        public string GetBase64StringForCover(string challengeItemId)
        {
            string fileName = $"CoverImage_{challengeItemId}.jpg"; //cover file is always jpg
            string filePath = System.IO.Path.Combine(directoryPath, fileName);

            // ReadAllBytes throws when no cover has been saved, so a missing cover shows up as an
            // exception here.
            Byte[] imageArray = System.IO.File.ReadAllBytes(filePath);
            string imageString = System.Convert.ToBase64String(imageArray);

            return imageString;
        }

        public string GetCoverFileName(string challengeItemId)
        {
            return $"CoverImage_{challengeItemId}.jpg"; //cover file is always jpg
        }

        public async Task<string> DownloadCoverWithProgress(string fileUrl, string challengeItemId, string updatedAt, bool isOriginal = false)
        {
            // Originals carry updatedAt in their name and sit in a subfolder per item, so a newer
            // updatedAt gives a new file name. The plain cover keeps one fixed name.
            string fileName = isOriginal
                ? $"OriginalCoverImage_{challengeItemId}_{updatedAt}.jpg"
                : $"CoverImage_{challengeItemId}.jpg"; //cover file is always jpg

            var path = isOriginal ? System.IO.Path.Combine(directoryPath, challengeItemId) : directoryPath;
            string filePath = System.IO.Path.Combine(path, fileName);

            // Clearing the item's subfolder first leaves at most one original per item: the one
            // now being downloaded.
            if (isOriginal && System.IO.Directory.Exists(path))
            {
                System.IO.Directory.Delete(path, true);
            }
            System.IO.Directory.CreateDirectory(path);

            try
            {
                WebClient webClient = new WebClient();
                webClient.DownloadFileCompleted += new AsyncCompletedEventHandler((sender, e) =>
                {
                    // Completion, successful or not, is announced with 0.
                    ProgressChangedEventHandler?.Invoke(sender, new ProgressChangedEventArgs(0));
                    webClient.Dispose();
                    webClient = null;
                });
                webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler((sender, e) =>
                {
                    // Only positive percentages are passed on, so 0 remains the end signal.
                    if (e.ProgressPercentage > 0)
                    {
                        ProgressChangedEventHandler?.Invoke(sender, new ProgressChangedEventArgs(e.ProgressPercentage));
                    }
                });

                await webClient.DownloadFileTaskAsync(new Uri(fileUrl), filePath);
                return filePath;
            }
            catch (System.Exception ex)
            {
                Logger.LogError(ex.ToString());
                // A failure also reports 0, with a null sender. For originals it removes the
                // item's subfolder so no partial file is left behind.
                ProgressChangedEventHandler?.Invoke(null, new ProgressChangedEventArgs(0));
                if (isOriginal)
                {
                    System.IO.Directory.Delete(path, true);
                }
                filePath = string.Empty;
                return filePath;
            }
        }

        public async Task<string> DownloadFileWithProgress(string Id, string fileUrl, bool isProfile)
        {
            var currentPath = string.Empty;
            var path = string.Empty;
            var baseFolder = string.Empty;
            if (isProfile)
            {
                // Profile images go to coverFolder/Id/OriginalImage_Id.jpg.
                currentPath = $"OriginalImage_{Id}.jpg";

                baseFolder = directoryPath;
                path = System.IO.Path.Combine(directoryPath, Id);
            }
            else
            {
                // For attachments, the name is whatever follows the last URL-encoded "filename="
                // (filename%3D) in the URL's last segment, or the whole segment if there is none.
                // For example, a segment ending in filename%3Dreport.pdf gives
                // attachments/report.pdf/report.pdf, a folder and a file with the same name.
                var fileExtention = System.IO.Path.GetFileName(fileUrl);
                var splitFileName = fileExtention.Split("filename%3D", StringSplitOptions.None);

                baseFolder = directoryAttachmentPath;
                currentPath = splitFileName[splitFileName.Length - 1];
                path = System.IO.Path.Combine(directoryAttachmentPath, splitFileName[splitFileName.Length - 1]);
            }

            string filePath = System.IO.Path.Combine(path, currentPath);

            // The name comes from the URL, so both the folder and the file are resolved and must
            // stay under the base folder. A name like ../x would leave it, and the download is
            // refused with an empty result.
            if (!IsInsideFolder(baseFolder, path) || !IsInsideFolder(baseFolder, filePath))
            {
                Logger.LogError($"Download path is outside of its folder: {path}");
                return string.Empty;
            }

            // The target folder is emptied every time, so a new download replaces the previous
            // copy instead of adding to it.
            if (System.IO.Directory.Exists(path))
            {
                System.IO.Directory.Delete(path, true);
            }

            System.IO.Directory.CreateDirectory(path);

            try
            {
                WebClient webClient = new WebClient();
                webClient.DownloadFileCompleted += new AsyncCompletedEventHandler((sender, e) =>
                {
                    ProgressChangedEventHandler?.Invoke(sender, new ProgressChangedEventArgs(0));
                    webClient.Dispose();
                    webClient = null;
                });
                webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler((sender, e) =>
                {
                    if (e.ProgressPercentage > 0)
                    {
                        ProgressChangedEventHandler?.Invoke(sender, new ProgressChangedEventArgs(e.ProgressPercentage));
                    }
                });

                await webClient.DownloadFileTaskAsync(new Uri(fileUrl), filePath);
                return filePath;
            }
            catch (System.Exception ex)
            {
                Logger.LogError(ex.ToString());
                ProgressChangedEventHandler?.Invoke(null, new ProgressChangedEventArgs(0));
                // On failure the whole target folder is removed, so GetCachedAttachmentPath will
                // not find a partial file.
                System.IO.Directory.Delete(path, true);
                filePath = string.Empty;

                return filePath;
            }
        }

        /// <summary>
        /// Compares absolute resolved paths. Adding a separator to the base makes a sibling such as
        /// Attachments2 fail, and it also rejects a path equal to the base itself. Ordinal
        /// comparison keeps the test case-sensitive.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            var fullBase = System.IO.Path.GetFullPath(baseFolder).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            var fullPath = System.IO.Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.Ordinal);
        }

        /// <summary>
        /// Follows the same name/name layout that DownloadFileWithProgress uses under the
        /// attachment folder. It returns an empty string when the path would leave that folder, and
        /// File.Exists treats that as absent.
        /// </summary>
        private string GetCachedAttachmentPath(string fileUrl)
        {
            var splitFileName = System.IO.Path.GetFileName(fileUrl).Split("filename%3D", StringSplitOptions.None);
            var fileName = splitFileName[splitFileName.Length - 1];
            var filePath = System.IO.Path.Combine(directoryAttachmentPath, fileName, fileName);
            return IsInsideFolder(directoryAttachmentPath, filePath) ? filePath : string.Empty;
        }

        /// <summary>
        /// Looks for the original cover stored by DownloadCoverWithProgress with isOriginal or by
        /// SaveImageFromBase64. It also matches updatedAt, so an original with an older timestamp
        /// counts as missing.
        /// </summary>
        public bool IsFileExists(string challengeItemId, string updatedAt)
        {
            string fileName = $"OriginalCoverImage_{challengeItemId}_{updatedAt}.jpg"; //cover file is always jpg
            string dirPath = System.IO.Path.Combine(directoryPath, challengeItemId);
            var filePath = System.IO.Path.Combine(dirPath, fileName);
            return File.Exists(filePath);
        }

        public string GetFilePath(string challengeItemId, string updatedAt)
        {
            string fileName = $"OriginalCoverImage_{challengeItemId}_{updatedAt}.jpg"; //cover file is always jpg
            string dirPath = System.IO.Path.Combine(directoryPath, challengeItemId);
            var filePath = System.IO.Path.Combine(dirPath, fileName);
            return filePath;
        }

        /// <summary>
        /// Decides by substring only: any non-empty path containing "document", "files" or
        /// "/external/images/media" passes.
        /// </summary>
        public bool HasImagePathValid(string path)
        {
            return !string.IsNullOrEmpty(path)
                && (path.Contains("document") || path.Contains("files") || path.Contains("/external/images/media"));
        }

        public void SaveImageFromBase64(string challengeItemId, string updatedAt, string content)
        {
            string fileName = $"OriginalCoverImage_{challengeItemId}_{updatedAt}.jpg"; //cover file is always jpg
            string dirPath = System.IO.Path.Combine(directoryPath, challengeItemId);
            var filePath = System.IO.Path.Combine(dirPath, fileName);

            // Replaces any earlier original for the item, keeping the single-original layout that
            // DownloadCoverWithProgress uses. The folder is cleared before decoding, so invalid
            // base64 throws after the old original is already gone.
            if (System.IO.Directory.Exists(dirPath))
            {
                System.IO.Directory.Delete(dirPath, true);
            }

            System.IO.Directory.CreateDirectory(dirPath);

            File.WriteAllBytes(filePath, Convert.FromBase64String(content));
        }

        public void OpenCoverForChallengeItem(string originalFilePath)
        {
            FileOpener.OpenImage(originalFilePath);
        }

        public void OpenCoverForChallengeItem(string challengeItemId, string updatedAt)
        {
            string originalFilePath = GetFilePath(challengeItemId, updatedAt);
            FileOpener.OpenImage(originalFilePath);
        }

        public bool IsFileExistsByUserId(string userId)
        {
            string fileName = $"AvatarImage_{userId}.jpg"; //AvatarImage file is always jpg
            string filePath = System.IO.Path.Combine(directoryPath, fileName);

            return File.Exists(filePath);
        }

        /// <summary>
        /// When online with a non-empty URL, downloads the image again on every call and replaces
        /// the copy in the Id subfolder. Otherwise it does nothing. The connectivity service is
        /// resolved from the container at call time.
        /// </summary>
        async Task IImageFileService.OpenAvatarUserProfile(string userId, string originalUrl)
        {
            var conService = MvvmCross.Mvx.IoCProvider.Resolve<IConnectivityService>();
            if (!string.IsNullOrEmpty(originalUrl) && conService.IsConnectedToInternet)
            {
                var filePath = await DownloadFileWithProgress(userId, originalUrl, true);
                if (!string.IsNullOrEmpty(filePath))
                {
                    FileOpener.OpenImage(filePath);
                }
            }
        }

        /// <summary>
        /// Opens a cached copy whenever one exists, even offline. If there is none, it downloads
        /// the file when online. With neither, nothing happens.
        /// </summary>
        async Task IImageFileService.OpenAttachmentFile(string id, string originalUrl)
        {
            var conService = MvvmCross.Mvx.IoCProvider.Resolve<IConnectivityService>();
            if (!string.IsNullOrEmpty(originalUrl) && File.Exists(GetCachedAttachmentPath(originalUrl)))
            {
                FileOpener.OpenImage(GetCachedAttachmentPath(originalUrl));
            }
            else if (!string.IsNullOrEmpty(originalUrl) && conService.IsConnectedToInternet)
            {
                var filePath = await DownloadFileWithProgress(id, originalUrl, false);
                if (!string.IsNullOrEmpty(filePath))
                {
                    FileOpener.OpenImage(filePath);
                }
            }
        }

        public string GetAvatarFilePath(string userId)
        {
            string fileName = $"AvatarImage_{userId}.jpg"; //AvatarImage file is always jpg
            return System.IO.Path.Combine(directoryPath, fileName);
        }

        public string GetBase64StringForAvatar(string userId)
        {
            string fileName = $"AvatarImage_{userId}.jpg"; //AvatarImage file is always jpg
            string filePath = System.IO.Path.Combine(directoryPath, fileName);

            Byte[] imageArray = System.IO.File.ReadAllBytes(filePath);
            string imageString = System.Convert.ToBase64String(imageArray);

            return imageString;
        }

        public string GetAvatarFileName(string userId)
        {
            return $"AvatarImage_{userId}.jpg"; //AvatarImage file is always jpg
        }

        /// <summary>
        /// Returns null without sending anything when there is no multipart content, and also
        /// returns null on any non-success status. Only a successful response body is deserialized
        /// into CoverDetails.
        /// </summary>
        public async Task<CoverDetails> AddCover(FileParams cover, Guid ideaId, ChallengePhases phase)
        {
            if (cover.MultipartContent is null)
            {
                return null;
            }

            // The phase picks the route: IdeaFile for Ideahub, SuggestionFile for every other
            // phase.
            var typeApi = phase == ChallengePhases.Ideahub ? "IdeaFile" : "SuggestionFile";
            string relativeUrl = $"{_configurationManager.ServerContext.Current.MobileService}/api/{typeApi}/addcover/{ideaId}";

            using (var client = new HttpClient())
            {
                var token = _userContext.AccessToken;
                // A new client is built for each request and carries the user's bearer token plus
                // two more fixed headers.
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
                client.DefaultRequestHeaders.Add("Secret-Authorization", Convert.ToBase64String(Encoding.UTF8.GetBytes("MOBILE_SECRET_PLACEHOLDER")));
                client.DefaultRequestHeaders.Add("ZUMO-API-VERSION", "2.0.0");

                using (var response = await client.PostAsync(relativeUrl, cover.MultipartContent))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadAsStringAsync();
                        return JsonConvert.DeserializeObject<CoverDetails>(result);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Works like AddCover with the same headers, but posts to addattachment and returns
        /// AttachmentDetails.
        /// </summary>
        public async Task<AttachmentDetails> AddAttachment(Core.Models.Attachment attachment, Guid ideaId, ChallengePhases phase)
        {
            if (attachment.MultipartContent is null)
            {
                return null;
            }

            var typeApi = phase == ChallengePhases.Ideahub ? "IdeaFile" : "SuggestionFile";
            string relativeUrl = $"{_configurationManager.ServerContext.Current.MobileService}/api/{typeApi}/addattachment/{ideaId}";

            using (var client = new HttpClient())
            {
                var token = _userContext.AccessToken;
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
                client.DefaultRequestHeaders.Add("Secret-Authorization", Convert.ToBase64String(Encoding.UTF8.GetBytes("MOBILE_SECRET_PLACEHOLDER")));
                client.DefaultRequestHeaders.Add("ZUMO-API-VERSION", "2.0.0");

                using (var response = await client.PostAsync(relativeUrl, attachment.MultipartContent))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadAsStringAsync();
                        return JsonConvert.DeserializeObject<AttachmentDetails>(result);
                    }
                }
            }
            return null;
        }

        public async Task DeleteCover(Guid ideaOrSuggestionId, ChallengePhases phase)
        {
            string typeApi = phase == ChallengePhases.Ideahub ? "IdeaFile" : "SuggestionFile";
            // Deletes through the app service's client rather than HttpClient, with the cover's
            // owner id in the route.
            bool isResult = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<bool>(typeApi + $"/deletecover/{ideaOrSuggestionId}");
        }

        public async Task DeleteAttachments(List<Guid> attachmentIds, ChallengePhases phase)
        {
            string typeApi = phase == ChallengePhases.Ideahub ? "IdeaFile" : "SuggestionFile";
            // Posts the whole list of ids in one request to the phase's deleteattachment route.
            bool isResult = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<List<Guid>, bool>(typeApi + "/deleteattachment", attachmentIds, HttpMethod.Post, null);
        }
    }
}
