/*
 * Comment details that also carry the Guid of the suggestion.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Comments
{
    public class SuggestionCommentDetails : GenericCommentDetails
    {
        public Guid SuggestionId { get; set; }
    }
}
