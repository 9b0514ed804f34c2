/*
 * One project tile in a project list.
 */
using System;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Attachments;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge
{
    /// <summary>
    /// Carries project type and stage, identity, cover, dates, counts, the user's relation flags,
    /// challenge visibility, and string sub-stage and status ids for the think, iterate and deliver
    /// flows.
    /// </summary>
    public class ProjectTileListItem
    {
        public ProjectTileListItem()
        {
            // Starts at PlatformStage.None until a stage is set.
            Stage = PlatformStage.None;
        }

        public ProjectType ProjectType { get; set; }
        public PlatformStage Stage { get; set; }
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string CoverUrl { get; set; }

        public DateTimeOffset CreatedDate { get; set; }
        /// <summary>
        /// ModifiedDate is not nullable here, unlike on ChallengeListItemModel.
        /// </summary>
        public DateTimeOffset ModifiedDate { get; set; }

        /// <summary>
        /// Null when no days-left value is given.
        /// </summary>
        public int? DaysToActiveSubStageEnd { get; set; }
        public int ParticipantsCount { get; set; }
        public int IdeasCount { get; set; }
        public int CommentsCount { get; set; }
        public int ActiveSubStageParticipantsCount { get; set; }
        public int ProcessedVotersCount { get; set; }
        /// <summary>
        /// Assumption, experiment and key-result counts sit next to idea and comment counts on the
        /// same tile.
        /// </summary>
        public int AssumptionsCount { get; set; }
        public int ExperimentsCount { get; set; }
        public int KeyResultsCount { get; set; }
        public bool IsCreator { get; set; }
        public bool IsResponsible { get; set; }
        public bool IsContributor { get; set; }
        public bool IsSelfJoined { get; set; }
        public bool IsChallengePublic { get; set; }
        public bool IsChallengeExternal { get; set; }

        /// <summary>
        /// Sub-stage and status ids for each flow are strings, and a tile may fill only the pair
        /// for its own flow.
        /// </summary>
        public string ChallengeSubStageId { get; set; }
        public string ChallengeStateId { get; set; }
        public string IterateSubStageId { get; set; }
        public string IterateStatusId { get; set; }
        public string DeliverSubStageId { get; set; }
        public string DeliverStatusId { get; set; }
    }
}
