namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public enum UserActivityType
    {
        Overall = 0,
        ByUser = 1,
        ByChallenge = 2,
        ByTeam = 3
    }
}
