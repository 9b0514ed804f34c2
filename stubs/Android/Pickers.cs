// Stand-in for Xamarin.Essentials' MediaPicker and FilePicker on the device, and the FileResult they answer with (the package's netstandard build has no picker and cannot read a file).
// The user picks the file the host was given beforehand (ActivityHost.PendingPick, the host's `pick PATH`); with none given, the user
// cancels (null). The classes sit in the app's root namespace, so the app's calls bind to them before the package's own.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Xamarin.Essentials;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid
{
    public static class MediaPicker
    {
        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) => Pickers.Answer("pick photo", options?.Title);
        public static Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) => Pickers.Answer("take photo", options?.Title);
    }

    public static class FilePicker
    {
        public static Task<FileResult> PickAsync(PickOptions options = null) => Pickers.Answer("pick file", options?.PickerTitle);
    }

    // Xamarin.Essentials' netstandard FileResult cannot read its file (that is platform code): this one opens the picked file.
    public class FileResult : Xamarin.Essentials.FileResult
    {
        public FileResult(string fullPath, string contentType) : base(fullPath, contentType) { }
        public new Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    static class Pickers
    {
        // Each pick takes the pending file once.
        internal static Task<FileResult> Answer(string kind, string title)
        {
            var path = ActivityHost.PendingPick;
            ActivityHost.PendingPick = null;
            Console.WriteLine($"[picker] {kind} ({title}): {path ?? "cancelled"}");
            return Task.FromResult(path == null ? null : new FileResult(path, ContentType(path)));
        }

        static string ContentType(string path) => Path.GetExtension(path).ToLowerInvariant() switch
        {
            ".png" => "image/png", ".jpg" or ".jpeg" => "image/jpeg", ".gif" => "image/gif", ".mp4" => "video/mp4", ".pdf" => "application/pdf",
            _ => "application/octet-stream",
        };
    }
}
