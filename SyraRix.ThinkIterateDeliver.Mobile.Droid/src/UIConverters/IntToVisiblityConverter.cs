/*
 * Turns an integer into an Android view visibility by the same rule as the gone converter: 0
 * hides, anything else shows.
 */
using System;
using Android.App;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Views;
using Google.Android.Material.BottomSheet;
using MvvmCross.Converters;
using MvvmCross.Platforms.Android;
using SyraRix.ThinkIterateDeliver.Mobile.Droid;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{

    public class IntToVisiblityConverter : MvxValueConverter<int, ViewStates>
    {
        #region implemented abstract members of MvxValueConverter
        protected override ViewStates Convert(int value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Gone rather than Invisible is returned for 0, so the hidden view takes no layout
            // space; a value of 3 or -1 gives Visible.
            if ( value != 0 )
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
