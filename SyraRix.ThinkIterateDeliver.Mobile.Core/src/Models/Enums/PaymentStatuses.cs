namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum PaymentStatuses : short
    {
        // Team member payment statuses
        Inactive = 0,
        Active = 1,
    }
}
