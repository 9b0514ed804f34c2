/*
 * Turns a fraction into a whole percentage by multiplying by 100 and truncating toward zero, so
 * 0.257 becomes 25.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters
{
    public class FloatToIntConverter : MvxValueConverter<float, int>
    {
        protected override int Convert(float value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)(value * 100);
        }
    }
}
