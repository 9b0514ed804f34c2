/*
 * An EntityOpinion on a suggestion, with no members of its own.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class ChallengeSuggestionOpinion : EntityOpinion
    {
    }
}
