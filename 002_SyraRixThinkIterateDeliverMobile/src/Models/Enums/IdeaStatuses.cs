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
        None = -1
    }
}
