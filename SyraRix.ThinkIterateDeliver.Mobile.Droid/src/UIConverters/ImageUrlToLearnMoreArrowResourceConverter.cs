/*
 * Picks the learn-more arrow icon from an image URL string: null or empty gives the white arrow,
 * and any other text, even whitespace, gives the blue one.
 */
using System;
using MvvmCross.Converters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class ImageUrlToLearnMoreArrowResourceConverter : MvxValueConverter<string, int>
    {
        protected override int Convert(string value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ( string.IsNullOrEmpty(value) )
            {
                return Resource.Mipmap.ic_learn_more_arrow_white;
            }
            else
            {
                return Resource.Mipmap.ic_learn_more_arrow_blue;
            }
        }
    }
}
