namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Security
{
    public enum Flow
    {
        ResourceOwner = 0,
        Hybrid,
        Facebook,
        Google,
        AppleId
    }
}
