/*
 * Declares one operation that puts a challenge item cell into an observable collection, at a
 * position chosen by the implementing sort strategy.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.InsertSortedChallengeItremStrategy
{
    public interface IInsertSortedChallengeItemStrategy
    {
        void InsertSorted(ExtendedObservableCollection<ChallengeItemCellViewModel> collection, ChallengeItemCellViewModel item);
    }
}
