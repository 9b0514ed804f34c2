/*
 * Numbers the two mobile systems: iOS is 0 and Android is 1.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public enum OS
    {
        iOS = 0,
        Android = 1
    }
}
