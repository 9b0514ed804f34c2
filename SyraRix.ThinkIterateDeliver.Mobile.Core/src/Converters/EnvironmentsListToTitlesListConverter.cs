/*
 * Maps a list of service URLs to the names of their discovery environments, in the same order, for
 * binding to a list of titles.
 */
using MvvmCross.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config.Environment;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Converters
{
    public class EnvironmentsListToTitlesListConverter: MvxValueConverter<List<ServiceUrl>, List<string>>
    {
        protected override List<string> Convert(List<ServiceUrl> value, Type targetType, object parameter, CultureInfo culture)
        {
            // Each title is the enum member name produced by ToString.
            return value.Select(e => e.DiscoveryEnvironment.ToString()).ToList();
        }
    }
}
