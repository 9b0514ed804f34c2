/*
 * Maps an attachment file name to one of three drawable poster resource ids by its extension, for
 * MvvmCross bindings: a match in the first list gives the camera poster, a match in the second
 * list gives the mic poster, and anything else gives the file poster.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using MvvmCross.Converters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class AttachmentImageLogoConverter : MvxValueConverter<string, int>
    {
        protected override int Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".bmp", ".dds", ".gif", ".jfif", ".psd", ".pspimage", ".tga", ".thm", ".tif", ".tiff", ".yuv" };
            string[] soundExtensions =
            {
                ".3g2",
                ".3gp",
                ".asf",
                ".avi",
                ".flv",
                ".m4v",
                ".mov",
                ".mp4",
                ".mpg",
                ".rm",
                ".srt",
                ".swf",
                ".wmv",
                ".aif",
                ".iff",
                ".m3u",
                ".m4a",
                ".mid",
                ".mp3",
                ".mpa",
                ".wav",
                ".wma"
            };

            // Lower-casing first makes the match case-insensitive, so "Photo.JPG" yields ".jpg".
            // Only the part after the last dot counts, and a null value throws here.
            var fileExtension = Path.GetExtension(value.ToLower());
            var isImage = imageExtensions.Contains(fileExtension);
            var isSound = soundExtensions.Contains(fileExtension);

            // The image list is checked first, although no extension appears in both lists.
            if (isImage)
            {
                return Resource.Drawable.camera_poster;
            }
            else if (isSound)
            {
                return Resource.Drawable.mic_poster;
            }
            else
            {
                return Resource.Drawable.file_poster;
            }
        }

    }
}
