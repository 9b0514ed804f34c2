/*
 * Puts the count in front of a noun taken from the binding parameter and adds "s" unless the count
 * is one. For example, 1 gives "1 idea" and 3 gives "3 ideas".
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters
{
    public class PluralizationConverter : MvxValueConverter<int, string>
    {
        protected override string Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            var name = parameter as string;

            // The noun is required, so a missing or non-string parameter throws.
            if (name == null)
            {
                throw new Exception("you must provide object name as parameter ");
            }

            if (value == 1)
            {
                return $"{value} {name}";
            }

            // Zero and every other count take the plural form.
            return value == 0 ? $"{value} {name}s" : $"{value} {name}s";
        }
    }
}
