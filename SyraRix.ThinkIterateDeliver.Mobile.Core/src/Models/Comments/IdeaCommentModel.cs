/*
 * Comment payload extended with the Guid of the idea.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Comments
{
    public class IdeaCommentModel : AddEntityCommentModel
    {
        public Guid IdeaId { get; set; }
    }
}
