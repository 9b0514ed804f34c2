namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    /// <summary>
    /// Imported statically by ActivityItemCellViewModel; it holds no members. Deep links are
    /// parsed by PushNotificationUrlParser and EmailUrlParser.
    /// </summary>
    public static class DeepLinkingService
    {
    }
}
