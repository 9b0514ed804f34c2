/*
 * Suggestion details: a GenericChallengeItem plus the current user's opinion.
 */
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Suggestion
{
    public class SuggestionDetails : GenericChallengeItem
    {
        public SuggestionDetails()
        {
            // Replaces the inherited Attachments with an empty list so a new suggestion has no
            // null attachment list.
            Attachments = new List<Attachment>();
        }
        public UserOpinion UserOpinion { get; set; }
    }
}
