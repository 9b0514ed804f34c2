/*
 * Declares a challenge suggestion as a GenericChallengeItem with no members of its own.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class ChallengeSuggestion : GenericChallengeItem
    {
    }
}
