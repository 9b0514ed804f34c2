/*
 * Deliver-project cover type that adds nothing to BaseChallengeCover.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Deliver
{
    public class DeliverProjectCover : BaseChallengeCover
    {
    }
}
