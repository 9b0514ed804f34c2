/*
 * Describes a stored attachment by Guid id, file name, integer size and URL.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Attachments
{
    public class AttachmentDetails
    {
        public Guid Id { get; set; }
        
        public string FileName { get; set; }
        
        public int Size { get; set; }

        public string Url { get; set; }
    }
}
