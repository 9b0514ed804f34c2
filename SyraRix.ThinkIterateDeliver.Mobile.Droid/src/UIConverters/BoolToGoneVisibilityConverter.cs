/*
 * Binds a bool to Android view visibility: true shows the view, and false hides it as Gone, so it
 * takes no layout space.
 */
using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Converters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class BoolToGoneVisibilityConverter : MvxValueConverter<bool, ViewStates>
    {
        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
