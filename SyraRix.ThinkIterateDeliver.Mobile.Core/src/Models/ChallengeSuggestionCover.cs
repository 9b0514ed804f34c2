/*
 * A BaseChallengeItemCover for suggestions, with no members of its own.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class ChallengeSuggestionCover : BaseChallengeItemCover
    {
    }
}
