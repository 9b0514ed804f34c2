namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think
{
    /// <summary>
    /// Results an add-idea page closes with (its TResult is int); callers test for Idea (1).
    /// </summary>
    public static class CloseResult
    {
        public const int Cancel = 0;
        public const int Idea = 1;
    }
}
