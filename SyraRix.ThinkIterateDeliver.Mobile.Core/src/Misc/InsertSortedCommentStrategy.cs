/*
 * Inserts a comment into an observable list before the first comment created later, keeping the
 * list in ascending creation order.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Comments;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public class InsertSortedCommentStrategy
    {
        public void InsertSorted(ExtendedObservableCollection<CommentCellViewModel> collection, CommentCellViewModel item)
        {
            // Defaults to appending. Equal timestamps go after existing ones: with dates 1, 3 and
            // 5, a new 3 is inserted at index 2.
            var index = collection.Count;

            foreach (CommentCellViewModel element in collection)
            {
                if (item.Comment.CreatedDate.Ticks < element.Comment.CreatedDate.Ticks)
                {
                    index = collection.IndexOf(element);
                    break;
                }
            }
            try
            {
                collection.Insert(index, item);
            }
            catch (System.IndexOutOfRangeException e)
            {
                Logger.LogError(e);
            }
        }
    }
}
