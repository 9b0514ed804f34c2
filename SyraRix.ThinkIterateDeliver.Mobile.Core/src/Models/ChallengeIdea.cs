/*
 * Idea posted under a challenge, extending the shared item with status, vote figures and flags
 * telling whether a project, workshop or feedback already stems from it. JsonIgnore members are
 * client-side voting state filled in after loading. They cover child ideas, the current voting sub
 * stage and type, vote quotas, criteria, results and score.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Votes;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class ChallengeIdea : BaseChallengeItem
    {
        [JsonProperty(PropertyName = "status")]
        public ChallengeIdeaStatus Status { get; set; }

        [JsonProperty(PropertyName = "userVoted")]
        public bool UserVoted { get; set; }

        [JsonProperty(PropertyName = "ideaVotesCount")]
        public int IdeaVotesCount { get; set; }

        [JsonProperty(PropertyName = "averageVote")]
        public double AverageVote { get; set; }

        [JsonProperty(PropertyName = "isExistsDeliverProjectFromIdea")]
        public bool IsExistsDeliverProjectFromIdea { get; set; }

        [JsonProperty(PropertyName = "isExistsIterateProjectFromIdea")]
        public bool IsExistsIterateProjectFromIdea { get; set; }

        [JsonProperty(PropertyName = "isExistsWorkshopFromIdea")]
        public bool IsExistsWorkshopFromIdea { get; set; }

        /// <summary>
        /// ParentId comes from JSON, while ChildIdeas is JsonIgnore, so deserialization never fills
        /// the children.
        /// </summary>
        [JsonProperty(PropertyName = "parentId")]
        public string ParentId { get; set; }

        [JsonProperty(PropertyName = "isExistsFeedbackToIdea")]
        public bool IsExistsFeedbackToIdea { get; set; }

        [JsonIgnore]
        public bool UserProcessed { get; set; }

        /// <summary>
        /// IsVoted is client-only and separate from the serialized UserVoted; setting one does not
        /// change the other.
        /// </summary>
        [JsonIgnore]
        public bool IsVoted { get; set; }

        [JsonIgnore]
        public IEnumerable<ChallengeIdea> ChildIdeas { get; set; }

        [JsonIgnore]
        public string CurrentVotingSubStageId { get; set; }

        [JsonIgnore]
        public VotingTypes VotingTypeForCurSubStage { get; set; }

        /// <summary>
        /// Both vote quotas are short, capping them at 32767.
        /// </summary>
        [JsonIgnore]
        public short MaxCountIdeasPosibleToVote { get; set; }

        [JsonIgnore]
        public short CountAlreadyVotedIdeas { get; set; }

        [JsonIgnore]
        public IList<ChallengeVotingCriteria> Criterias { get; set; }

        [JsonIgnore]
        public IList<ChallengeIdeaVote> ChallengeVotingResults { get; set; }

        [JsonIgnore]
        public ChallengeIdeaVotingScore ChallengeIdeaVotingScore { get; set; }
    }
}
