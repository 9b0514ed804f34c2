/*
 * Assumption kinds, numbered from 1 and stored as short.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum AssumptionType : short
    {
        PoC = 1,
        Research = 2,
        Survey = 3,
    }
}
