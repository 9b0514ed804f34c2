/*
 * Formats a date-time offset as month/day/year. The slashes are quoted, so they stay literal
 * slashes whatever the culture's date separator is.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters
{
    public class DateTimeToStringConverter : MvxValueConverter<DateTimeOffset, string>
    {
        protected override string Convert(DateTimeOffset value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString("MM'/'dd'/'yyyy");
        }
    }
}
