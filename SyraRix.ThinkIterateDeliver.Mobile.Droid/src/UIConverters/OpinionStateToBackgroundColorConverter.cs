/*
 * Gives a background color for an opinion from a flag, and reads the current theme only when the
 * flag is false.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using MvvmCross.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class OpinionStateToBackgroundColorConverter : MvxValueConverter<bool, Color>
    {
        #region implemented abstract members of MvxValueConverter
        protected override Color Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // When false, any theme other than the day theme gets white, and the day theme gets
            // the gray Rgb(118, 118, 118).
            if ( !value )
            {
                if(ThemesDecorator.Instance().GetCurentTheme() != Themes.DayTheme)
                {
                    return Color.White;
                }
                return Color.Rgb(118, 118, 118);
            }

            // A true value always gets this same blue, whatever the theme.
            return Color.Rgb(40, 147, 216);
        }
        #endregion
    }
}
