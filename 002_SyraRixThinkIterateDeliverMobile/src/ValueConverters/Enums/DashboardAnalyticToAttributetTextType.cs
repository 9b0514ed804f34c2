namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters.Enums
{
    public enum DashboardAnalyticToAttributetTextType
    {
        Learn,
        Ideate,
        Vote,
        OnHold,
        Urgent,
        IsPublic
    }
}
