/*
 * Turns an integer into an Android view visibility so that a count or flag can show or hide a
 * view.
 */
using System;
using Android.Views;
using MvvmCross.Converters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class IntToVisibilityGoneConverter : MvxValueConverter<int, ViewStates>
    {
        #region implemented abstract members of MvxValueConverter
        protected override ViewStates Convert(int value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only exactly 0 hides the view as Gone, which frees its layout space; negative values
            // count as nonzero and show it.
            if (value != 0)
            {
                return ViewStates.Visible;
            }
            else
            {
                return ViewStates.Gone;
            }
        }
        #endregion
    }
}
