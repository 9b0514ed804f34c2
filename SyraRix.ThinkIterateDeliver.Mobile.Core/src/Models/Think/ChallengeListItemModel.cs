/*
 * One challenge in a list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think
{
    /// <summary>
    /// Holds identity, stage, project type, phase and dates, counters, state flags, the user's
    /// relation to the challenge, tags, and voting and participant counts.
    /// </summary>
    public class ChallengeListItemModel
    {
        public ChallengeListItemModel()
        {
            // Starts with an empty tag list so display code can loop without a null check.
            Tags = new List<string>();
        }

        public PlatformStage Stage { get; set; }
        public ProjectType ProjectType { get; set; }
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public ChallengePhases Phase { get; set; }
        public DateTimeOffset CreatedDate { get; set; }
        /// <summary>
        /// ModifiedDate may be null, while CreatedDate always has a value.
        /// </summary>
        public DateTimeOffset? ModifiedDate { get; set; }
        public string ImgUrl { get; set; }

        public Guid CreatedBy { get; set; }
        public int IdeasCount { get; set; }
        public int CommentsCount { get; set; }
        public int ContributorsCount { get; set; }
        /// <summary>
        /// JsonIgnore keeps PhaseEndDate out of JSON in both directions, so it holds a value only
        /// when code sets it.
        /// </summary>
        [JsonIgnore]
        public DateTime PhaseEndDate { get; set; }
        /// <summary>
        /// Days-left count arrives as a ready number, apart from PhaseEndDate.
        /// </summary>
        public int DaysToPhaseEnd { get; set; }
        public bool IsClosed { get; set; }
        public bool IsUrgent { get; set; }
        public bool IsOnHold { get; set; }

        public ChallengeAccessLevel AccessLevel { get; set; }
        public List<string> Tags { get; set; }

        /// <summary>
        /// The Is flags and UserVoted describe the current user's relation to the challenge.
        /// </summary>
        public bool UserVoted { get; set; }
        public bool IsPublic { get; set; }
        public bool IsExternal { get; set; }
        public bool IsCreator { get; set; }
        public bool IsResponsible { get; set; }
        public bool IsContributor { get; set; }
        public bool IsSelfJoined { get; set; }

        /// <summary>
        /// Voting and active sub-stage participant counts.
        /// </summary>
        public int ProcessedVotersCount { get; set; }
        public int ActiveSubStageParticipantsCount { get; set; }
    }
}
