/*
 * Yields true only when the top contributors collection is null. An empty collection gives false,
 * so this checks whether the data exists, not whether it has items.
 */
using MvvmCross.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System;
using System.Globalization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters
{
    public class TopContributorsNullToBoolConverter : MvxValueConverter<ExtendedObservableCollection<TopContributor>, bool>
    {
        protected override bool Convert(ExtendedObservableCollection<TopContributor> value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null;
        }
    }
}
