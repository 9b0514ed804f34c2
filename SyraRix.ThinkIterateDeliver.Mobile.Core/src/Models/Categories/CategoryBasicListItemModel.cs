/*
 * Flat category row pairing a category name with its group name and sort order.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Categories
{
    public class CategoryBasicListItemModel
    {
        public string CategoryGroupName { get; set; }

        public string CategoryName { get; set; }

        public int Order { get; set; }
    }
}
