namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    /// <summary>
    /// Enum represents custom user agent with timeout(if needed).
    /// </summary>
    public enum CustomUserAgent
    {
        Default = 0,
        Facebook_Apple = 1,
        Google = 2
    }
}
