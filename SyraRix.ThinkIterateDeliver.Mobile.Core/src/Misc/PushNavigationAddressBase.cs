/*
 * Base type for push-navigation addresses; each subclass names its target kind through
 * NavigationAddressType.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public abstract class PushNavigationAddressBase
    {
        public abstract NavigationAddressType NavigationAddressType { get; }
    }
}
