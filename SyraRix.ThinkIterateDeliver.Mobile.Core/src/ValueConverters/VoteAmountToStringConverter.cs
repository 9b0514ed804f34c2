/*
 * Formats a vote amount with one decimal place, then replaces any dot with a comma, so 4.5 shows
 * as "4,5" whether the current culture uses a dot or a comma.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters
{
    public class VoteAmountToStringConverter : MvxValueConverter<double, string>
    {
        protected override string Convert(double value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Format("{0:0.0}", value).Replace(".", ",");
        }
    }
}
