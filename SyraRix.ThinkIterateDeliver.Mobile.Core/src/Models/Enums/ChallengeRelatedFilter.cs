/*
 * None is -2 and All is -1, so roles start at 0; the appended names run from ClearFilter 5 through
 * IVoted 8.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum ChallengeRelatedFilter
    {
        None = -2,
        All = -1,
        Creator = 0,
        Responsible = 1,
        Contributor = 2,
        InternalChallenge = 3,
        ExternalChallenge = 4,
        // names 003 uses
        ClearFilter = 5, ICommented, ICreated, IVoted
    }
}
