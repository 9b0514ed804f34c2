/*
 * Chooses the background image for the filter icon from a string value and the current app theme.
 */
using System;
using MvvmCross.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class CoverExistingToFilterIconBackgroundConverter : MvxValueConverter<string, int>
    {
        protected override int Convert(string value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // Any non-empty value gives the yellow background whatever the theme. With no value,
            // only the day theme gives the blue one.
            if ( !string.IsNullOrEmpty(value) )
            {
                return Resource.Mipmap.filterIconYellowBack;
            }
            if (ThemesDecorator.Instance().GetCurentTheme() != Themes.DayTheme)
            {
                return Resource.Mipmap.filterIconYellowBack;
            }
            return Resource.Mipmap.filterIconBlueBack;

        }
    }
}
