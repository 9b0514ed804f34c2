namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum VotingCriteriaTypes : short
    {
        Star = 1,
        Time,
        Smile,
        Point,
        Flag,
        Dollar
    }
}
