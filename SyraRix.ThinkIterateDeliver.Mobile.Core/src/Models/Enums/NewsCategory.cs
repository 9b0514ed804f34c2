/*
 * News categories; Positive is 0 and so the default, and the appended names run from Banner 5 to
 * Warning 9.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum NewsCategory : short
    {
        Positive = 0,
        StandardCall,
        UrgentCall,
        Neutral,
        Negative,
        // names 003 uses
        Banner = 5, Common, Important, System, Warning
    }
}
