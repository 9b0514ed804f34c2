/*
 * Comment on an idea, adding the ideaId JSON field to the base comment.
 */
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class ChallengeIdeaComment : Comment
    {
        [JsonProperty(PropertyName = "ideaId")]
        public string IdeaId { get; set; }
    }
}
