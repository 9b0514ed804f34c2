/*
 * Declares checking the app version and returning it as a string.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public interface IAppVersionService
    {
        void CheckAppVersion();

        string GetAppVersion();
    }
}
