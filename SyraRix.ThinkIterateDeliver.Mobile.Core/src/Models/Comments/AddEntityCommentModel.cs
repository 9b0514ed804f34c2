/*
 * Comment payload with a Guid id, message text and an optional parent id.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Comments
{
    public class AddEntityCommentModel
    {
        public Guid Id { get; set; }

        public string Message { get; set; }

        public Guid? ParentId { get; set; }
    }
}
