/*
 * Holds the cover image of a draft idea with the same fields as an attachment, except that it has
 * no URL.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas
{
    public class CoverModel
    {
        public Guid Id { get; set; }
        public string FileName { get; set; }
        public int? Size { get; set; }
        public string TempKey { get; set; }
        public string Key { get; set; }
        public byte[] RowVersion { get; set; }
    }
}
