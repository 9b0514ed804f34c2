/*
 * Extends StatisticItem with an optional date, so one dashboard entry carries a name, count,
 * description and nullable DateTime.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard
{
    public class DateTimeStatisticItem : StatisticItem
    {
        public DateTime? DateValue { get; set; }

        public DateTimeStatisticItem(string itemName, int itemValue, DateTime? date, string itemDescription = null) : base(itemName, itemValue, itemDescription)
        {
            DateValue = date;
        }
    }
}
