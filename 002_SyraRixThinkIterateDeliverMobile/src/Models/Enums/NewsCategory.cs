namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum NewsCategory : short
    {
        Positive = 0,
        StandardCall,
        UrgentCall,
        Neutral,
        Negative
    }
}
