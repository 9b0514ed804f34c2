/*
 * Declares read-only access to the device's OS value.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public interface IDevice
    {
        OS OS { get; }
    }
}
