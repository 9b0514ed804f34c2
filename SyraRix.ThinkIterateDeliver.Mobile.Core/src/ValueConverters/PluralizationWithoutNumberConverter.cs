/*
 * Pluralizes a label for a count. A PluralizationParams parameter carries the label and says
 * whether the count is shown in front of it.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters
{
    /// <summary>
    /// Binding parameter holder: Text is the singular label, and IsNumberVisible adds the count as
    /// a prefix.
    /// </summary>
    public class PluralizationParams
    {
        public string Text { get; set; }
        public bool IsNumberVisible { get; set; }
    }

    public class PluralizationWithoutNumberConverter : MvxValueConverter<int, string>
    {
        protected override string Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            var pluralizationParams = parameter as PluralizationParams;

            // A parameter of any other type throws, so bindings must pass a PluralizationParams
            // instance.
            if (pluralizationParams == null)
            {
                throw new Exception("you must provide object name as parameter ");
            }
            var text = pluralizationParams.Text;
            var isNumberVisible = pluralizationParams.IsNumberVisible;

            if (value == 1)
            {
                return isNumberVisible ? $"{value} {text}" : $"{text}";
            }

            // Any count except one, including zero and negatives, adds "s". For example, 0 with
            // Text "vote" gives "0 votes" when the number is visible and "votes" when it is not.
            return isNumberVisible ? $"{value} {text}s" : $"{text}s";
        }
    }
}
