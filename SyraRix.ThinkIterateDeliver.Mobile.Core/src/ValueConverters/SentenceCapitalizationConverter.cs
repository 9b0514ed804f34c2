/*
 * Upper-cases only the first character of a string and leaves the rest unchanged, so "hello World"
 * becomes "Hello World". Null or empty input gives an empty string.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;
using System.Linq;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters
{
    public class SentenceCapitalizationConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return value.First().ToString().ToUpper() + value.Substring(1);
            }
            return string.Empty;
        }
    }
}
