namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public enum ChallengePhases : short
    {
        None,
        Learn,
        Ideate,
        Vote,
        Experiment,

        // older names of the same phases
        Unknown = None,
        Default = None,
        Suggestion = Learn,
        Ideation = Ideate,
        Think = Ideate
    }
}
