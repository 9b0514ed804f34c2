/*
 * Comment details that also carry the Guid of the idea.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Comments
{
    public class IdeaCommentDetails : GenericCommentDetails
    {
        public Guid IdeaId { get; set; }
    }
}
