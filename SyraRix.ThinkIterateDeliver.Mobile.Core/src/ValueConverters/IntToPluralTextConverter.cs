/*
 * Returns the parameter text and appends "s" for every count other than one, so 0 and 2 give
 * "items" while 1 gives "item".
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters;
using System;
using System.Globalization;

using MvvmCross.Converters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters
{
    public class IntToPluralTextConverter : MvxValueConverter<int, string>
    {
        protected override string Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string parameter becomes null, and appending to null yields just "s".
            var text = parameter as string;
            if (value != 1)
            {
                text += "s";
            }
            return text;
        }
    }
}
