/*
 * Maps a contributor's ranking place to a medal image resource.
 */
using System;
using MvvmCross.Converters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class ContributorPlaceToImageConverter : MvxValueConverter<int, int>
    {
        #region implemented abstract members of MvxValueConverter
        protected override int Convert(int value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            switch (value)
            {
                case 1:
                    return Resource.Mipmap.first_place;
                case 2:
                    return Resource.Mipmap.second_place;
                case 3:
                    return Resource.Mipmap.third_place;
                // Any place other than 1, 2 or 3, including 0 and negative numbers, falls back to
                // the second-place image.
                default:
                    return Resource.Mipmap.second_place;
            }
        }
        #endregion
    }
}
