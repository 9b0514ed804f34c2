/*
 * Maps an enabled flag to the send icon: false gives the disabled image and true gives the active
 * one.
 */
using System;
using MvvmCross.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class EnabledToPostImageResourceConvetrer : MvxValueConverter<bool, int>
    {
        protected override int Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!value)
            {
                return Resource.Mipmap.ic_send_disabled;
            }
            else
            {
                return Resource.Mipmap.ic_send_active;
            }
        }
    }
}
