/*
 * Yields true only when the integer is zero. Any other value, negatives included, gives false.
 */
using System;
using System.Globalization;

using MvvmCross.Converters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters
{
    public class IntToBoolConverter : MvxValueConverter<int, bool>
    {
        protected override bool Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == 0;
        }
    }
}
