/*
 * Yields true only for negative numbers. Zero, positive values and NaN all give false.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters
{
    public class NumberToBooleanConverter : MvxValueConverter<float, bool>
    {
        protected override bool Convert(float value, Type targetType, object parameter, CultureInfo culture)
        {
            return value < 0;
        }
    }
}
