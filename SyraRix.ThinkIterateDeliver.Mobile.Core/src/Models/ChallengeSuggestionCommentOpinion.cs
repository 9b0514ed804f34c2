/*
 * An EntityOpinion on a suggestion comment, with no members of its own.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class ChallengeSuggestionCommentOpinion : EntityOpinion
    {
    }
}
