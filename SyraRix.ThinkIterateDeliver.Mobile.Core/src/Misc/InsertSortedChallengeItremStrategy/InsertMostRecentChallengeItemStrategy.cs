/*
 * Inserts a cell into a collection kept ordered by CreatedDate, newest first, placing it just
 * before the first item created earlier.
 */
using System;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.InsertSortedChallengeItremStrategy
{
    public class InsertMostRecentChallengeItemStrategy : IInsertSortedChallengeItemStrategy
    {
        public void InsertSorted(ExtendedObservableCollection <ChallengeItemCellViewModel> collection, ChallengeItemCellViewModel item)
        {
            int indexToInsertAt = -1;

            foreach (var existingItem in collection)
            {
                // Example: existing ticks [300, 200, 100] and a new item at 200 stop at the 100 at
                // index 2, giving [300, 200, 200, 100]. A tie goes after the existing items with
                // the same time.
                if (item.ChallengeItem.CreatedDate.Ticks > existingItem.ChallengeItem.CreatedDate.Ticks)
                {
                    var indexAtCollection = collection.IndexOf(existingItem);
                    indexToInsertAt = indexAtCollection;

                    break;
                }
            }

            // Reached for an empty collection, or when every item is at least as recent, so the
            // new cell is appended at the end.
            if (indexToInsertAt == -1)
            {
                collection.Add(item);
            }
            else
            {
                try
                {
                    collection.Insert(indexToInsertAt, item);
                }
                catch (IndexOutOfRangeException ex)
                {
                    Logger.LogError(ex);
                }
            }
        }
    }
}
