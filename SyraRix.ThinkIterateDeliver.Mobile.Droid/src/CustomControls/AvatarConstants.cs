namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    /// <summary>Sizes for the large profile avatar (AvatarView.DownsampleWidth and AvatarView.TextSize).</summary>
    public static class DownsampleConstants
    {
        /// <summary>Width, in dp, to which a profile picture is decoded.</summary>
        public const double Downsample300 = 300;
    }

    public static class AvatarConstants
    {
        /// <summary>Text size of the initials shown when there is no picture.</summary>
        public const int TextSize50 = 50;
    }
}
