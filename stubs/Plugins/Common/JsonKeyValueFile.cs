// Helper for the Plugin.Settings and Plugin.SecureStorage stand-ins: a string key-value store kept in one JSON file, written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Plugin.Shared
{
    internal sealed class JsonKeyValueFile
    {
        private readonly object _gate = new object();
        private Dictionary<string, string> _values;

        public JsonKeyValueFile(string path) { Path = path; }

        public string Path { get; }

        // The device's data folder: $TID_DATA_DIR, else "device-data" beside the program.
        public static string DataDirectory
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("TID_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = System.IO.Path.Combine(AppContext.BaseDirectory, "device-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        private Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                    _values = File.Exists(Path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path)) ?? new Dictionary<string, string>()
                        : new Dictionary<string, string>();
                return _values;
            }
        }

        public bool TryGet(string key, out string value)
        {
            lock (_gate) return Values.TryGetValue(key, out value);
        }

        public bool Contains(string key)
        {
            lock (_gate) return Values.ContainsKey(key);
        }

        public void Set(string key, string value)
        {
            lock (_gate) { Values[key] = value; Save(); }
        }

        public bool Remove(string key)
        {
            lock (_gate) { var removed = Values.Remove(key); if (removed) Save(); return removed; }
        }

        public void Clear()
        {
            lock (_gate) { Values.Clear(); Save(); }
        }

        private void Save()
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
            var temp = Path + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(_values, Formatting.Indented));
            File.Move(temp, Path, true);
        }
    }
}
