/*
 * Search entity kinds; None and All both equal 0, so User starts at 1 and Tag ends at 12.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum SearchEntityType : int
    {
        None = 0,
        All = 0,
        User,
        Team,
        Challenge,
        Idea,
        Suggestion,
        Iterate,
        Assumption,
        Experiment,
        Artifact,
        Deliver,
        KeyResult,
        Tag
    }
}
