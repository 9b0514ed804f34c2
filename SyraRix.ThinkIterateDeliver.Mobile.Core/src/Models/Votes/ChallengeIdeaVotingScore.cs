using Newtonsoft.Json;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Votes
{
    /// <summary>
    /// This entity defines final score avereged from all votes for concrete idea and round
    /// </summary>
    public class ChallengeIdeaVotingScore: SyncModel
    {
        [JsonProperty(PropertyName = "ideaId")]
        public string IdeaId { get; set; }

        [JsonProperty(PropertyName = "subStageId")]
        public string SubStageId { get; set; }

        [JsonProperty(PropertyName = "generalScore")]
        public double GeneralScore { get; set; }

        [JsonProperty(PropertyName = "updatedAt")]
        public DateTimeOffset? UpdatedAt { get; set; }

        [JsonProperty(PropertyName = "createdAt")]
        public DateTimeOffset? CreatedAt { get; set; }
    }
}
