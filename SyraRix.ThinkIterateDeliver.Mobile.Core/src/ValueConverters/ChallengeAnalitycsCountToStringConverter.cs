/*
 * Formats a count followed by a label passed as the binding parameter, so 5 with "ideas" gives "5
 * ideas".
 */
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters
{
    public class ChallengeAnalitycsCountToStringConverter : MvxValueConverter<int, string>
    {
        protected override string Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            return $"{value} {(string)parameter}";
        }
    }
}
