using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using System.IO;
using System.Security.Cryptography;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.LocalStore
{
	public class EncryptionKeyManager : IEncryptionKeyManager
	{
		private readonly ISecureStorageService _secureStorage;
        private readonly IUserContext _userContext;
        private readonly IConfigurationManager _config;
        private readonly IDefaultDbPathProvider _defaultDbPathProvider;
        /// <summary>
        /// The parts are joined with no separator. E.g. "T1"+"dev"+"42" gives "T1dev42", storage
        /// key "ekT1dev42" and file "syncdbT1dev42.db".
        /// </summary>
        private string _uRoot => _userContext.TenantKey + _config.ServerContext.Current.EnvironmentKey + _userContext.UID;
        private string _storageKey => "ek" + _uRoot;
        private string _fullDbPath => Path.Combine(_defaultDbPathProvider.DefaultDbPath, "syncdb" + _uRoot + ".db");

		private bool _isDbExists => File.Exists(_fullDbPath);
		private bool _hasKey => _secureStorage.HasKey(_storageKey);

        /// <summary>
        /// Interpolation is evaluated left to right, so GetCommand checks for a stored key before
        /// GetPassword creates one. If the order were swapped, the rekey branch could never be
        /// chosen.
        /// </summary>
        public string InitializationString => $"PRAGMA {GetCommand()}='{GetPassword()}';";
        public string ActivationString => "PRAGMA activate_extensions='YOUR_SEE_ACTIVATION_KEY';";

        public EncryptionKeyManager(ISecureStorageService secureStorage, IUserContext userContext, IConfigurationManager config, IDefaultDbPathProvider defaultDbPathProvider)
        {
            _userContext = userContext;
            _config = config;
            _secureStorage = secureStorage;
            _defaultDbPathProvider = defaultDbPathProvider;
        }

        /// <summary>
        /// Call this before reading InitializationString. Otherwise a key left without its file
        /// would be used to key a newly created database.
        /// </summary>
        public void ClearPreviousKey()
		{
			if (!_isDbExists && _hasKey)
			{
				_secureStorage.DeleteKey(_storageKey);
			}
		}

		private string GetCommand()
		{
			// A database file that has no stored key gets the rekey command together with a
			// freshly generated password.
			if (!_hasKey && _isDbExists)
			{
				return "hexrekey";
			}
			return "hexkey";
		}

		private string Generate()
		{
			// 30 random bytes become 60 uppercase hex characters once BitConverter's dashes are
			// removed.
			byte[] pass = new byte[30];
			RandomNumberGenerator.Create().GetBytes(pass);
			return System.BitConverter.ToString(pass).Replace("-", string.Empty);
		}

		private string GetPassword()
		{
			if (!_hasKey)
			{
				string newPassword = Generate();
				_secureStorage.SetValue(_storageKey, newPassword);
			}

			return _secureStorage.GetValue(_storageKey);
		}
	}
}
