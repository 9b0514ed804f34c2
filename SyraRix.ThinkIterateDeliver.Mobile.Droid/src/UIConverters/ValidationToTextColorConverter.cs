/*
 * Maps a validation result to a text colour parsed from a hex string, using one colour for false
 * (invalid) and another for true (valid).
 */
using System;
using Android.Graphics;
using MvvmCross.Converters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class ValidationToTextColorConverter : MvxValueConverter<bool, Color>
    {
        #region implemented abstract members of MvxValueConverter

        protected override Color Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ( !value )
            {
                return Color.ParseColor("#f44336");
            }

            return Color.ParseColor("#4c000000");
        }

        #endregion
    }
}
