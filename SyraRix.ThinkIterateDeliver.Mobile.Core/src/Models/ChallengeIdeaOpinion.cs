/*
 * Opinion type for ideas; adds nothing to EntityOpinion.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class ChallengeIdeaOpinion : EntityOpinion
    {
    }
}
