/*
 * A plain name, integer value and description triple used for dashboard statistics. The
 * description is null when it is not passed.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard
{
    public class StatisticItem
    {
        public string ItemName { get; set; }
        public int ItemValue { get; set; }
        public string ItemDescription { get; set; }

        public StatisticItem(string itemName, int itemValue, string itemDescription = null)
        {
            ItemName = itemName;
            ItemValue = itemValue;
            ItemDescription = itemDescription;
        }
    }
}
