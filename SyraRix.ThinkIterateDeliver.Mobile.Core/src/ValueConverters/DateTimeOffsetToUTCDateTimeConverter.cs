/*
 * Converts a date-time offset to a DateTime in UTC, so bound views get the same instant whatever
 * the original offset.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters
{
    public class DateTimeOffsetToUTCDateTimeConverter : MvxValueConverter<DateTimeOffset, DateTime>
    {
        protected override DateTime Convert(DateTimeOffset value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.UtcDateTime;
        }
    }
}
