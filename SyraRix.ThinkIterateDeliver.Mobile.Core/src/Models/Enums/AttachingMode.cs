/*
 * Where a file attaches: Cover is 0, Attachment is 1, and every alias maps to one of those two.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum AttachingMode
    {
        Cover = 0,
        Attachment = 1,
        // names 003 uses
        Attach = Attachment, Attachments = Attachment, CoverImage = Cover, HeaderCover = Cover, Side = Attachment
    }
}
