/*
 * Shows a reward type as its enum member name, and turns the Unknown member into an empty string.
 */
using System;
using System.Globalization;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using MvvmCross.Converters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Converters
{
    public class RewardTypesToStringConverter : MvxValueConverter<RewardTypes, string>
    {
        protected override string Convert(RewardTypes value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == RewardTypes.Unknown)
            {
                return string.Empty;
            }

            // Other members show their raw enum name, with no localisation or casing change.
            return value.ToString();
        }
    }
}
