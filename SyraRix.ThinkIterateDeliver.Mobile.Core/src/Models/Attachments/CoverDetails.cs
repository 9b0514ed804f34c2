/*
 * Extends attachment details with a second URL named OriginalUrl.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Attachments
{
    public class CoverDetails : AttachmentDetails
    {
        public string OriginalUrl { get; set; }
    }
}
