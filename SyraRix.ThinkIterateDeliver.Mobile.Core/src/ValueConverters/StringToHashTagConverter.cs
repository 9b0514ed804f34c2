/*
 * Puts a hash sign in front of the text, so "design" becomes "#design". Null gives just "#".
 */
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters
{
    public class StringToHashTagConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return "#" + value;
        }
    }
}
