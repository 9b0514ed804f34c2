namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public enum ChallengePhases : short
    {
        None,
        Learn,
        Ideate,
        Vote,
        Experiment
    }
}
