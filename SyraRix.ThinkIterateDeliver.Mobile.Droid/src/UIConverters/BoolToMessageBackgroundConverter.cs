/*
 * Maps a flag to a message background colour: false gives gray and true gives red.
 */
using System;
using Android.Graphics;
using MvvmCross.Converters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class BoolToMessageBackgroundConverter : MvxValueConverter<bool, Color>
    {
        protected override Color Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if ( !value )
            {
                return Color.Gray;
            }
            return Color.Red;
        }
    }
}
