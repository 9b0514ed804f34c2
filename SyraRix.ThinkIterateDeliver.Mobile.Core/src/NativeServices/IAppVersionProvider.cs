/*
 * Reads the app version in full or short form and opens the store.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices
{
    public interface IAppVersionProvider
    {
        string GetAppVersion();

        string GetShortAppVersion();

        void GoToStore();
    }
}
