/*
 * Maps a string to visibility: null, empty or whitespace gives Gone, and any other text gives
 * Visible. A true converter parameter inverts the result, and a non-null parameter that is not a
 * bool throws on the cast.
 */
using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Converters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class StringToVisibilityConverter : MvxValueConverter<string, ViewStates>
    {
        protected override ViewStates Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            var convertedValue = string.IsNullOrWhiteSpace(value) ? ViewStates.Gone : ViewStates.Visible;

            if (parameter != null && (bool)parameter)
            {
                var reversedValue = convertedValue != ViewStates.Gone ? ViewStates.Gone : ViewStates.Visible;
                return reversedValue;
            }
            return convertedValue;
        }
    }
}
