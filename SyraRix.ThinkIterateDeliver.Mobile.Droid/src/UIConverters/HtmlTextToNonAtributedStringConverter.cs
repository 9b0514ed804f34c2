/*
 * Turns HTML markup into plain display text by rendering it with Android's Html parser and keeping
 * only the characters. Text without tags is returned untouched.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Android.OS;
using Android.Text;
using MvvmCross.Converters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class HtmlTextToNonAtributedStringConverter : MvxValueConverter<string, string>
    {
        private readonly Regex tagRegex = new Regex("<[^>]+>");

        protected override string Convert(string value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Only strings with at least one tag are parsed. Null, empty and tag-free text return
            // as they came in.
            if ( !string.IsNullOrEmpty(value) && tagRegex.IsMatch(value) )
            {
                var spanned = this.GetAttributedStringFromHtml(value);

                // Newlines that the rendering leaves at either end are trimmed.
                var copyNoEndingLines = spanned.ToString().Trim('\n');

                return copyNoEndingLines;
            }

            return value;
        }

        private ISpanned GetAttributedStringFromHtml(string html)
        {
            // From API level 24 the overload with an explicit legacy mode is used. Older devices
            // only have the single-argument form.
            if ( (int)Build.VERSION.SdkInt >= 24 )
            {
                return Html.FromHtml(html, FromHtmlOptions.ModeLegacy);
            }
            return Html.FromHtml(html);
        }
    }
}
