/*
 * Builds attachment file names and attachment cell view models for picked files, and drains
 * streams into byte arrays. GetAttachmentName derives a name from a URL and falls back to a type
 * guess when the URL has no extension. CreateNewAttacment wraps a FileParams in a suggestion or
 * idea attachment depending on the challenge phase. ReadFully turns stream content into the bytes
 * such models can hold.
 */
using System.IO;
using System.Linq;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public static class AttachmentsHelper
    {
        /// <summary>
        /// A URL with an extension keeps its own file name. Otherwise the last '/' segment is used,
        /// and a suffix is picked by substring tests in order: "image" anywhere in the URL wins
        /// over "video", which wins over the extension argument. Example: ".../media/image/abc"
        /// gives "abc.jpg". A URL ending in '/' has an empty last segment, so the result is only
        /// the suffix, or empty.
        /// </summary>
        public static string GetAttachmentName(string urlFile, string extension)
        {
            if (Path.HasExtension(urlFile))
                return Path.GetFileName(urlFile);

            var attachmentName = string.Empty;
            var arrayUrlFile = urlFile.Split('/');
            attachmentName = arrayUrlFile[arrayUrlFile.Count() - 1];
            if (urlFile.Contains("image"))
            {
                return $"{attachmentName}.jpg";
            }
            else if (urlFile.Contains("video"))
            {
                return $"{attachmentName}.mp4";
            }
            else if (!string.IsNullOrEmpty(extension))
            {
                return $"{attachmentName}.{extension}";
            }

            return attachmentName;
        }


        /// <summary>
        /// The Learn phase produces a suggestion attachment keyed by the given id, and every other
        /// phase produces an idea attachment. Each call gets a fresh GUID key, so two calls with
        /// the same file never share a key.
        /// </summary>
        public static AttachmentCellViewModel CreateNewAttacment(string ideaOrSuggestionId, ChallengePhases phase, FileParams file)
        {
            AttachmentCellViewModel vm;

            if (phase == ChallengePhases.Learn)
                vm = AttachmentCellViewModel.Create(new ChallengeSuggestionAttachment()
                {
                    SuggestionId = ideaOrSuggestionId,
                    Url = file.FilePath,
                    Content = file.Data,
                    Key = System.Guid.NewGuid().ToString(),
                    FileName = file.Name,
                    Size = (int)file.FileSize,
                    Phase = phase,
                    MultipartContent = file.MultipartContent,
                });
            else
                vm = AttachmentCellViewModel.Create(new ChallengeIdeaAttachment()
                {
                    IdeaId = ideaOrSuggestionId,
                    Url = file.FilePath,
                    Content = file.Data,
                    Key = System.Guid.NewGuid().ToString(),
                    FileName = file.Name,
                    Size = (int)file.FileSize,
                    Phase = phase,
                    MultipartContent = file.MultipartContent,
                });

            return vm;
        }

        /// <summary>
        /// Copies from the stream's current position to its end in 16 KB chunks and stops when Read
        /// returns 0. The input stream is not disposed here and stays with the caller.
        /// </summary>
        public static byte[] ReadFully(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }
    }
}
