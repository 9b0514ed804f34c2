/*
 * Inserts an item into a Collection that is already in ascending order, so the order holds after
 * the insert. It compares by the item's own CompareTo or by a given comparer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions
{
    public static class CollectionExtentions
    {
        public static void InsertSorted<T>(this Collection<T> collection, T item)
            where T : IComparable<T>
            => collection.InsertSorted(item, Comparer<T>.Create((x, y) => x.CompareTo(y)));

        public static void InsertSorted<T>(this Collection<T> collection, T item,
            IComparer<T> ComparerFunction)
        {
            if (collection.Count == 0)
            {
                collection.Add(item);
                return;
            }
            // Fast path: an item not less than the last one is appended, so equal items land after
            // the existing ones.
            if (ComparerFunction.Compare(item, collection[collection.Count - 1]) >= 0)
            {
                collection.Add(item);
                return;
            }
            // Fast path: an item not greater than the first one goes to the front, ahead of any
            // equal items.
            if (ComparerFunction.Compare(item, collection[0]) <= 0)
            {
                collection.Insert(0, item);
                return;
            }
            
            // Otherwise the collection is copied to an array and binary-searched, which costs
            // linear time for each insert; when equal items exist, which of them the search hits
            // is not fixed.
            var index = Array.BinarySearch(collection.ToArray(), item, ComparerFunction);
            // A miss returns the bitwise complement of the insertion point. For example, inserting
            // 4 into [1,3,5] returns ~2 = -3, and ~(-3) gives index 2.
            if (index < 0)
                index = ~index;
            collection.Insert(index, item);
        }
    }
}
