/*
 * Extends Comment with the suggestion id, serialized under the JSON key suggestionId.
 */
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class ChallengeSuggestionComment : Comment
    {
        [JsonProperty(PropertyName = "suggestionId")]
        public string SuggestionId { get; set; }
    }
}
