/*
 * Platform modules numbered 0 to 2, with Ideate first.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public enum ModuleType
    {
        Ideate = 0,
        Iterate,
        Deliver
    }
}
