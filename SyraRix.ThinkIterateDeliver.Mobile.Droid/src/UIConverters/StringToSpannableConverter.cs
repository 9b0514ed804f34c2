/*
 * Wraps a bound string in a SpannableString that starts with a bold label, then a space, then the
 * value. A null value leaves only the label and the space.
 */
using System;
using System.Globalization;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using MvvmCross.Converters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class StringToSpannableConverter : MvxValueConverter<string, SpannableString>
    {
        string spanBold = "Objective:";

        protected override SpannableString Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            SpannableString ss = new SpannableString($"{spanBold} {value}");

            // The end index is exclusive, so only the label is bold.
            ss.SetSpan(new StyleSpan(TypefaceStyle.Bold), 0, spanBold.Length, SpanTypes.ExclusiveExclusive);
            return ss;
        }
    }
}
