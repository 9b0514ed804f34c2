/*
 * Yields true when there is at most one stage. The parameter "inverse" flips the result, so 2
 * stages give true with it.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters
{
    public class StagesCountToHiddenConverter : MvxValueConverter<int, bool>
    {
        protected override bool Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = value <= 1;
            if ((string)parameter == "inverse")
                return !result;
            return result;
        }
    }
}
