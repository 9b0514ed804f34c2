/*
 * Picks the back arrow icon: white whenever an image URL string is present, otherwise blue only in
 * the day theme.
 */
using System;
using MvvmCross.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class ImageUrlToBackButtonResourceConverter : MvxValueConverter<string, int>
    {
        protected override int Convert(string value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ( !String.IsNullOrEmpty(value) )
            {
                return Resource.Mipmap.ic_left_arrow_white;
            }
            // With no URL the current theme decides, and every theme but the day theme keeps the
            // white arrow.
            if (ThemesDecorator.Instance().GetCurentTheme() != Themes.DayTheme)
            {
                return Resource.Mipmap.ic_left_arrow_white;
            }
            return Resource.Mipmap.ic_left_arrow_blue;
        }
    }
}
