/*
 * Chooses a file-type icon drawable for a file name by its lower-cased extension, and takes the
 * light or dark variant of each icon from the app's current theme. The theme is read on every
 * conversion, so icons follow a theme change only when the binding converts again. Extensions not
 * listed here fall back to the universal icon.
 */
using System;
using System.Globalization;
using System.IO;
using MvvmCross.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class FileExtentionToIconFileTypeConverter : MvxValueConverter<string, int>
    {
        protected override int Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            // Lower-casing lets "Report.DOCX" match ".docx". Only the last extension counts, so
            // "a.tar.zip" gives ".zip", and a null value throws here.
            var fileExtention = Path.GetExtension(value.ToLower());

            // Any theme other than Light selects the dark icons.
            bool isLightTheme = ThemesDecorator.Instance().GetCurentTheme() == Themes.Light;

            // Stacked cases share one icon; for example, ".xls" and ".xlsx" both map to the xsl
            // drawables.
            switch (fileExtention)
            {
                case ".doc":
                case ".docx":
                    return isLightTheme ? Resource.Drawable.doc_light : Resource.Drawable.doc_dark;
                case ".pdf":
                    return isLightTheme ? Resource.Drawable.pdf_light : Resource.Drawable.pdf_dark;
                case ".ppt":
                case ".pptx":
                    return isLightTheme ? Resource.Drawable.ppt_light : Resource.Drawable.ppt_dark;
                case ".xls":
                case ".xlsx":
                    return isLightTheme ? Resource.Drawable.xsl_light : Resource.Drawable.xsl_dark;
                case ".zip":
                    return isLightTheme ? Resource.Drawable.zip_light : Resource.Drawable.zip_dark;
                case ".rar":
                    return isLightTheme ? Resource.Drawable.rar_file_light : Resource.Drawable.rar_file_dark;
                // Rich text reuses the pdf icons rather than having its own.
                case ".rtf":
                    return isLightTheme ? Resource.Drawable.pdf_light : Resource.Drawable.pdf_dark;
                case ".wav":
                    return isLightTheme ? Resource.Drawable.wav_light : Resource.Drawable.wav_dark;
                case ".mp3":
                    return isLightTheme ? Resource.Drawable.mp3_light : Resource.Drawable.mp3_dark;
                case ".gif":
                    return isLightTheme ? Resource.Drawable.gif_light : Resource.Drawable.gif_dark;
                case ".jpg":
                case ".jpeg":
                    return isLightTheme ? Resource.Drawable.jpeg_light : Resource.Drawable.jpeg_dark;
                case ".png":
                    return isLightTheme ? Resource.Drawable.png_light : Resource.Drawable.png_dark;
                case ".txt":
                    return isLightTheme ? Resource.Drawable.text_light : Resource.Drawable.text_dark;
                // These four video extensions share the mov icons.
                case ".3gp":
                case ".mpg":
                case ".mpeg":
                case ".mpe":
                    return isLightTheme ? Resource.Drawable.mov_light : Resource.Drawable.mov_dark;
                case ".mp4":
                    return isLightTheme ? Resource.Drawable.mp4_light : Resource.Drawable.mp4_dark;
                case ".avi":
                    return isLightTheme ? Resource.Drawable.avi_light : Resource.Drawable.avi_dark;
                // Only ".tif" is listed, so ".tiff" reaches the default and gets the universal
                // icon.
                case ".tif":
                    return isLightTheme ? Resource.Drawable.tiff_light : Resource.Drawable.tiff_dark;
                default:
                    return isLightTheme ? Resource.Drawable.universal_light : Resource.Drawable.universal_dark;
            }
        }
    }
}
