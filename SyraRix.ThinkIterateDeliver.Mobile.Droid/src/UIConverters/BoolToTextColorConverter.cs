/*
 * Maps a flag to a text colour, with a way to invert it. A false result gives the ARGB colour with
 * alpha 38, and true gives a fixed RGB colour.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using MvvmCross.Converters;
using MvvmCross.Platforms.Android;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class BoolToTextColorConverter : MvxValueConverter<bool, Color>
    {
        #region implemented abstract members of MvxValueConverter
        protected override Color Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A boxed true parameter flips the input. A null, a false or a non-bool parameter
            // leaves it as is.
            if ( parameter != null && parameter is bool && (bool)parameter )
            {
                value = !value;
            }

            if ( !value )
            {
                return Color.Argb(38, 0, 0, 0);
            }

            return Color.Rgb(40, 147, 216);
        }
        #endregion
    }
}
