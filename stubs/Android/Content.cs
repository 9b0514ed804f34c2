// Stand-in for the Android host's content layer (Android.Content, .PM, Android.Net, Android.OS, Android.Util, Android.Database, Android.Provider): plain managed objects that keep what they are given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string RecordAudio = "android.permission.RECORD_AUDIO";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string Internet = "android.permission.INTERNET";
        }
    }

    // The framework's own resource ids (android.R), as the inflater resolves "@android:id/...".
    public static class Resource
    {
        public static class Id
        {
            public const int Content = 0x01020002;
            public const int Empty = 0x01020004;
            public const int List = 0x0102000a;
            public const int Progress = 0x0102000d;
            public const int TabContent = 0x01020011;
            public const int TabHost = 0x01020012;
            public const int Tabs = 0x01020013;
            public const int Text1 = 0x01020014;
            public const int Text2 = 0x01020015;
            public const int Title = 0x01020016;
        }
        public static class Attribute
        {
            public const int StateChecked = 0x010100a0;
            public const int StateEnabled = 0x0101009e;
            public const int StatePressed = 0x010100a7;
            public const int StateSelected = 0x010100a1;
        }
        public static class String
        {
            public const int Cancel = 0x01040000;
            public const int Ok = 0x0104000a;
        }
        public static class Layout
        {
            public const int SimpleListItem1 = 0x01090003;
            public const int SimpleSpinnerItem = 0x01090008;
            public const int SimpleSpinnerDropDownItem = 0x01090009;
        }
        public static class Color
        {
            public const int Black = 0x0106000c;
            public const int White = 0x0106000b;
            public const int Transparent = 0x01060000;
        }
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000, SingleTop = 0x20000000, NewTask = 0x10000000, MultipleTask = 0x08000000,
        ClearTop = 0x04000000, ForwardResult = 0x02000000, PreviousIsTop = 0x01000000, ExcludeFromRecents = 0x00800000,
        BroughtToFront = 0x00400000, ResetTaskIfNeeded = 0x00200000, ClearWhenTaskReset = 0x00080000, NewDocument = 0x00080000,
        NoAnimation = 0x00010000, ClearTask = 0x00008000, TaskOnHome = 0x00004000, ReorderToFront = 0x00020000,
        GrantReadUriPermission = 0x00000001, GrantWriteUriPermission = 0x00000002,
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException() { }
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public interface IDialogInterface : IJavaObject
    {
        void Dismiss();
        void Cancel();
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string CameraService = "camera";
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";
        public const string WindowService = "window";
        public const string LayoutInflaterService = "layout_inflater";
        public const string AudioService = "audio";
        public const string ConnectivityService = "connectivity";
        public const string VibratorService = "vibrator";

        protected Context() { }
        protected Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        /// <summary>
        /// Every wrapper that reaches this base getter without a wrapped context falls back to the
        /// shared host application, or to itself when none is set. On Android each context reports
        /// its own application.
        /// </summary>
        public virtual Context ApplicationContext => (Context)ActivityHost.CurrentApplication ?? this;
        public virtual Resources Resources => Resources.Shared;
        public virtual Resources.Theme Theme => Resources.Shared.NewTheme();
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;
        public virtual PackageManager PackageManager => PackageManager.Instance;
        public virtual string PackageName => Resources.Shared.PackageName;
        public virtual Java.IO.File FilesDir => Dir("files");
        public virtual Java.IO.File CacheDir => Dir("cache");
        public virtual Java.IO.File ExternalCacheDir => Dir("external-cache");
        public virtual Java.IO.File GetExternalFilesDir(string type) => Dir("external-files" + (type == null ? "" : "/" + type));

        /// <summary>
        /// Every directory lives under the process temp folder in "android-standin" and is created
        /// on each call. Android instead uses the app's private data and external storage folders.
        /// </summary>
        static Java.IO.File Dir(string name)
        {
            var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-standin", name);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public Java.Lang.ICharSequence GetText(int resId) => Resources.GetText(resId);

        static readonly Dictionary<string, Func<Context, Java.Lang.Object>> services = new Dictionary<string, Func<Context, Java.Lang.Object>>
        {
            [InputMethodService] = c => InputMethodManager.Instance,
            [LayoutInflaterService] = c => LayoutInflater.From(c),
            [WindowService] = c => WindowManagerImpl.Instance,
            [NotificationService] = c => NotificationManager.Instance,
            [CameraService] = c => Android.Hardware.Camera2.CameraManager.Instance,
        };
        /// <summary>
        /// Only the input method, layout inflater, window, notification and camera names resolve
        /// here. The audio, connectivity and vibrator names give null in this stub, where Android
        /// returns their managers.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) => services.TryGetValue(name, out var f) ? f(this) : null;

        public virtual void StartActivity(Intent intent) => ActivityHost.StartActivity(this, intent, null);
        public virtual void StartActivity(Type type) => StartActivity(new Intent(this, type));
        /// <summary>
        /// Empty body: no receiver is ever reached, unlike Android, which delivers the broadcast to
        /// matching registered receivers.
        /// </summary>
        public virtual void SendBroadcast(Intent intent) { }
    }

    public class ContextWrapper : Context
    {
        Context baseContext;
        public ContextWrapper(Context baseContext) { this.baseContext = baseContext; }
        protected ContextWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public virtual Context BaseContext => baseContext;
        protected virtual void AttachBaseContext(Context context) { baseContext = context; }
        public override Context ApplicationContext => baseContext?.ApplicationContext ?? base.ApplicationContext;
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type type) { Type = type; PackageName = context?.PackageName; }
        public ComponentName(string packageName, string className) { PackageName = packageName; ClassName = className; }
        public Type Type { get; }
        public string PackageName { get; }
        public string ClassName { get => className ?? Type?.FullName; private set => className = value; }
        string className;
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryHome = "android.intent.category.HOME";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        readonly List<string> categories = new List<string>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        /// <summary>
        /// The context is ignored and only the class is kept, so Component carries a null package
        /// name. Android fills the package from the given context.
        /// </summary>
        public Intent(Context packageContext, Type type) { ComponentType = type; }
        /// <summary>
        /// Package is not copied, unlike Android's copy constructor, which keeps it.
        /// </summary>
        public Intent(Intent other)
        {
            Action = other.Action; Data = other.Data; Type = other.Type; Flags = other.Flags; ComponentType = other.ComponentType;
            categories.AddRange(other.categories);
            if (other.Extras != null) { Extras = new Android.OS.Bundle(); Extras.PutAll(other.Extras); }
        }

        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public string DataString => Data?.ToString();
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        // The activity class this intent names (its component), or null for an implicit intent.
        public Type ComponentType { get; private set; }
        public ComponentName Component => ComponentType == null ? null : new ComponentName(null, ComponentType);
        public ICollection<string> Categories => categories;
        public Android.OS.Bundle Extras { get; private set; }
        public string Package { get; private set; }

        Android.OS.Bundle EnsureExtras() => Extras ??= new Android.OS.Bundle();

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetClass(Context packageContext, Type type) { ComponentType = type; return this; }
        public Intent SetPackage(string package) { Package = package; return this; }
        public Intent AddCategory(string category) { categories.Add(category); return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent PutExtra(string name, string value) { EnsureExtras().PutString(name, value); return this; }
        public Intent PutExtra(string name, string[] value) { EnsureExtras().PutStringArray(name, value); return this; }
        public Intent PutExtra(string name, int value) { EnsureExtras().PutInt(name, value); return this; }
        public Intent PutExtra(string name, long value) { EnsureExtras().PutLong(name, value); return this; }
        public Intent PutExtra(string name, bool value) { EnsureExtras().PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, Android.OS.IParcelable value) { EnsureExtras().Put(name, value); return this; }
        public Intent PutExtras(Android.OS.Bundle extras) { if (extras != null) EnsureExtras().PutAll(extras); return this; }
        public void RemoveExtra(string name) => Extras?.Remove(name);
        public bool HasExtra(string name) => Extras != null && Extras.ContainsKey(name);
        public string GetStringExtra(string name) => Extras?.GetString(name);
        public string[] GetStringArrayExtra(string name) => Extras?.GetStringArray(name);
        public int GetIntExtra(string name, int defaultValue) => Extras == null ? defaultValue : Extras.GetInt(name, defaultValue);
        public long GetLongExtra(string name, long defaultValue) => Extras == null ? defaultValue : Extras.GetLong(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => Extras == null ? defaultValue : Extras.GetBoolean(name, defaultValue);
        public Android.OS.Bundle GetBundleExtra(string name) => Extras?.GetBundle(name);

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.EnsureExtras().Put(ExtraIntent, target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }

        public override string ToString() =>
            "Intent { " + string.Join(" ", new[] { Action == null ? null : "act=" + Action, Data == null ? null : "dat=" + Data, Type == null ? null : "typ=" + Type, ComponentType == null ? null : "cmp=" + ComponentType.FullName, Extras == null ? null : "extras=" + Extras }.Where(s => s != null)) + " }";
    }

    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();

        // A file:// (or bare) path, or a content:// URI made by FileProvider (content://authority/root/path).
        static string LocalPath(Android.Net.Uri uri)
        {
            if (uri == null) return null;
            if (uri.Scheme == null || uri.Scheme == "file") return uri.Path;
            if (uri.Scheme == "content" && uri.Path != null && uri.Path.StartsWith("/root/")) return uri.Path.Substring(5);
            return null;
        }

        public string GetType(Android.Net.Uri uri)
        {
            var path = LocalPath(uri);
            if (path == null) return null;
            var ext = System.IO.Path.GetExtension(path).TrimStart('.');
            return Android.Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension(ext);
        }
        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            var path = LocalPath(uri);
            if (path == null || !File.Exists(path)) throw new Java.IO.FileNotFoundException(uri?.ToString());
            return File.OpenRead(path);
        }
        public Stream OpenOutputStream(Android.Net.Uri uri)
        {
            var path = LocalPath(uri);
            if (path == null) throw new Java.IO.FileNotFoundException(uri?.ToString());
            return File.Create(path);
        }
        /// <summary>
        /// The mode is ignored and no file is opened; the descriptor only keeps the path. Close
        /// does nothing, unlike Android, which opens and later releases a real descriptor.
        /// </summary>
        public Android.OS.ParcelFileDescriptor OpenFileDescriptor(Android.Net.Uri uri, string mode)
        {
            var path = LocalPath(uri);
            if (path == null || !File.Exists(path)) throw new Java.IO.FileNotFoundException(uri?.ToString());
            return new Android.OS.ParcelFileDescriptor(path);
        }
        // Answers OpenableColumns queries (display name, size) for local files.
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var path = LocalPath(uri);
            if (path == null || !File.Exists(path)) return null;
            return new Android.Database.RowCursor(new[] { Android.Provider.OpenableColumns.DisplayName, Android.Provider.OpenableColumns.Size },
                new[] { System.IO.Path.GetFileName(path), new FileInfo(path).Length.ToString() });
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5 }
    [Flags] public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400, KeyboardHidden = 0x20, Keyboard = 0x10, UiMode = 0x200 }
    [Flags] public enum PackageInfoFlags { Activities = 1, MetaData = 0x80 }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
        public string VersionName { get; internal set; }
        public int VersionCode { get; internal set; }
        public long LongVersionCode => VersionCode;
    }

    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();
        public class NameNotFoundException : Java.Lang.Exception { public NameNotFoundException(string name) : base(name) { } }

        // Version data comes from AndroidManifest.xml beside the app's resources when it is there.
        public PackageInfo GetPackageInfo(string packageName, int flags) => new PackageInfo { PackageName = packageName, VersionName = Resources.Shared.VersionName, VersionCode = Resources.Shared.VersionCode };
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => GetPackageInfo(packageName, (int)flags);
        /// <summary>
        /// This always gives null, while Android returns the launcher intent of an installed
        /// package.
        /// </summary>
        public Intent GetLaunchIntentForPackage(string packageName) => null;
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text)
        {
            this.text = text;
            int colon = text.IndexOf(':');
            int slash = text.IndexOf('/');
            if (colon > 0 && (slash < 0 || colon < slash)) { Scheme = text.Substring(0, colon); SchemeSpecificPart = text.Substring(colon + 1); }
            else SchemeSpecificPart = text;
            var rest = SchemeSpecificPart;
            int hash = rest.IndexOf('#');
            if (hash >= 0) { Fragment = rest.Substring(hash + 1); rest = rest.Substring(0, hash); }
            int q = rest.IndexOf('?');
            if (q >= 0) { Query = rest.Substring(q + 1); rest = rest.Substring(0, q); }
            if (rest.StartsWith("//"))
            {
                rest = rest.Substring(2);
                int p = rest.IndexOf('/');
                var authority = p < 0 ? rest : rest.Substring(0, p);
                rest = p < 0 ? "" : rest.Substring(p);
                Authority = authority;
                var hostPort = authority.Contains('@') ? authority.Substring(authority.IndexOf('@') + 1) : authority;
                int c = hostPort.LastIndexOf(':');
                if (c >= 0 && int.TryParse(hostPort.Substring(c + 1), out var port)) { Host = hostPort.Substring(0, c); Port = port; }
                else Host = hostPort;
            }
            EncodedPath = rest;
        }

        public static Uri Parse(string uriString) => uriString == null ? null : new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public static Uri FromParts(string scheme, string ssp, string fragment) => new Uri(scheme + ":" + ssp + (fragment == null ? "" : "#" + fragment));

        public string Scheme { get; }
        public string SchemeSpecificPart { get; }
        public string Authority { get; }
        public string Host { get; }
        public int Port { get; } = -1;
        public string EncodedPath { get; }
        public string Path => EncodedPath == null ? null : System.Uri.UnescapeDataString(EncodedPath);
        public string Query { get; }
        public string Fragment { get; }
        public IList<string> PathSegments => (Path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
        public string LastPathSegment => PathSegments.LastOrDefault();
        public string GetQueryParameter(string key)
        {
            if (Query == null) return null;
            foreach (var pair in Query.Split('&'))
            {
                int eq = pair.IndexOf('=');
                var k = System.Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                if (k == key) return eq < 0 ? "" : System.Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
            }
            return null;
        }
        public override string ToString() => text;
        public override bool Equals(Java.Lang.Object obj) => obj is Uri u && u.text == text;
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes { Lollipop = 21, LollipopMr1 = 22, M = 23, N = 24, NMr1 = 25, O = 26, OMr1 = 27, P = 28, Q = 29, R = 30, S = 31 }

    public static class Build
    {
        public static string Manufacturer => "StandIn";
        public static string Model => "Console";
        public static class VERSION
        {
            /// <summary>
            /// The version stays fixed at R (API 30) with release "11", whatever host runs the
            /// code.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.R;
            public static string Release => "11";
        }
    }

    public enum ParcelableWriteFlags { None = 0, ReturnValue = 1 }

    public interface IParcelable : IJavaObject
    {
        int DescribeContents();
        void WriteToParcel(Parcel dest, ParcelableWriteFlags flags);
    }
    public interface IParcelableCreator : IJavaObject
    {
        Java.Lang.Object CreateFromParcel(Parcel source);
        Java.Lang.Object[] NewArray(int size);
    }
    public sealed class Parcel : Java.Lang.Object { }

    public class ParcelFileDescriptor : Java.Lang.Object
    {
        public ParcelFileDescriptor(string path) { Path = path; }
        public string Path { get; }
        public long StatSize => File.Exists(Path) ? new FileInfo(Path).Length : -1;
        public void Close() { }
    }

    // A string-keyed bag of values with typed getters, as Android's Bundle.
    public sealed class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Bundle() { }
        public Bundle(Bundle other) { if (other != null) PutAll(other); }

        T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        internal void Put(string key, object value) => values[key] = value;

        public bool IsEmpty => values.Count == 0;
        public int Size() => values.Count;
        public ICollection<string> KeySet() => values.Keys.ToList();
        public bool ContainsKey(string key) => values.ContainsKey(key);
        public void Remove(string key) => values.Remove(key);
        public void Clear() => values.Clear();
        public void PutAll(Bundle other) { foreach (var kv in other.values) values[kv.Key] = kv.Value; }
        public Java.Lang.Object Get(string key) => values.TryGetValue(key, out var v) ? v switch { null => null, Java.Lang.Object o => o, string s => s, int i => i, long l => l, bool b => b, float f => f, double d => d, _ => new Java.Lang.String(v.ToString()) } : null;

        public void PutString(string key, string value) => values[key] = value;
        public string GetString(string key) => Get<string>(key, null);
        public string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public void PutStringArray(string key, string[] value) => values[key] = value;
        public string[] GetStringArray(string key) => Get<string[]>(key, null);
        public void PutStringArrayList(string key, IList<string> value) => values[key] = value;
        public IList<string> GetStringArrayList(string key) => Get<IList<string>>(key, null);
        public void PutInt(string key, int value) => values[key] = value;
        public int GetInt(string key) => Get(key, 0);
        public int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public void PutLong(string key, long value) => values[key] = value;
        public long GetLong(string key) => Get(key, 0L);
        public long GetLong(string key, long defaultValue) => Get(key, defaultValue);
        public void PutBoolean(string key, bool value) => values[key] = value;
        public bool GetBoolean(string key) => Get(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Get(key, defaultValue);
        public void PutFloat(string key, float value) => values[key] = value;
        public float GetFloat(string key) => Get(key, 0f);
        public void PutDouble(string key, double value) => values[key] = value;
        public double GetDouble(string key) => Get(key, 0d);
        public void PutBundle(string key, Bundle value) => values[key] = value;
        public Bundle GetBundle(string key) => Get<Bundle>(key, null);
        public void PutParcelable(string key, IParcelable value) => values[key] = value;
        public Java.Lang.Object GetParcelable(string key) => Get<Java.Lang.Object>(key, null);
        public void PutSerializable(string key, Java.Lang.Object value) => values[key] = value;

        public override string ToString() => "Bundle[{" + string.Join(", ", values.Select(kv => kv.Key + "=" + (kv.Value is Array a ? "[" + string.Join(", ", a.Cast<object>()) + "]" : kv.Value))) + "}]";
    }

    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-standin", "sdcard");
                Directory.CreateDirectory(path);
                return new Java.IO.File(path);
            }
        }
        public const string DirectoryPictures = "Pictures";
        public const string DirectoryMovies = "Movies";
        public const string DirectoryDownloads = "Download";
    }

    public class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
        /// <summary>
        /// Every thread gets the same main looper here, and Prepare does nothing. On Android a
        /// thread that never called Prepare gets null.
        /// </summary>
        public static Looper MyLooper() => MainLooper;
        public static void Prepare() { }
    }

    // Posted work runs at once, on the calling thread.
    public class Handler : Java.Lang.Object
    {
        public Handler() { }
        public Handler(Looper looper) { Looper = looper; }
        public Handler(Action<Message> handler) { this.handler = handler; }
        readonly Action<Message> handler;
        public Looper Looper { get; }
        public bool Post(Action action) { action(); return true; }
        public bool Post(Java.Lang.IRunnable runnable) { runnable.Run(); return true; }
        /// <summary>
        /// The delay is ignored and the action runs before this returns. RemoveCallbacksAndMessages
        /// therefore has nothing left to cancel, unlike Android, which runs the work later on the
        /// looper's thread.
        /// </summary>
        public bool PostDelayed(Action action, long delayMillis) { action(); return true; }
        public bool PostDelayed(Java.Lang.IRunnable runnable, long delayMillis) { runnable.Run(); return true; }
        public void RemoveCallbacksAndMessages(Java.Lang.Object token) { }
        /// <summary>
        /// The callback runs synchronously on the caller's thread, where Android queues the message
        /// for the looper.
        /// </summary>
        public bool SendMessage(Message msg) { handler?.Invoke(msg); return true; }
    }

    public class Message : Java.Lang.Object
    {
        public int What { get; set; }
        public Java.Lang.Object Obj { get; set; }
    }

    public class HandlerThread : Java.Lang.Thread
    {
        public HandlerThread(string name) { Name = name; }
        public string Name { get; }
        public Looper Looper { get; } = new Looper();
        /// <summary>
        /// No thread starts and the quit methods just return true. On Android, Start runs a thread
        /// with its own looper.
        /// </summary>
        public override void Start() { }
        public bool QuitSafely() => true;
        public bool Quit() => true;
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

    // The attributes of one layout element, by qualified name ("android:id", "app:x", "local:MvxBind").
    public interface IAttributeSet : IJavaObject
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
        string GetAttributeValue(string namespaceUri, string name);
        int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue);
        bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue);
        int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue);
        string IdAttribute { get; }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public DisplayMetrics() { SetToDefaults(); }
        public float Density { get; set; }
        public int DensityDpi { get; set; }
        public float ScaledDensity { get; set; }
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Xdpi { get; set; }
        public float Ydpi { get; set; }
        // A fixed phone screen: 1080x1920 at 480 dpi.
        public void SetToDefaults() { Density = 3f; ScaledDensity = 3f; DensityDpi = 480; WidthPixels = 1080; HeightPixels = 1920; Xdpi = Ydpi = 480; }
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit switch
        {
            ComplexUnitType.Dip => value * metrics.Density,
            ComplexUnitType.Sp => value * metrics.ScaledDensity,
            ComplexUnitType.Pt => value * metrics.Xdpi / 72f,
            ComplexUnitType.In => value * metrics.Xdpi,
            ComplexUnitType.Mm => value * metrics.Xdpi / 25.4f,
            _ => value,
        };
    }

    public static class Log
    {
        /// <summary>
        /// Output goes to standard error and the result is always 0, whereas Android's Log methods
        /// return the number of bytes written.
        /// </summary>
        static int Write(string level, string tag, string msg) { Console.Error.WriteLine($"[log] {level}/{tag}: {msg}"); return 0; }
        public static int Error(string tag, string msg) => Write("E", tag, msg);
        public static int Warn(string tag, string msg) => Write("W", tag, msg);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Verbose(string tag, string msg) => Write("V", tag, msg);
    }

    public sealed class Size : Java.Lang.Object
    {
        public Size(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }
        public override string ToString() => Width + "x" + Height;
    }

    public class SparseIntArray : Java.Lang.Object
    {
        readonly SortedDictionary<int, int> values = new SortedDictionary<int, int>();
        public void Append(int key, int value) => values[key] = value;
        public void Put(int key, int value) => values[key] = value;
        public int Get(int key) => values.TryGetValue(key, out var v) ? v : 0;
        public int Get(int key, int valueIfKeyNotFound) => values.TryGetValue(key, out var v) ? v : valueIfKeyNotFound;
        public int Size() => values.Count;
    }
}

namespace Android.Database
{
    public interface ICursor : IJavaObject
    {
        int Count { get; }
        bool MoveToFirst();
        bool MoveToNext();
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
        long GetLong(int columnIndex);
        void Close();
    }

    // A cursor over one row of text values.
    internal sealed class RowCursor : Java.Lang.Object, ICursor
    {
        readonly string[] columns, row;
        int position = -1;
        public RowCursor(string[] columns, string[] row) { this.columns = columns; this.row = row; }
        public int Count => 1;
        public bool MoveToFirst() { position = 0; return true; }
        /// <summary>
        /// Starting before the row, the first call moves to it and returns true; every later call
        /// returns false. So a "while (MoveToNext())" loop reads exactly one row, as with Android's
        /// one-row cursor.
        /// </summary>
        public bool MoveToNext() { position++; return position == 0; }
        public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);
        public string GetString(int columnIndex) => position == 0 && columnIndex >= 0 ? row[columnIndex] : null;
        public long GetLong(int columnIndex) => long.TryParse(GetString(columnIndex), out var v) ? v : 0;
        public void Close() { }
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ActionVideoCapture = "android.media.action.VIDEO_CAPTURE";
        public const string ExtraOutput = "output";
    }
    public static class OpenableColumns
    {
        public const string DisplayName = "_display_name";
        public const string Size = "_size";
    }
}

namespace Android.Telecom { internal static class NamespaceMarker { } }
