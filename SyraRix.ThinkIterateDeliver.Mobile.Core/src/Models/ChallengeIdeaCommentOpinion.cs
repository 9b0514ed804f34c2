/*
 * Opinion type for idea comments; adds nothing to EntityOpinion.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class ChallengeIdeaCommentOpinion : EntityOpinion
    {
    }
}
