/*
 * Multiplies by 100 for progress bars on a percent scale and keeps the fraction, so 0.5 gives 50.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters
{
    public class ProgressBarProgressConverter : MvxValueConverter<float, float>
    {
        protected override float Convert(float value, Type targetType, object parameter, CultureInfo culture)
        {
            return value * 100;
        }
    }
}
