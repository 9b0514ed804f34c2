/*
 * Implements the network-activity indicator contract for Android as a method that does nothing.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.NativeServices
{
    public class ActivityService : IActivityService
    {
        public void SetNetworkActivity(bool isActive)
        {
        }
    }
}
