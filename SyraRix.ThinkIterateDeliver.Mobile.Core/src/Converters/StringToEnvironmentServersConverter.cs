/*
 * Two-way binding between a service URL and its discovery environment name. Convert shows the enum
 * name, and ConvertBack builds a new ServiceUrl from the chosen name.
 */
using MvvmCross.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config.Environment;
using System;
using System.Globalization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Converters
{
    public class StringToEnvironmentServersConverter : MvxValueConverter<ServiceUrl, string>
    {
        protected override string Convert(ServiceUrl value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.DiscoveryEnvironment.ToString();
        }

        protected override ServiceUrl ConvertBack(string value, Type targetType, Object parameter, CultureInfo culture)
        {
            // If the text is not a member name, TryParse leaves type at the enum's default value,
            // and that value is then used.
            Enum.TryParse(value, out EnvironmentType type);

            return new ServiceUrl(type);
        }
    }
}
