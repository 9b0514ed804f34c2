/*
 * Navigation address with no ids that tells the consumer not to navigate.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public class EmptyAddress : PushNavigationAddressBase
    {
        public override NavigationAddressType NavigationAddressType => NavigationAddressType.DoNotNavigate;
    }
}
