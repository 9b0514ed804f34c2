// Stand-in for the Android host's resource system (Android.Content.Res): reads the app's R.txt symbols and res/ folders from AndroidResources beside the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object
    {
        public int Orientation { get; set; } = 1;
        public int DensityDpi { get; set; } = 480;
        public float FontScale { get; set; } = 1f;
        public Java.Util.Locale Locale { get; set; } = new Java.Util.Locale(CultureInfo.CurrentCulture.Name);
    }

    public class ColorStateList : Java.Lang.Object
    {
        readonly int[][] states;
        readonly int[] colors;
        public ColorStateList(int[][] states, int[] colors) { this.states = states; this.colors = colors; }
        public static ColorStateList ValueOf(Color color) => new ColorStateList(new[] { new int[0] }, new[] { color.ToArgb() });
        public int DefaultColor => colors.Length == 0 ? 0 : colors[colors.Length - 1];
        public int GetColorForState(int[] stateSet, int defaultColor)
        {
            for (int i = 0; i < states.Length; i++)
                if (states[i].All(s => s > 0 ? stateSet.Contains(s) : !stateSet.Contains(-s))) return colors[i];
            return defaultColor;
        }
    }

    // The app's resources. Ids and names come from R.txt (aapt's text symbols); values from values/*.xml;
    // files (layout, menu, raw, ...) from the res folders, all under ResourceDirectory.
    public class Resources : Java.Lang.Object
    {
        public class NotFoundException : Java.Lang.RuntimeException { public NotFoundException(string message) : base(message) { } }

        public sealed class Theme : Java.Lang.Object
        {
            internal Theme() { }
            public int StyleId { get; private set; }
            /// <summary>
            /// This only remembers the last style id, and force is ignored. An Android theme merges
            /// the style's attributes, and force decides whether they overwrite ones already set.
            /// </summary>
            public void ApplyStyle(int resId, bool force) => StyleId = resId;
        }

        public static string ResourceDirectory { get; set; } = global::System.IO.Path.Combine(AppContext.BaseDirectory, "AndroidResources");

        static Resources shared;
        public static Resources Shared => shared ??= new Resources();
        public static Resources System => Shared;

        // Drops what was loaded, so that a changed ResourceDirectory is read again.
        public static void Reset() { shared = null; }

        readonly Dictionary<int, (string Type, string Name)> byId = new Dictionary<int, (string, string)>();
        readonly Dictionary<string, int> byName = new Dictionary<string, int>();
        readonly Dictionary<string, XElement> values = new Dictionary<string, XElement>();
        bool loaded;

        Resources()
        {
            foreach (var (type, cls) in new[] { ("id", typeof(Android.Resource.Id)), ("layout", typeof(Android.Resource.Layout)), ("color", typeof(Android.Resource.Color)),
                                                ("attr", typeof(Android.Resource.Attribute)), ("string", typeof(Android.Resource.String)) })
                foreach (var f in cls.GetFields())
                    AddFramework(type, type == "id" ? f.Name.ToLowerInvariant() : ToResName(f.Name), (int)f.GetValue(null));
        }

        void AddFramework(string type, string name, int id) { byId[id] = (type, "android:" + name); byName["android:" + type + "/" + name] = id; }
        static string ToResName(string member) => Regex.Replace(member, "(?<=[a-z0-9])([A-Z0-9])", "_$1").ToLowerInvariant();

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
        public Configuration Configuration { get; } = new Configuration();
        public Theme NewTheme() => new Theme();
        public string PackageName { get { Load(); return packageName; } }
        public string VersionName { get { Load(); return versionName; } }
        public int VersionCode { get { Load(); return versionCode; } }
        string packageName = "app", versionName = "1.0";
        int versionCode = 1;

        void Load()
        {
            if (loaded) return;
            lock (this)
            {
                if (loaded) return;
                var dir = ResourceDirectory;
                var rtxt = global::System.IO.Path.Combine(dir, "R.txt");
                if (File.Exists(rtxt))
                    foreach (var line in File.ReadLines(rtxt))
                    {
                        var p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        if (p.Length < 4 || p[0] != "int") continue;
                        var v = p[3].StartsWith("0x") ? int.Parse(p[3].Substring(2), NumberStyles.HexNumber) : int.Parse(p[3]);
                        byId[v] = (p[1], p[2]);
                        byName[p[1] + "/" + p[2]] = v;
                    }
                var valuesDir = global::System.IO.Path.Combine(dir, "values");
                if (Directory.Exists(valuesDir))
                    foreach (var file in Directory.GetFiles(valuesDir, "*.xml").OrderBy(f => f))
                        foreach (var e in XDocument.Load(file).Root.Elements())
                        {
                            var name = (string)e.Attribute("name");
                            if (name == null) continue;
                            var type = e.Name.LocalName switch { "item" => (string)e.Attribute("type") ?? "item", "string-array" or "integer-array" => "array", var t => t };
                            values[type + "/" + name] = e;
                        }
                var manifest = global::System.IO.Path.Combine(dir, "AndroidManifest.xml");
                if (File.Exists(manifest))
                {
                    XNamespace android = "http://schemas.android.com/apk/res/android";
                    var root = XDocument.Load(manifest).Root;
                    packageName = (string)root.Attribute("package") ?? packageName;
                    versionName = (string)root.Attribute(android + "versionName") ?? versionName;
                    versionCode = int.TryParse((string)root.Attribute(android + "versionCode"), out var vc) ? vc : versionCode;
                }
                loaded = true;
            }
        }

        // --- the table ---------------------------------------------------------------------------------

        public bool TryGetEntry(int id, out string type, out string name)
        {
            Load();
            var found = byId.TryGetValue(id, out var e);
            type = e.Type; name = e.Name;
            return found;
        }

        (string Type, string Name) Entry(int id)
        {
            if (TryGetEntry(id, out var type, out var name)) return (type, name);
            throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
        }

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            Load();
            if (name == null) return 0;
            name = name.TrimStart('@', '+');
            bool framework = name.StartsWith("android:") || defPackage == "android";
            if (name.Contains(':')) name = name.Substring(name.IndexOf(':') + 1);
            var type = defType;
            if (name.Contains('/')) { type = name.Substring(0, name.IndexOf('/')); name = name.Substring(name.IndexOf('/') + 1); }
            if (type == "anim") type = "anim";
            var key = (framework ? "android:" : "") + type + "/" + name;
            return byName.TryGetValue(key, out var id) ? id : 0;
        }

        public string GetResourceEntryName(int id) { var e = Entry(id); return e.Name.StartsWith("android:") ? e.Name.Substring(8) : e.Name; }
        public string GetResourceTypeName(int id) => Entry(id).Type;
        public string GetResourceName(int id) { var e = Entry(id); return e.Name.StartsWith("android:") ? "android:" + e.Type + "/" + e.Name.Substring(8) : PackageName + ":" + e.Type + "/" + e.Name; }

        // A new id for a view id name that R.txt lacks, so that lookups by it still work.
        internal int NewId(string name)
        {
            Load();
            lock (byId)
            {
                if (byName.TryGetValue("id/" + name, out var id)) return id;
                id = 0x7f3f0000 + byName.Count;
                byId[id] = ("id", name);
                byName["id/" + name] = id;
                return id;
            }
        }

        // "@string/x", "@+id/x", "@android:id/x" to an id (0 when unknown).
        public int ResolveReference(string reference)
        {
            if (string.IsNullOrEmpty(reference) || reference[0] != '@') return 0;
            return GetIdentifier(reference, null, null);
        }

        // The path of a file resource, e.g. layout/main.xml for a layout id; null when there is none.
        public string GetFilePath(int id)
        {
            if (!TryGetEntry(id, out var type, out var name)) return null;
            return FindFile(type, name);
        }

        public string FindFile(string type, string name)
        {
            var dir = global::System.IO.Path.Combine(ResourceDirectory, type);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, name + ".*").OrderBy(f => f.Length).FirstOrDefault();
        }

        XElement Value(string type, string name)
        {
            Load();
            return values.TryGetValue(type + "/" + name, out var e) ? e : null;
        }

        XElement Value(int id)
        {
            var (type, name) = Entry(id);
            return Value(type, name) ?? throw new NotFoundException(type + "/" + name + " has no value");
        }

        // --- values --------------------------------------------------------------------------------------

        static string Unescape(string s)
        {
            if (s == null) return null;
            s = s.Trim();
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') s = s.Substring(1, s.Length - 2);
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c switch { 'n' => '\n', 't' => '\t', _ => c });
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        // A resource value as text, following "@type/name" references.
        public string ResolveText(string value)
        {
            for (int depth = 0; depth < 8 && value != null && value.StartsWith("@") && !value.StartsWith("@+"); depth++)
            {
                var id = ResolveReference(value);
                if (id == 0) return value;
                var (type, name) = Entry(id);
                var e = Value(type, name);
                if (e == null) return value;
                value = e.Value;
            }
            return value;
        }

        /// <summary>
        /// Framework strings are not read: android:ok answers "OK" and every other android: string
        /// answers "Cancel". Android returns the system's own localized text for each of them.
        /// </summary>
        public string GetString(int id) => byId.TryGetValue(id, out var e) && e.Type == "string" && e.Name.StartsWith("android:")
            ? (e.Name == "android:ok" ? "OK" : "Cancel")
            : Unescape(ResolveText(Value(id).Value));
        public string GetString(int id, params Java.Lang.Object[] formatArgs) => JavaFormat(GetString(id), formatArgs?.Select(a => (object)a?.ToString()).ToArray());
        public Java.Lang.ICharSequence GetText(int id) => new Java.Lang.String(GetString(id));
        public string[] GetStringArray(int id) => Value(id).Elements("item").Select(e => Unescape(ResolveText(e.Value))).ToArray();
        public int[] GetIntArray(int id) => Value(id).Elements("item").Select(e => int.Parse(ResolveText(e.Value), CultureInfo.InvariantCulture)).ToArray();
        public bool GetBoolean(int id) => ResolveText(Value(id).Value).Trim() == "true";
        public int GetInteger(int id) => int.Parse(ResolveText(Value(id).Value).Trim(), CultureInfo.InvariantCulture);

        public string GetQuantityString(int id, int quantity, params Java.Lang.Object[] formatArgs)
        {
            var e = Value(id);
            // Only the quantity picks the form, not the locale's plural rules. For example, 0
            // takes a "zero" item here if there is one, while Android in English uses "other" for
            // 0.
            var key = quantity == 1 ? "one" : quantity == 0 ? "zero" : "other";
            var item = e.Elements("item").FirstOrDefault(i => (string)i.Attribute("quantity") == key) ?? e.Elements("item").FirstOrDefault(i => (string)i.Attribute("quantity") == "other");
            return JavaFormat(Unescape(ResolveText(item?.Value ?? "")), formatArgs?.Select(a => (object)a?.ToString()).ToArray());
        }

        public Color GetColor(int id) => ParseColorValue(ResolveText(Value(id).Value.Trim()));
        public Color GetColor(int id, Theme theme) => GetColor(id);
        /// <summary>
        /// This wraps a single color. Android also reads color selector files from res/color, with
        /// a color for each state.
        /// </summary>
        public ColorStateList GetColorStateList(int id) => ColorStateList.ValueOf(GetColor(id));

        static Color ParseColorValue(string v)
        {
            // Only white, black and transparent are known; any other framework color name becomes
            // black. Android resolves every framework color.
            if (v.StartsWith("@android:color/")) return v.Substring(15) switch { "white" => Color.White, "black" => Color.Black, "transparent" => Color.Transparent, _ => Color.Black };
            return Color.ParseColor(v);
        }

        public float GetDimension(int id) => ParseDimension(ResolveText(Value(id).Value));
        /// <summary>
        /// Math.Round rounds halves to even, so 2.5 gives 2, and 0.4 gives 0. Android rounds halves
        /// away from zero (2.5 gives 3) and gives at least 1 for any non-zero size.
        /// </summary>
        public int GetDimensionPixelSize(int id) => (int)Math.Round(GetDimension(id));
        public int GetDimensionPixelOffset(int id) => (int)GetDimension(id);

        // "16dp", "14sp", "2px", "match_parent" to pixels (match_parent -1, wrap_content -2).
        public float ParseDimension(string v)
        {
            v = ResolveText(v?.Trim() ?? "");
            if (v == "match_parent" || v == "fill_parent") return -1;
            if (v == "wrap_content") return -2;
            var m = Regex.Match(v, @"^(-?[0-9.]+)\s*([a-z]*)$");
            if (!m.Success) return 0;
            var n = float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
            return m.Groups[2].Value switch
            {
                "dp" or "dip" => TypedValue.ApplyDimension(ComplexUnitType.Dip, n, DisplayMetrics),
                "sp" => TypedValue.ApplyDimension(ComplexUnitType.Sp, n, DisplayMetrics),
                "pt" => TypedValue.ApplyDimension(ComplexUnitType.Pt, n, DisplayMetrics),
                _ => n,
            };
        }

        // A drawable for a resource id: colors become ColorDrawable; other resources keep their id and name.
        public Drawable GetDrawable(int id)
        {
            // An unknown id gives a drawable named by its hex id, where Android throws
            // NotFoundException. Non-color drawables hold only their id and name, and no image is
            // loaded.
            if (!TryGetEntry(id, out var type, out var name)) return new ResourceDrawable(id, "0x" + id.ToString("x"));
            if (type == "color") return new ColorDrawable(GetColor(id)) { ResourceId = id };
            return new ResourceDrawable(id, type + "/" + name);
        }
        public Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);

        public Stream OpenRawResource(int id)
        {
            var (type, name) = Entry(id);
            var path = FindFile(type, name) ?? throw new NotFoundException(type + "/" + name);
            return File.OpenRead(path);
        }

        // Java's format syntax (%s, %d, %1$s, %.2f, %%) on .NET values.
        public static string JavaFormat(string format, object[] args)
        {
            // With no arguments the format is returned untouched, so "%%" stays "%%". Android's
            // getString with format arguments formats even when the argument list is empty.
            if (format == null || args == null || args.Length == 0) return format;
            int next = 0;
            return Regex.Replace(format, @"%(?:(\d+)\$)?([-#+ 0,(]*)(\d+)?(?:\.(\d+))?([a-zA-Z%])", m =>
            {
                var conv = m.Groups[5].Value;
                if (conv == "%") return "%";
                if (conv == "n") return "\n";
                int index = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++;
                var arg = index < args.Length ? args[index] : null;
                // Width and flags are matched but not applied. For example, "%05d" with 42 gives
                // "42" here, where Java gives "00042". Every conversion except f and F is plain
                // ToString.
                if ((conv == "f" || conv == "F") && double.TryParse(arg?.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out var d))
                    return d.ToString("F" + (m.Groups[4].Success ? m.Groups[4].Value : "6"), CultureInfo.InvariantCulture);
                return arg?.ToString() ?? "null";
            });
        }
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string name) { Name = name; }
        public string Name { get; }
        public static Locale Default => new Locale(CultureInfo.CurrentCulture.Name);
        public string Language => Name.Split('-', '_')[0];
        public override string ToString() => Name.Replace('-', '_');
    }
}
