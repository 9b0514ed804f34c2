/*
 * Renders a user message with the user's name inserted at a given position and highlighted in
 * colour and bold.
 */
using System;
using System.Globalization;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Widget;
using MvvmCross.Converters;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class UserMessageToSpannableStringConverter : MvxValueConverter<UserMessage, SpannableString>
    {
        protected override SpannableString Convert(UserMessage value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null message gives empty text rather than throwing.
            if ( value == null )
            {
                return new SpannableString(string.Empty);
            }


            // A position of -1 means the message has no name slot, so the text is shown unstyled.
            if ( value.UserNamePosition == -1 )
            {
                return new SpannableString(value.Message);
            }

            // The position must lie between 0 and the message length, and the name must be
            // non-null, or Insert throws. For example, a 3-character name at position 0 is styled
            // over the range 0 to 3.
            var text = value.Message.Insert(value.UserNamePosition, value.Name);

            var length = value.Name.Length;

            var startIndex = value.UserNamePosition;
            var endIndex = startIndex + length;

            var spannableString = new SpannableString(text);

            // The colour and bold spans cover exactly the inserted name. The end index is
            // exclusive.
            spannableString.SetSpan(new ForegroundColorSpan(new Color(40, 147, 216)), startIndex, endIndex, SpanTypes.ExclusiveExclusive);
            spannableString.SetSpan(new StyleSpan(Android.Graphics.TypefaceStyle.Bold), startIndex, endIndex, SpanTypes.ExclusiveExclusive);

            return spannableString;


        }
    }
}
