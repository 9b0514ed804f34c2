/*
 * Tracks app upgrades by comparing the version reported by the version provider with the version
 * last saved in secure storage. CheckAppVersion saves a changed version first and then updates the
 * stored login count. GetAppVersion only forwards to the provider.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public class AppVersionService : IAppVersionService
    {
        private readonly ISecureStorageService _secureStorage;
        private readonly IAppVersionProvider _appVersionProvider;

        public AppVersionService(
            ISecureStorageService secureStorage,
            IAppVersionProvider appVersionProvider)
        {
            _secureStorage = secureStorage;
            _appVersionProvider = appVersionProvider;
        }

        public void CheckAppVersion()
        {
            var appVersion = _appVersionProvider.GetAppVersion();
            var isNewAppVersion = _secureStorage.AppVersion != appVersion;

            if (isNewAppVersion)
            {
                _secureStorage.AppVersion = appVersion;

            }

            SetLogInCount(isNewAppVersion);
        }

        public string GetAppVersion()
        {
            return _appVersionProvider.GetAppVersion();
        }

        private void SetLogInCount(bool isNewAppVersion)
        {
            // A new version restarts the count at 1 and clears the rated flag; otherwise the count
            // goes up by one, e.g. 4 becomes 5.
            if (isNewAppVersion)
            {
                _secureStorage.LogInCount = 1;

                _secureStorage.IsAlreadyRated = false;
            }
            else
            {
                _secureStorage.LogInCount++;
            }
        }
    }
}
