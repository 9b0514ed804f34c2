using System;
using System.Globalization;
using System.IO;
using MvvmCross.Converters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    /// <summary>
    /// Image path for an image view: a URL or a path with an extension is kept, a bare asset name gets
    /// ".svg" (the app's icons are svg assets), and an empty value gives null, which shows no image.
    /// </summary>
    public class ImagePathConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }
            value = value.Trim();
            return Uri.IsWellFormedUriString(value, UriKind.Absolute) || Path.HasExtension(value) ? value : value + ".svg";
        }
    }
}
