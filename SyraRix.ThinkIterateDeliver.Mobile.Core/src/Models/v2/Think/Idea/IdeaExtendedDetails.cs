/*
 * Full idea view: the idea details plus project and workshop flags, challenge ownership and
 * closure, linked ideas, voting data and template answers. JsonIgnore members are filled in
 * locally.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Votes;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea
{
    public class IdeaExtendedDetails: IdeaDetails
    {
        public IdeaExtendedDetails()
        {
            LinkedIdeaIds = new List<Guid>();
            TemplateAnswers = new List<IdeaTemplateAnswerModel>();
        }


        /// <summary>
        /// The four Has flags are nullable, so a null left by a payload without that key must be
        /// kept apart from false.
        /// </summary>
        public bool? HasActiveWorkshop { get; set; }

        public bool? HasInternalWorkshop { get; set; }

        public bool? HasIterateProject { get; set; }

        public bool? HasDeliverProject { get; set; }

        public Guid ChallengeCreatedBy { get; set; }

        public bool ChallengeIsClosed { get; set; }

        public bool HasFeedback { get; set; }

        public List<Guid> LinkedIdeaIds { get; set; }

        public bool DoLinkedIdeaMatchSearch { get; set; }

        /// <summary>
        /// VotingData holds the idea's voting results, VoteInfo the challenge voting setup, and
        /// VotersCount all users versus users who voted.
        /// </summary>
        public IdeaVotingResultModel VotingData { get; set; }

        public Models.Votes.ChallengeVoteInfo VoteInfo { get; set; }

        public VotersCountModel VotersCount { get; set; }

        public Guid SubStageId { get; set; }

        public List<IdeaTemplateAnswerModel> TemplateAnswers { get; set; }

        /// <summary>
        /// Not read from JSON, so the templates and their metric count must be set by the caller.
        /// </summary>
        [JsonIgnore]
        public List<IdeaTemplateBasicModel> ChallengeIdeaTemplates { get; set; }

        [JsonIgnore]
        public ChallengePhases IdeaPhase { get; set; }

        [JsonIgnore]
        public int TemplateMetricsCount { get; set; }

        [JsonIgnore]
        public bool IsFromDraftIdea { get; set; }

        [JsonIgnore]
        public bool IsLinkedIdea { get; set; }
    }
}
