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
        Pinned
    }
}
