/*
 * Inserts a cell into a collection kept ordered by LikesCount, highest first, placing it just
 * before the first item with fewer likes.
 */
using System;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.InsertSortedChallengeItremStrategy
{
    public class InsertMostPopularChallengeItemStrategy : IInsertSortedChallengeItemStrategy
    {
        public void InsertSorted(ExtendedObservableCollection <ChallengeItemCellViewModel> collection, ChallengeItemCellViewModel item)
        {
            int indexToInsertAt = -1;

            // Example: likes [10, 5, 5, 2] and a new item with 5 stops at the 2 at index 3, giving
            // [10, 5, 5, 5, 2]. A tie goes after the existing items with equal likes.
            foreach (var existingItem in collection)
            {
                if (item.ChallengeItem.LikesCount > existingItem.ChallengeItem.LikesCount)
                {
                    var indexAtCollection = collection.IndexOf(existingItem);
                    indexToInsertAt = indexAtCollection;

                    break;
                }
            }

            // Reached when no item has fewer likes, including an empty collection, so the new cell
            // goes to the end.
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
