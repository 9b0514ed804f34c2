/*
 * Idea statuses run from Draft 0 through Deliver 6, None is set below at -1, and the appended
 * names continue from Created 7 to Queued 11.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum IdeaStatuses : short
    {
        Draft = 0,
        New,
        Vote,
        Experiment,
        Workshop,
        Iterate,
        Deliver,
        None = -1,
        // names 003 uses
        Created = 7, Drafted, InReview, Published, Queued
    }
}
