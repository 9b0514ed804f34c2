/*
 * Binding converter that negates a boolean, so a true source shows as false on the target.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Converters
{
    public class InverseValueBooleanConverter : MvxValueConverter<bool, bool>
    {
        protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }
    }
}
