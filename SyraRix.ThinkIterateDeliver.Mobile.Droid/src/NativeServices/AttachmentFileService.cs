/*
 * Keeps a per-user local cache of downloaded attachment files, and turns picked video or audio
 * files into unsaved attachment view models before opening the add-idea, add-suggestion or
 * draft-idea screen. The constructor fixes one cache directory from the user's UID. Download,
 * existence check, lookup and delete all derive the same file path through BuildFilePath, so they
 * agree on where a given attachment lives. The two Add…AndNavigate methods build the attachment
 * through CreateNewAttacment into the shared nAttachment field. They then either navigate with a
 * typed tuple or append the attachment to the lists the caller passed in.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Suggestion;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using MvvmCross;
using MvvmCross.Navigation;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.NativeServices
{
    public class AttachmentFileService : IAttachmentFileService
    {
        /// <summary>
        /// Cache directory for the current user, set once in the constructor and used by every
        /// path-based method.
        /// </summary>
        private string directoryPath { get; set; }

        private const string baseFolderName = "InnovationPlatformFiles";
        /// <summary>
        /// Last attachment built by either Add method; each call overwrites it, so it only holds
        /// the most recent one.
        /// </summary>
        private AttachmentCellViewModel nAttachment;

        public AttachmentFileService(IUserContext userContext)
        {
            var folderName = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            // The folder is prefixed with the user's UID so users on one device get separate
            // caches, e.g. UID "42" gives "42-InnovationPlatformFiles" under the personal folder.
            var innovationPlatformFolderName = string.Format("{0}-{1}", userContext.UID, baseFolderName);

            // Get a reference to the personal directory
            directoryPath = Path.Combine(folderName, innovationPlatformFolderName);

            // Creates a dir if one does not exist. 
            Directory.CreateDirectory(directoryPath);
        }

        /// <summary>
        ///     Downloads the and cache attachment.
        /// </summary>
        /// <returns>The and cache attachment.</returns>
        /// <param name="attachment">Attachment.</param>
        public async Task<string> DownloadAttachment(Attachment attachment, Action<int> setProgress)
        {
            // Declared outside the try so the catch can reset it to an empty string.
            string filePath;
            try
            {
                WebClient webClient = new WebClient();
                filePath = BuildFilePath(attachment);

                // Runs once the transfer ends; it resets the caller's progress to 0 and disposes
                // the client, which is created per call.
                webClient.DownloadFileCompleted += (object sender, AsyncCompletedEventArgs e) =>
                {
                    setProgress(0);
                    webClient.Dispose();
                    webClient = null;
                };

                // Forwards WebClient's 0–100 percentage to the caller, e.g. for a progress bar.
                webClient.DownloadProgressChanged += (sender, e) =>
                {
                    setProgress(e.ProgressPercentage);
                };

                // Any network or write failure surfaces here as an exception and goes to the
                // catch; on success the local path is returned.
                await webClient.DownloadFileTaskAsync(new Uri(attachment.Url), filePath);
                return filePath;
            }
            catch (Exception exception)
            {
                // On failure the partly written file is removed so IsFileExists won't report it as
                // cached, progress is reset, and an empty string is returned, which callers must
                // treat as "not downloaded".
                Logger.LogError(exception.ToString());
                DeleteAttachment(attachment);
                setProgress(0);
                filePath = string.Empty;
            }

            return filePath;
        }

        /// <summary>
        ///     Gets if file already downloaded and cached
        /// </summary>
        /// <returns><c>true</c>, if file already downloaded, <c>false</c> if file does not exist locally.</returns>
        /// <param name="attachment">Attachment.</param>
        public bool IsFileExists(Attachment attachment)
        {
            // Only checks presence on disk; a failed download has already been deleted by
            // DownloadAttachment's catch.
            string path = BuildFilePath(attachment);
            return File.Exists(path);
        }

        /// <summary>
        ///     Gets the local file path of the attachment.
        /// </summary>
        /// <returns>The local file path of the attachment.</returns>
        /// <param name="attachment">Attachment.</param>
        public string GetFilePath(Attachment attachment)
        {
            return BuildFilePath(attachment);
        }

        /// <summary>
        /// Path.GetFileName drops any directory part of the server-supplied name, so the file stays
        /// inside the cache folder, and the Id prefix keeps same-named files of different
        /// attachments apart: Id 7 and "docs/report.pdf" give "&lt;dir&gt;/7-report.pdf".
        /// </summary>
        private string BuildFilePath(Attachment attachment)
        {
            var fileName = Path.GetFileName(attachment.FileName);
            return Path.Combine(directoryPath, string.Format("{0}-{1}", attachment.Id, fileName));
        }


        /// <summary>
        ///     Deletes the attachment.
        /// </summary>
        /// <param name="attachment">Attachment.</param>
        public void DeleteAttachment(Attachment attachment)
        {
            var path = BuildFilePath(attachment);
            // File.Delete does not throw when the file is missing, so this is safe to call after a
            // failed download.
            File.Delete(path);
        }

        /// <summary>
        ///     Purges the file cache.
        /// </summary>
        public void PurgeFileCache()
        {
            // Removes the whole user folder and every file in it; the existence check is needed
            // because Directory.Delete throws on a missing directory.
            if (Directory.Exists(directoryPath))
                Directory.Delete(directoryPath, true);
        }

        /// <summary>
        /// Does nothing when fileData is null. Otherwise it builds the attachment and either
        /// navigates or appends to the passed collections.
        /// </summary>
        public async void AddAttachmentVideoAndNavigate(ChallengeListItemModel challenge, ObservableCollection<ChallengeItemCellViewModel> listIdeasOrPosts, ChallengeDetailsViewModel challengeDetailsViewModel, GenericChallengeItem ideaOrPost, FileParams fileData,
            ChallengePhases _phase, ExtendedObservableCollection<AttachmentCellViewModel> AttachmentItemViewModels, List<AttachmentCellViewModel> _unSavedAttachments, string nameViewModel)
        {
            if (fileData != null)
            {
                var dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
                // The loader is shown and hidden at once, before any navigation.
                dialogService.ShowLoading("Saving...");
                dialogService.HideLoading();

                IMvxNavigationService _navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
                // ideaOrPost may be null here (a brand-new draft), in which case the attachment is
                // tied to Guid.Empty.
                nAttachment = CreateNewAttacment(ideaOrPost?.Id ?? Guid.Empty, _phase, fileData);

                // Navigation only happens when no unsaved list was given and the caller is not one
                // of the three add screens; otherwise control falls through to the append at the
                // end.
                if (_unSavedAttachments == null)
                {
                    if (!nameViewModel.Equals("AddIdeaViewModel") && !nameViewModel.Equals("AddSuggestionViewModel") &&
                        !nameViewModel.Equals("AddDraftIdeaViewModel"))
                    {
                        // The parameter is null on this path, so a fresh list is made. It is local
                        // to this method and not seen by the caller.
                        _unSavedAttachments = _unSavedAttachments ?? new List<AttachmentCellViewModel>();
                        _unSavedAttachments.Add(nAttachment);
                        AttachmentItemViewModels?.Add(nAttachment);

                        // Without a challenge the file belongs to a draft idea, so the draft
                        // screen is opened.
                        if (challenge == null)
                        {
                            if (ideaOrPost == null)
                            {
                                // A new draft carries the picked file as its media. An existing
                                // item is cast to DraftIdeaListItemModel and marked Published.
                                ideaOrPost = new DraftIdeaListItemModel {Status = IdeaStatuses.Draft, MediaFileParams = fileData};
                            }
                            else
                            {
                                (ideaOrPost as DraftIdeaListItemModel).Status = IdeaStatuses.Published;
                                if (_unSavedAttachments.Count == 1)
                                {
                                    ideaOrPost.MediaFileParams = fileData;
                                }
                            }

                            // Counter is bumped before navigation so the next screen shows the new
                            // attachment count.
                            ideaOrPost.AttachmentsCount++;
                            var ccc = new Tuple<DraftIdeaListItemModel, ExtendedObservableCollection<DraftIdeaCellViewModel>>(
                                (DraftIdeaListItemModel)ideaOrPost, null);
                            // The tuple's generic type must match the parameter type
                            // AddDraftIdeaViewModel expects, or MvvmCross cannot hand it over.
                            await _navigationService.Navigate<AddDraftIdeaViewModel, Tuple<DraftIdeaListItemModel, ExtendedObservableCollection<DraftIdeaCellViewModel>>>(ccc);
                            return;
                        }
                        else
                        {
                            ideaOrPost.MediaFileParams = fileData;
                            ideaOrPost.AttachmentsCount++;
                            // The seeding phase goes to the suggestion screen; any other phase
                            // goes to the idea screen.
                            if (_phase == ChallengePhases.SeedingIdeation)
                            {
                                var cc = new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel,
                                    SuggestionDetails, ChallengePhases, AttachmentCellViewModel>(challenge.Id, listIdeasOrPosts, challengeDetailsViewModel,
                                    ideaOrPost as SuggestionDetails, ChallengePhases.SeedingIdeation, nAttachment);
                                await _navigationService.Navigate<AddSuggestionViewModel, Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>,
                                    ChallengeDetailsViewModel, SuggestionDetails, ChallengePhases, AttachmentCellViewModel>>(cc);
                                return;
                            }

                            else
                            {
                                (ideaOrPost as IdeaExtendedDetails).Status = IdeaStatuses.Draft;
                                // The idea is set to Draft and the phase is always sent as
                                // InnovationIdeation, whatever _phase was.
                                var ccc = new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel,
                                    IdeaExtendedDetails, ChallengePhases, AttachmentCellViewModel>(challenge.Id, listIdeasOrPosts, challengeDetailsViewModel,
                                    ideaOrPost as IdeaExtendedDetails, ChallengePhases.InnovationIdeation, nAttachment);
                                await _navigationService.Navigate<AddIdeaViewModel, Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>,
                                    ChallengeDetailsViewModel, IdeaExtendedDetails, ChallengePhases, AttachmentCellViewModel>>(ccc);
                                return;
                            }
                        }
                    }
                }

                // Reached when the caller passed a list or is an add screen: the attachment is
                // added to both the unsaved list and the displayed collection instead of
                // navigating.
                if (_unSavedAttachments == null)
                {
                    _unSavedAttachments = new List<AttachmentCellViewModel>();
                }

                _unSavedAttachments.Add(nAttachment);
                AttachmentItemViewModels.Add(nAttachment);
            }
        }

        /// <summary>
        /// Reads a recorded audio file into FileParams (base64 data plus multipart content), then
        /// routes like the video method. The only differences are that only two screen names skip
        /// navigation and an existing draft is reused as is.
        /// </summary>
        public async void AddAttachmentAudioAndNavigate(ChallengeListItemModel challenge, ObservableCollection<ChallengeItemCellViewModel> listIdeasOrPosts, ChallengeDetailsViewModel challengeDetailsViewModel, GenericChallengeItem ideaOrPost, string pathFile,
            ChallengePhases _phase, List<AttachmentCellViewModel> _unSavedAttachments, ExtendedObservableCollection<AttachmentCellViewModel> AttachmentItemViewModels, string nameViewModel)
        {
            var dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            dialogService.ShowLoading("Saving...");
            FileParams fileData = new FileParams();
            byte[] file = null;
            // A blank or missing path leaves file null, so fileData.Data stays null and only the
            // loader is hidden.
            if (!string.IsNullOrWhiteSpace(pathFile) && File.Exists(pathFile))
                file = File.ReadAllBytes(pathFile);
            if (file != null && file.Length != 0)
            {
                var fileBase64 = Convert.ToBase64String(file);
                fileData.FileRole = FileTypeRoles.Audio;
                fileData.FileSize = file.Length;
                fileData.FilePath = pathFile;
                fileData.Data = fileBase64;
                // The name is the last '/' segment and the extension is the text after the last
                // dot, e.g. "/data/rec/voice.m4a" gives "voice.m4a" and "m4a"; a name without a
                // dot gets an empty extension.
                var removedStringAudio = pathFile.Split('/');
                fileData.Name = removedStringAudio[removedStringAudio.Length - 1];
                var multipartContent = new MultipartFormDataContent();
                // The stream is handed to StreamContent and stays open inside the multipart
                // content, which later uploads read from.
                var fileStream = File.OpenRead(pathFile);
                multipartContent.Add(new StreamContent(fileStream), "file", fileData.Name);
                fileData.MultipartContent = multipartContent;
                var removedStringDots = fileData.Name.Split('.');
                fileData.FileExtension = removedStringDots.Length > 1 ? removedStringDots[removedStringDots.Length - 1] : string.Empty;
            }

            // Hides the loader when there is nothing to attach, because the block below will not
            // run.
            if (fileData.Data == null)
                dialogService.HideLoading();

            if (fileData != null && fileData.Data != null)
            {
                dialogService.HideLoading();
                IMvxNavigationService _navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
                // ideaOrPost must not be null here, since its Id is read directly.
                nAttachment = CreateNewAttacment(ideaOrPost.Id, _phase, fileData);

                if (_unSavedAttachments == null)
                {
                    if (!nameViewModel.Equals("AddIdeaViewModel") && !nameViewModel.Equals("AddSuggestionViewModel"))
                    {
                        _unSavedAttachments = new List<AttachmentCellViewModel>();
                        _unSavedAttachments.Add(nAttachment);

                        if (challenge == null)
                        {
                            // On the draft path the existing item is cast to
                            // DraftIdeaListItemModel; the cast throws if it is another type.
                            ideaOrPost.AttachmentsCount++;
                            ideaOrPost.MediaFileParams = fileData;
                            var ccc = new Tuple<DraftIdeaListItemModel, ExtendedObservableCollection<DraftIdeaCellViewModel>>(
                                (DraftIdeaListItemModel)ideaOrPost, null);
                            await _navigationService.Navigate<AddDraftIdeaViewModel, Tuple<DraftIdeaListItemModel, ExtendedObservableCollection<DraftIdeaCellViewModel>>>(ccc);
                            return;
                        }
                        else
                        {
                            ideaOrPost.AttachmentsCount++;
                            ideaOrPost.MediaFileParams = fileData;
                            if (_phase == ChallengePhases.SeedingIdeation)
                            {
                                // Unlike the video method, the caller's _phase is passed through
                                // unchanged.
                                var cc = new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel,
                                    SuggestionDetails, ChallengePhases, AttachmentCellViewModel>(challenge.Id, listIdeasOrPosts, challengeDetailsViewModel,
                                    ideaOrPost as SuggestionDetails, _phase, nAttachment);
                                await _navigationService.Navigate<AddSuggestionViewModel, Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>,
                                    ChallengeDetailsViewModel, SuggestionDetails, ChallengePhases, AttachmentCellViewModel>>(cc);
                                return;
                            }

                            else
                            {
                                // The idea keeps its current status here, and the phase passed is
                                // the caller's _phase.
                                var ccc = new Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel,
                                    IdeaExtendedDetails, ChallengePhases, AttachmentCellViewModel>(challenge.Id, listIdeasOrPosts, challengeDetailsViewModel,
                                    ideaOrPost as IdeaExtendedDetails, _phase, nAttachment);
                                await _navigationService.Navigate<AddIdeaViewModel, Tuple<Guid, ObservableCollection<ChallengeItemCellViewModel>,
                                    ChallengeDetailsViewModel, IdeaExtendedDetails, ChallengePhases, AttachmentCellViewModel>>(ccc);
                                return;
                            }
                        }
                    }
                }

                if (_unSavedAttachments == null)
                {
                    _unSavedAttachments = new List<AttachmentCellViewModel>();
                }

                _unSavedAttachments.Add(nAttachment);
                AttachmentItemViewModels.Add(nAttachment);
            }
        }

        /// <summary>
        /// A seeding-phase file becomes a suggestion attachment keyed by SuggestionId; every other
        /// phase becomes an idea attachment keyed by IdeaId. Url holds the local file path until
        /// upload, and Key is a fresh Guid, so two picks of the same file stay distinct.
        /// </summary>
        private AttachmentCellViewModel CreateNewAttacment(Guid ideaOrSuggestionId, ChallengePhases phase, FileParams fileParams)
        {
            if (phase == ChallengePhases.SeedingIdeation)
            {
                var attachment = new ChallengeSuggestionAttachment
                {
                    SuggestionId = ideaOrSuggestionId.ToString(),
                    Url = fileParams.FilePath,
                    Content = fileParams.Data,
                    Key = Guid.NewGuid().ToString(),
                    FileName = fileParams.Name,
                    Size = (int)fileParams.FileSize,
                    Phase = phase,
                    MultipartContent = fileParams.MultipartContent
                };
                // Wraps the model in a cell view model, the form both the unsaved list and the
                // displayed collection hold.
                return AttachmentCellViewModel.Create(attachment);
            }

            else
            {
                var attachment = new ChallengeIdeaAttachment
                {
                    IdeaId = ideaOrSuggestionId.ToString(),
                    Url = fileParams.FilePath,
                    Content = fileParams.Data,
                    Key = Guid.NewGuid().ToString(),
                    FileName = fileParams.Name,
                    Size = (int)fileParams.FileSize,
                    Phase = phase,
                    MultipartContent = fileParams.MultipartContent
                };
                return AttachmentCellViewModel.Create(attachment);
            }
            
        }
    }
}
