/*
 * Picks one of two texts passed as a string tuple parameter: Item1 when validation passes, Item2
 * when it fails.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters
{
    public class ValidationToDescriptionTextConverter : MvxValueConverter<bool, string>
    {
        protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be a Tuple<string, string>, and anything else throws on the cast.
            var passwordsText = (Tuple<string, string>)parameter;
            return !value ? passwordsText.Item2 : passwordsText.Item1;
        }
    }
}
