/*
 * One stage entry in a challenge's stage menu.
 */
using System;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Challenge
{
    /// <summary>
    /// Pairs a stage Guid, numeric stage id and order with the user's access level, the challenge
    /// phase and optional start and end dates.
    /// </summary>
    public class ChallengeStageMenuModel
    {
        public Guid Id { get; set; }
        public short StageId { get; set; }
        public short Order { get; set; }
        public ChallengeAccessLevel UserAccessLevel { get; set; }
        public ChallengePhases Phase { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }
}
