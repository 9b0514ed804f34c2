/*
 * Extension that returns a new ChallengePhasesDuration; it reads nothing from the challenge, so
 * all eight strings come back null.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Challenge;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions
{
    public static class ChallengeExtensions
    {
        public static ChallengePhasesDuration GetTimeline(this Challenge challenge)
        {
            var result = new ChallengePhasesDuration();

            return result;
        }
    }
}
