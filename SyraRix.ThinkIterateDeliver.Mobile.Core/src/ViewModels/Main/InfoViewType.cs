/*
 * Enumerates info view states; None is 0, so it is the default of an unset field.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Main
{
    public enum InfoViewType
    {
        None,
        NoConnection,
        SomethingWentWrong,
        NoConnectionButYouCanStillPost,
        Connecting,
        LostConnection
    }
}
