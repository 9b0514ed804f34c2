/*
 * Callbacks for connection and response states: lost, connecting, error and OK.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.PubSub
{
    public interface ILocalMessagingService
    {
        void OnResponseLostConnection();
        void OnResponseConnecting();
        void OnResponseError();
        void OnResponseOk();
    }
}
