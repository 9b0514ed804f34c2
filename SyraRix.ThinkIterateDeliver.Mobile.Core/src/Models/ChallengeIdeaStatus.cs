/*
 * Idea statuses stored as a short: Draft 0 through Pinned 7, then inProgress through winner as 8
 * to 12.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public enum ChallengeIdeaStatus : short
    {

        Draft = 0,
        New,
        Vote,
        Experiment,
        Workshop,
        Iterate,
        Deliver,
        Pinned,
        // names 003 uses
        inProgress = 8, question, selecton, shortlist, winner
    }
}
