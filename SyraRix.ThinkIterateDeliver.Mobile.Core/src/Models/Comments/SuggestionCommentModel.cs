/*
 * Comment payload extended with the Guid of the suggestion.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Comments
{
    public class SuggestionCommentModel : AddEntityCommentModel
    {
        public Guid SuggestionId { get; set; }
    }
}
