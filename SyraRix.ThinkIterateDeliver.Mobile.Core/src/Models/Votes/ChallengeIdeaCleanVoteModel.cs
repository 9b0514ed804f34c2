/*
 * Identifies one idea's votes in one sub-stage by their two ids.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Votes
{
    public class ChallengeIdeaCleanVoteModel
    {
        public Guid IdeaId { get; set; }
        public Guid SubStageId { get; set; }
    }
}
