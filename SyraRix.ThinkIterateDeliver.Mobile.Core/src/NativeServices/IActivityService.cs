/*
 * Tells the native side whether network activity is running.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices
{
    public interface IActivityService
    {
        void SetNetworkActivity(bool isActive);
    }
}
