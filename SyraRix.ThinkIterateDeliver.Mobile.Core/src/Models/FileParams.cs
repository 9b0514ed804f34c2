/*
 * Bundles what is known about a file for sending: name, path, size, extension, role, an untyped
 * Uri, optional string Data, a prepared multipart body and a flag for video recordings. It has no
 * behaviour.
 */
using System.Net.Http;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class FileParams
    {
        public string Data { get; set; }
        public string Name { get; set; }
        public string FilePath { get; set; }
        public long FileSize { get; set; }
        public string FileExtension { get; set; }

        public object Uri { get; set; }
        public FileTypeRoles FileRole { get; set; }
        public MultipartFormDataContent MultipartContent { get; set; }

        public bool IsVideoRecording { get; set; }
    }
}
