using SyraRix.ThinkIterateDeliver.Mobile.Core.Config.Environment;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface ISecureStorageService
    {
        // Last environment
        ServiceUrl LastEnvironment { get; set; }

        // tokens
        LoginResponseValues LoginInfo { get; set; }

        bool IsFirstLoading { get; set; }

        string AppVersion { get; set; }

        int LogInCount { get; set; }

        bool IsAlreadyRated { get; set; }

        /// <summary>
        /// Return true is value available.
        /// The key can be one of SecureStorageKey choices.
        /// </summary>
        /// <param name="key">SecureStorageKey</param>
        bool HasKey(string key);

        /// <summary>
        /// Return true if value saved.
        /// The key can be one of SecureStorageKey choices.
        /// </summary>
        /// <param name="key">SecureStorageKey</param>
        /// <param name="value">string value</param>
        bool SetValue(string key, string value);

        /// <summary>
        /// Return string value.
        /// The key can be one of SecureStorageKey choices.
        /// </summary>
        /// <param name="key">SecureStorageKey</param>
        string GetValue(string key);

        /// <summary>
        /// Return true if removed
        /// The key can be one of SecureStorageKey choices.
        /// </summary>
        /// <param name="key">SecureStorageKey</param>
        bool DeleteKey(string key);

        void ClearAuthorizationInfo();
    }
}
