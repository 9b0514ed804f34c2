namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think
{
    /// <summary>
    /// Results VotingViewModel closes with (0 when closed, 1 after voting).
    /// </summary>
    public enum VotingResult
    {
        Cancel = 0,
        Voted = 1,
        VoteRemoved = 2
    }
}
