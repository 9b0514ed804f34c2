/*
 * Idea attachment whose IdeaId, unlike the other fields, has no JsonProperty name mapping.
 */
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class ChallengeIdeaAttachment : Attachment
    {
        public string IdeaId { get; set; }

    }
}
