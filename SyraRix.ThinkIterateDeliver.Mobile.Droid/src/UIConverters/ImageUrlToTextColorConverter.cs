/*
 * Picks a text color from an image URL and the theme: black only when the URL is null or empty and
 * the Light theme is active, and white otherwise. Because && short-circuits, the theme is read
 * only when there is no URL.
 */
using System;
using System.Globalization;
using Android.Text;
using Android.Views;
using MvvmCross.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class ImageUrlToTextColorConverter : MvxValueConverter<string, Android.Graphics.Color>
    {
        protected override Android.Graphics.Color Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(value) && ThemesDecorator.Instance().GetCurentTheme() == Themes.Light)
            {
                return Android.Graphics.Color.Black;
            }
            return Android.Graphics.Color.White;
        }
    }
}
