/*
 * A file identified by id, with an optional size, a key, its name and string content.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Common
{
    public class FileModel
    {
        public Guid Id { get; set; }

        public int? Size { get; set; }

        public string Key { get; set; }

        public string FileName { get; set; }

        public string Content { get; set; }
    }
}
