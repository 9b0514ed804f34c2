/*
 * Reports Android as the operating system through the shared IDevice interface.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc
{
    public class AndroidDevice : IDevice
    {
        public OS OS => OS.Android;
    }
}
