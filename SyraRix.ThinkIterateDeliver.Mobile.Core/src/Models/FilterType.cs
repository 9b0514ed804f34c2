/*
 * Phase filter whose numbers match ChallengePhases, with All taking None's zero.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public enum FilterType
    {
        All = 0,
        Learn,
        Ideate,
        Vote,
        Experiment
    }
}
