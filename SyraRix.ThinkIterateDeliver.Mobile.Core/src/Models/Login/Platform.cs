/*
 * Login platform ids: Android 1 and iOS 2, the reverse order of OS.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Login
{
    public enum Platform
    {
        Android = 1,

        iOS = 2
    }
}
