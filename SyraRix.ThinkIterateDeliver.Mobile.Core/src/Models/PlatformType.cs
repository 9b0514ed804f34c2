/*
 * Client platforms numbered from 1: Web, then iOS and Android.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public enum PlatformType: short
    {
        Web = 1,
        IOS,
        Android
    }
}
