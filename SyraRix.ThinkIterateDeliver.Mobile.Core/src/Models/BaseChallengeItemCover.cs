/*
 * Cover payload for challenge items, adding the originalUrl JSON field to the shared cover fields.
 */
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class BaseChallengeItemCover : BaseChallengeCover
    {
        [JsonProperty(PropertyName = "originalUrl")]
        public string OriginalUrl { get; set; }
    }
}
