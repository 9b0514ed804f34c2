/*
 * Header data for a challenge screen.
 */
using System;
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Challenge;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think
{
    /// <summary>
    /// Holds name, description, current phase and active sub-stage, image URL, days left in the
    /// phase, state and visibility flags, the user's access level, and the stage menu list.
    /// </summary>
    public class ChallengeHeaderDetailsModel
    {
        public ChallengeHeaderDetailsModel()
        {
            // Starts with an empty stage list so callers can add or loop without a null check.
            Stages = new List<ChallengeStageMenuModel>();
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public ChallengePhases Stage { get; set; }
        public Guid ActiveSubStageId { get; set; }

        public string ImgUrl { get; set; }

        /// <summary>
        /// Days-left count is supplied as a plain int.
        /// </summary>
        public int DaysToPhaseEnd { get; set; }
        public bool IsClosed { get; set; }
        public bool IsPublic { get; set; }
        public bool IsExternal { get; set; }
        public bool IsUrgent { get; set; }
        public bool IsOnHold { get; set; }
        /// <summary>
        /// Access level uses the Enums namespace type.
        /// </summary>
        public Enums.ChallengeAccessLevel AccessLevel { get; set; }
        public bool IsParticipantSelfJoined { get; set; }
        public List<ChallengeStageMenuModel> Stages { get; set; }
    }
}
