namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    /// <summary>
    /// Destructive-item indexes for IDialogService.ActionSheet.
    /// </summary>
    public static class SelectorStyles
    {
        // Edit first, Delete second: the second item is shown as destructive.
        public const int NewMessageStyling = 1;
    }
}
