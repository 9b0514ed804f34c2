/*
 * Payload holding only a comment id and message text, with no parent id.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Comments
{
    public class UpdateEntityCommentModel
    {
        public Guid Id { get; set; }

        public string Message { get; set; }
    }
}
