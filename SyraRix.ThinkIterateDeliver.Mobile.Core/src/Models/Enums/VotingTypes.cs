/*
 * Voting modes: MultiVoting 1 and SingleVoting 2, stored as long.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum VotingTypes : long
    {
        MultiVoting = 1,
        SingleVoting
    }
}
