namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum FileTypeRoles
    {
        Cover,
        Attachment
    }
}
