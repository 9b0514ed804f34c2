// Stand-in for Plugin.SecureStorage: a string key-value store kept in securestorage.json in the device data folder (not encrypted).
using System;
using System.IO;
using Plugin.SecureStorage.Abstractions;
using Plugin.Shared;

namespace Plugin.SecureStorage.Abstractions
{
    public interface ISecureStorage
    {
        string GetValue(string key, string defaultValue = null);
        bool SetValue(string key, string value);
        bool DeleteKey(string key);
        bool HasKey(string key);
    }
}

namespace Plugin.SecureStorage
{
    public static class CrossSecureStorage
    {
        /// <summary>
        /// Every platform gets this JSON-file implementation, unlike the plugin, whose Current uses
        /// a per-platform secure store such as the iOS Keychain.
        /// </summary>
        private static readonly Lazy<ISecureStorage> _current = new Lazy<ISecureStorage>(() => new SecureStorageImplementation());
        public static ISecureStorage Current => _current.Value;
    }

    public class SecureStorageImplementation : ISecureStorage
    {
        private readonly JsonKeyValueFile _file;

        public SecureStorageImplementation(string directory = null)
        {
            _file = new JsonKeyValueFile(Path.Combine(directory ?? JsonKeyValueFile.DataDirectory, "securestorage.json"));
        }

        public string GetValue(string key, string defaultValue = null) => _file.TryGet(key, out var value) ? value : defaultValue;

        public bool SetValue(string key, string value)
        {
            if (string.IsNullOrEmpty(key)) throw new ArgumentNullException(nameof(key));
            _file.Set(key, value);
            return true;
        }

        public bool DeleteKey(string key) => _file.Remove(key);

        public bool HasKey(string key) => _file.Contains(key);
    }
}
