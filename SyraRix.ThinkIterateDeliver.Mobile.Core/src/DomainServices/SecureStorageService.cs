/*
 * Stores app flags, counters, the last chosen environment and login data in the platform's secure
 * storage, which holds only strings. Booleans and integers are written with ToString and read back
 * with Parse, objects are stored as JSON, and each typed property supplies a default when its key
 * is absent. The pass-through methods expose the same storage by raw key.
 */
using System.Collections.Concurrent;
using Newtonsoft.Json;
using Plugin.SecureStorage.Abstractions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config.Environment;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public class SecureStorageService : ISecureStorageService
    {
        private readonly ISecureStorage _secureStorage;

        /// <summary>
        /// Storage keys; renaming one leaves values already saved under the old key unreachable.
        /// </summary>
        private const string accessTokenKey = "accessToken";
        private const string refreshTokenKey = "refreshToken";
        private const string isFirstLoadingKey = "isFirstLoading";
        private const string appVersionKey = "appVersion";
        private const string logInCountKey = "logInCount";
        private const string isAlreadyRatedKey = "isAlreadyRated";
        private const string lastEnvKey = "lastEnvironment";
        private const string loginInfoKey = "loginInfo";

        public SecureStorageService(ISecureStorage secureStorage)
        {
            _secureStorage = secureStorage;
        }

        public bool IsFirstLoading
        {
            get
            {
                // A missing key reads as false; bool.Parse accepts the "True"/"False" text the
                // setter writes, but any other stored text throws FormatException.
                return bool.Parse(_secureStorage.GetValue(isFirstLoadingKey, false.ToString()));
            }
            set
            {
                _secureStorage.SetValue(isFirstLoadingKey, value.ToString());
            }
        }

        public string AppVersion
        {
            get
            {
                return _secureStorage.GetValue(appVersionKey, string.Empty);
            }
            set
            {
                _secureStorage.SetValue(appVersionKey, value);
            }
        }

        public int LogInCount
        {
            get
            {
                // An absent key means zero logins; stored text that is not an integer throws
                // FormatException.
                return int.Parse(_secureStorage.GetValue(logInCountKey, "0"));
            }
            set
            {
                _secureStorage.SetValue(logInCountKey, value.ToString());
            }
        }

        public bool IsAlreadyRated
        {
            get
            {
                return bool.Parse(_secureStorage.GetValue(isAlreadyRatedKey, false.ToString()));
            }
            set
            {
                _secureStorage.SetValue(isAlreadyRatedKey, value.ToString());
            }
        }

        #region SecureStorage Methods

        public bool HasKey(string key)
        {
            return _secureStorage.HasKey(key);
        }

        public bool SetValue(string key, string value)
        {
            return _secureStorage.SetValue(key, value);
        }

        public string GetValue(string key)
        {
            // Null is passed as the default, so an absent key returns null.
            return _secureStorage.GetValue(key, null);
        }

        public bool DeleteKey(string key)
        {
            return _secureStorage.DeleteKey(key);
        }

        public ServiceUrl LastEnvironment
        {
            get
            {
                if (HasKey(lastEnvKey))
                {
                    // TryGetValue keeps a value that fails to read from throwing, so that case
                    // falls back to the Dev environment; empty text or a stored JSON null falls
                    // back too.
                    var res = TryGetValue(lastEnvKey);
                    if (!string.IsNullOrEmpty(res))
                    {
                        var environement = JsonConvert.DeserializeObject<ServiceUrl>(res);
                        if (environement != null)
                        {
                            return environement;
                        }
                    }
                }
                return new ServiceUrl(EnvironmentType.Dev);
            }

            set
            {
                _secureStorage.SetValue(lastEnvKey, JsonConvert.SerializeObject(value));
            }
        }

        public LoginResponseValues LoginInfo
        {
            get
            {
                if (HasKey(loginInfoKey))
                {
                    var res = TryGetValue(loginInfoKey);
                    if (!string.IsNullOrEmpty(res))
                    {
                        // Unlike LastEnvironment, a stored JSON null is returned here as null
                        // instead of being replaced by the empty instance.
                        return JsonConvert.DeserializeObject<LoginResponseValues>(res);
                    }
                }
                return LoginResponseValues.EmptyInstance();
            }
            set
            {
                _secureStorage.SetValue(loginInfoKey, JsonConvert.SerializeObject(value));
            }
        }

        public void ClearAuthorizationInfo()
        {
            _secureStorage.DeleteKey(accessTokenKey);
            _secureStorage.DeleteKey(refreshTokenKey);
            _secureStorage.DeleteKey(loginInfoKey);
            // Writing the empty instance recreates loginInfoKey right after its deletion, so
            // HasKey(loginInfoKey) stays true and later reads return the empty values.
            LoginInfo = LoginResponseValues.EmptyInstance();
        }

        /// <summary>
        /// This method has been created because some devices raise this exception:
        /// {javax.crypto.BadPaddingException: pad block corrupted}
        /// </summary>
        /// <param name="infoKey">The key</param>
        /// <returns>The stored value, or an empty string if reading fails</returns>
        private string TryGetValue(string infoKey)
        {
            var value = string.Empty;

            try
            {
                // If GetValue returns null for a missing key, null is returned; only a thrown
                // exception leaves the empty string.
                value = _secureStorage.GetValue(infoKey, null);
            }
            catch
            {
            }

            return value;
        }

        #endregion

    }
}
