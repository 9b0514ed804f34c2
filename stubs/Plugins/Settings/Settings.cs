// Stand-in for Plugin.Settings (Xam.Plugins.Settings 3.x): typed app settings kept in JSON files in the device data folder.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using Plugin.Settings.Abstractions;
using Plugin.Shared;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Only string, bool, int and DateTime overloads are declared here, whereas the
    /// Xam.Plugins.Settings ISettings also has overloads for types such as long, double, decimal,
    /// float and Guid.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        bool GetValueOrDefault(string key, bool defaultValue, string fileName = null);
        int GetValueOrDefault(string key, int defaultValue, string fileName = null);
        DateTime GetValueOrDefault(string key, DateTime defaultValue, string fileName = null);
        bool AddOrUpdateValue(string key, string value, string fileName = null);
        bool AddOrUpdateValue(string key, bool value, string fileName = null);
        bool AddOrUpdateValue(string key, int value, string fileName = null);
        bool AddOrUpdateValue(string key, DateTime value, string fileName = null);
        void Remove(string key, string fileName = null);
        void Clear(string fileName = null);
        bool Contains(string key, string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        private static readonly Lazy<ISettings> _current = new Lazy<ISettings>(() => new SettingsImplementation());
        public static ISettings Current => _current.Value;
    }

    // Values are stored as invariant text: settings.json, or settings.<fileName>.json when a file name is given.
    public class SettingsImplementation : ISettings
    {
        private readonly string _directory;
        private readonly ConcurrentDictionary<string, JsonKeyValueFile> _files = new ConcurrentDictionary<string, JsonKeyValueFile>();

        public SettingsImplementation(string directory = null) { _directory = directory; }

        private JsonKeyValueFile File(string fileName)
        {
            var name = string.IsNullOrEmpty(fileName) ? "settings.json"
                : "settings." + new string(fileName.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray()) + ".json";
            return _files.GetOrAdd(name, n => new JsonKeyValueFile(Path.Combine(_directory ?? JsonKeyValueFile.DataDirectory, n)));
        }

        private T Get<T>(string key, T defaultValue, string fileName, Func<string, T> parse) =>
            File(fileName).TryGet(key, out var text) && text != null ? parse(text) : defaultValue;

        private bool Set(string key, string value, string fileName)
        {
            File(fileName).Set(key, value);
            return true;
        }

        public string GetValueOrDefault(string key, string defaultValue, string fileName = null) => Get(key, defaultValue, fileName, s => s);
        public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null) => Get(key, defaultValue, fileName, bool.Parse);
        public int GetValueOrDefault(string key, int defaultValue, string fileName = null) => Get(key, defaultValue, fileName, s => int.Parse(s, CultureInfo.InvariantCulture));
        public DateTime GetValueOrDefault(string key, DateTime defaultValue, string fileName = null) =>
            Get(key, defaultValue, fileName, s => DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));

        public bool AddOrUpdateValue(string key, string value, string fileName = null) => Set(key, value, fileName);
        public bool AddOrUpdateValue(string key, bool value, string fileName = null) => Set(key, value.ToString(), fileName);
        public bool AddOrUpdateValue(string key, int value, string fileName = null) => Set(key, value.ToString(CultureInfo.InvariantCulture), fileName);
        public bool AddOrUpdateValue(string key, DateTime value, string fileName = null) => Set(key, value.ToString("o", CultureInfo.InvariantCulture), fileName);

        public void Remove(string key, string fileName = null) => File(fileName).Remove(key);
        public void Clear(string fileName = null) => File(fileName).Clear();
        public bool Contains(string key, string fileName = null) => File(fileName).Contains(key);
    }
}
