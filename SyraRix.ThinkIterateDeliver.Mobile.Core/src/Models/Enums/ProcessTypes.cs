/*
 * Challenge process variants numbered 1 to 3, stored as long.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum ProcessTypes : long
    {
        FullDesignThinkingProcess = 1,
        IdeateVoteExperiment,
        IdeateVote
    }
}
