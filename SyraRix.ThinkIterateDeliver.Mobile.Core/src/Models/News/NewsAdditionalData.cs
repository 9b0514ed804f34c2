/*
 * Flat bag of optional fields for news and activity events.
 */
using System;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.News
{
    /// <summary>
    /// Each event type fills only the fields it needs, so any field may be left unset.
    /// </summary>
    public class NewsAdditionalData
    {
        /// <summary>
        /// Ids in this class are strings, not Guids.
        /// </summary>
        public string ChallengeId { get; set; }
        public string ChallengeName { get; set; }
        /// <summary>
        /// ChallengePhase, EntityStatusId and Type are raw short values, not enums.
        /// </summary>
        public short ChallengePhase { get; set; }
        public bool IsIdeaPrimary { get; set; }
        public List<IdeaShortInfo> ChildIdeasInfo { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// SubStage, NextSubStage and PrevSubStage all use SubStageInfo, which lets an event report
        /// the current stage and the stages on either side of it.
        /// </summary>
        public SubStageInfo SubStage { get; set; }

        public string EntityId { get; set; }
        public string EntityName { get; set; }
        public short EntityStatusId { get; set; }
        public DateTimeOffset EventDateUtc { get; set; }
        public int OrganizationId { get; set; }
        public string Explanation { get; set; }
        public string ProjectId { get; set; }
        public string ProjectName { get; set; }
        public string PhaseUrl { get; set; }
        public string IdeaId { get; set; }
        public string IdeaTitle { get; set; }
        public string IdeaName { get; set; }
        public SubStageInfo NextSubStage { get; set; }
        public SubStageInfo PrevSubStage { get; set; }
        public short Type { get; set; }
        public string Announcement { get; set; }
        public string EntityUrl { get; set; }
        public string Id { get; set; }
        public string InvitationMessage { get; set; }

        public string Comment { get; set; }
        public string ParentComment { get; set; }
        public string ParentId { get; set; }
        public string WorkshopId { get; set; }
        /// <summary>
        /// Nested extra data kept as a raw string.
        /// </summary>
        public string AdditionalData { get; set; }

        public string IterateProjectId { get; set; }
        public string IterateProjectName { get; set; }
        
        /// <summary>
        /// Old and new challenge name and id pairs describe a move or rename of the challenge.
        /// </summary>
        public string OldChallengeName { get; set; }
        public string OldChallengeId { get; set; }

        public string NewChallengeName { get; set; }
        public string NewChallengeId { get; set; }
    }
}
