namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum AttachingMode
    {
        Cover = 0,
        Attachment = 1
    }
}
