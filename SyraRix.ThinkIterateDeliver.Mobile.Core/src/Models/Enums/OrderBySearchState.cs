/*
 * Search order with two real values; Default and ByCreateDateTime equal Recent, and ByVisitCount
 * equals Popular.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum OrderBySearchState
    {
        Recent,
        Popular,
        Default = Recent,
        // names 003 uses
        ByCreateDateTime = Recent, ByVisitCount = Popular
    }
}
