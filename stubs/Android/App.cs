// Stand-in for the Android host's application layer (Android.App): activities, the application, dialogs and notifications, driven by a host through ActivityHost and the public Perform* methods.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    // What a host plugs in: where activity starts and finishes go, the application, what is shown.
    // Without handlers, starts and finishes are recorded in the lists below.
    public static class ActivityHost
    {
        public static Application CurrentApplication { get; set; }
        public static Activity CurrentActivity { get; set; }
        public static Action<Context, Intent, int?> StartActivityHandler { get; set; }
        public static Action<Activity> FinishHandler { get; set; }
        public static Action<Activity> FinishAffinityHandler { get; set; }
        public static Action<Activity, string[], int> RequestPermissionsHandler { get; set; }
        // The file the next media or file pick is answered with, or the next recording takes in (the host's `pick PATH`); null: the user cancels the picker.
        public static string PendingPick { get; set; }
        public static readonly List<(Context From, Intent Intent, int? RequestCode)> StartRequests = new List<(Context, Intent, int?)>();
        public static readonly List<Activity> FinishRequests = new List<Activity>();
        public static readonly List<(Activity Activity, string[] Permissions, int RequestCode)> PermissionRequests = new List<(Activity, string[], int)>();
        // Toasts, dialogs, popup menus and popup windows as they are shown.
        public static event Action<object> Shown;
        public static object LastShown { get; private set; }

        internal static void StartActivity(Context from, Intent intent, int? requestCode)
        {
            if (StartActivityHandler != null) StartActivityHandler(from, intent, requestCode);
            else StartRequests.Add((from, intent, requestCode));
        }
        internal static void Finish(Activity activity)
        {
            if (FinishHandler != null) FinishHandler(activity); else FinishRequests.Add(activity);
        }
        internal static void FinishAffinity(Activity activity)
        {
            if (FinishAffinityHandler != null) FinishAffinityHandler(activity); else FinishRequests.Add(activity);
        }
        internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            if (RequestPermissionsHandler != null) RequestPermissionsHandler(activity, permissions, requestCode);
            else PermissionRequests.Add((activity, permissions, requestCode));
        }
        public static void OnShown(object shown)
        {
            LastShown = shown;
            Shown?.Invoke(shown);
        }
    }

    public class Application : ContextWrapper
    {
        public interface IActivityLifecycleCallbacks : IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }

        internal readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

        public Application() : base(null) { ActivityHost.CurrentApplication ??= this; UsePrivateFolder(); }
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { ActivityHost.CurrentApplication ??= this; UsePrivateFolder(); }

        // On Android, Environment.SpecialFolder.Personal is the app's private folder; here it is the device's data folder
        // ($TID_DATA_DIR, else "device-data" beside the program), which .NET on Linux takes from XDG_DOCUMENTS_DIR.
        static void UsePrivateFolder()
        {
            var dir = System.Environment.GetEnvironmentVariable("TID_DATA_DIR");
            dir = System.IO.Path.GetFullPath(string.IsNullOrEmpty(dir) ? System.IO.Path.Combine(AppContext.BaseDirectory, "device-data") : dir);
            System.IO.Directory.CreateDirectory(dir);
            System.Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", dir);
        }

        public static Context Context => ActivityHost.CurrentApplication;
        public override Context ApplicationContext => this;
        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
        public virtual void OnLowMemory() { }
        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => callbacks.Add(callback);
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => callbacks.Remove(callback);
    }

    internal enum LifecycleState { Initializing = 0, Created = 1, ActivityCreated = 2, Started = 3, Resumed = 4 }

    [Register("android/app/Activity", DoNotGenerateAcw = true)]
    public class Activity : ContextThemeWrapper
    {
        FrameLayout contentRoot;
        Window window;
        FragmentManager fragmentManager;

        public Activity() { }
        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        // The window's content root (android:id/content); SetContentView fills it and FindViewById searches it.
        public FrameLayout ContentView => contentRoot ??= new FrameLayout(this) { Id = Android.Resource.Id.Content, IsWindowRoot = true, LayoutParameters = new ViewGroup.LayoutParams(-1, -1) };
        public Window Window => window ??= new Window(ContentView);
        public IWindowManager WindowManager => WindowManagerImpl.Instance;
        public Intent Intent { get; set; } = new Intent();
        public string Title { get; set; }
        public Java.Lang.ICharSequence TitleFormatted { get => Title == null ? null : new Java.Lang.String(Title); set => Title = value?.ToString(); }
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed { get; private set; }
        public View CurrentFocus => ContentView.FindFocus();
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public MenuInflater MenuInflater => new MenuInflater(this);
        public FragmentManager FragmentManager => fragmentManager ??= new FragmentManager();
        public Application Application => ActivityHost.CurrentApplication;
        public ComponentName ComponentName => new ComponentName(this, GetType());
        public SoftInput RequestedSoftInput => Window.SoftInputMode;
        internal LifecycleState State { get; private set; }
        // What SetResult gave, for the host to hand to the caller when this activity finishes.
        public Result ResultCode { get; private set; } = Result.Canceled;
        public Intent ResultData { get; private set; }
        public void SetResult(Result resultCode) { ResultCode = resultCode; ResultData = null; }
        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }

        public virtual void SetContentView(int layoutResID)
        {
            ContentView.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, ContentView, true);
        }
        public virtual void SetContentView(View view)
        {
            ContentView.RemoveAllViews();
            // The view's own LayoutParameters are kept when it has them; Android's
            // SetContentView(View) ignores them and fills the content root with match_parent both
            // ways.
            ContentView.AddView(view, view.LayoutParameters ?? new ViewGroup.LayoutParams(-1, -1));
        }
        public View FindViewById(int id) => ContentView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => ContentView.FindViewById<T>(id);

        // --- lifecycle, called by the drivers below -----------------------------------------------------
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
        public virtual void OnBackPressed() => Finish();
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual void OnAttachedToWindow() { }
        /// <summary>
        /// Only hands the event to the content root; Android's Activity also calls
        /// OnUserInteraction on a down event and falls back to OnTouchEvent when no view takes it.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent ev) => ContentView.DispatchTouchEvent(ev);
        public virtual void OnUserInteraction() { }

        // Fragment hosts follow the activity's state here.
        internal virtual void DispatchState(LifecycleState state) { }

        void Each(Action<Application.IActivityLifecycleCallbacks> call)
        {
            var app = ActivityHost.CurrentApplication;
            if (app != null) foreach (var c in app.callbacks.ToList()) call(c);
        }

        // --- drivers: the host calls these as Android would --------------------------------------------
        public void PerformCreate(Bundle savedInstanceState)
        {
            State = LifecycleState.Created;
            OnCreate(savedInstanceState);
            Each(c => c.OnActivityCreated(this, savedInstanceState));
            State = LifecycleState.ActivityCreated;
            DispatchState(LifecycleState.ActivityCreated);
            OnPostCreate(savedInstanceState);
        }
        public void PerformStart()
        {
            OnStart();
            State = LifecycleState.Started;
            Each(c => c.OnActivityStarted(this));
            DispatchState(LifecycleState.Started);
        }
        public void PerformRestart() { OnRestart(); PerformStart(); }
        public void PerformResume()
        {
            ActivityHost.CurrentActivity = this;
            OnResume();
            State = LifecycleState.Resumed;
            Each(c => c.OnActivityResumed(this));
            OnPostResume();
            DispatchState(LifecycleState.Resumed);
        }
        public void PerformPause()
        {
            DispatchState(LifecycleState.Started);
            State = LifecycleState.Started;
            OnPause();
            Each(c => c.OnActivityPaused(this));
        }
        public void PerformStop()
        {
            DispatchState(LifecycleState.ActivityCreated);
            State = LifecycleState.ActivityCreated;
            OnStop();
            Each(c => c.OnActivityStopped(this));
        }
        public void PerformDestroy()
        {
            DispatchState(LifecycleState.Initializing);
            State = LifecycleState.Initializing;
            OnDestroy();
            ContentView.DispatchWindowAttachment(false);
            IsDestroyed = true;
            Each(c => c.OnActivityDestroyed(this));
            if (ActivityHost.CurrentActivity == this) ActivityHost.CurrentActivity = null;
        }
        public void PerformSaveInstanceState(Bundle outState) { OnSaveInstanceState(outState); Each(c => c.OnActivitySaveInstanceState(this, outState)); }
        public void PerformBackPressed() => OnBackPressed();
        public void PerformNewIntent(Intent intent) => OnNewIntent(intent);
        public void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
        public void PerformRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) => OnRequestPermissionsResult(requestCode, permissions, grantResults);

        // --- navigation --------------------------------------------------------------------------------
        public override void StartActivity(Intent intent) => ActivityHost.StartActivity(this, intent, null);
        public virtual void StartActivityForResult(Intent intent, int requestCode) => ActivityHost.StartActivity(this, intent, requestCode);
        public void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);
        public virtual void Finish() { if (IsFinishing) return; IsFinishing = true; ActivityHost.Finish(this); }
        public void FinishAffinity() { IsFinishing = true; ActivityHost.FinishAffinity(this); }
        public void FinishAndRemoveTask() => FinishAffinity();
        /// <summary>
        /// Does nothing and always returns true; Android moves the task behind others and returns
        /// whether it did.
        /// </summary>
        public bool MoveTaskToBack(bool nonRoot) => true;
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }
        /// <summary>
        /// Runs the action at once on the calling thread; Android posts it to the UI thread when
        /// called from another thread.
        /// </summary>
        public void RunOnUiThread(Action action) => action();
        public void RunOnUiThread(Java.Lang.IRunnable action) => action.Run();
        public void RequestPermissions(string[] permissions, int requestCode) => ActivityHost.RequestPermissions(this, permissions, requestCode);
        /// <summary>
        /// Always false here; Android answers true after the user has turned the permission down
        /// once.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;
        /// <summary>
        /// Every permission counts as granted; Android returns Denied for a runtime permission the
        /// user has not granted.
        /// </summary>
        public Permission CheckSelfPermission(string permission) => Permission.Granted;
        /// <summary>
        /// Does nothing; Android rebuilds the options menu, calling OnCreateOptionsMenu again.
        /// </summary>
        public void InvalidateOptionsMenu() { }
    }

    // The framework (pre-AndroidX) fragment manager of an activity; fragments shown through AndroidX are not in it.
    public class FragmentManager : Java.Lang.Object
    {
        readonly List<Fragment> fragments = new List<Fragment>();
        readonly List<string> backStack = new List<string>();
        public int BackStackEntryCount => backStack.Count;
        public Fragment FindFragmentById(int id) => fragments.LastOrDefault(f => f.Id == id);
        public Fragment FindFragmentByTag(string tag) => fragments.LastOrDefault(f => f.Tag == tag);
        public IList<Fragment> Fragments => fragments.ToList();
        /// <summary>
        /// Only drops the newest back-stack name; Android also reverses that transaction's fragment
        /// changes.
        /// </summary>
        public bool PopBackStackImmediate() { if (backStack.Count == 0) return false; backStack.RemoveAt(backStack.Count - 1); return true; }
    }

    public class Fragment : Java.Lang.Object
    {
        public Fragment() { }
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int Id { get; internal set; }
        public string Tag { get; internal set; }
        public View View { get; internal set; }
        public Activity Activity { get; internal set; }
        public Context Context => Activity;
        public Bundle Arguments { get; set; }
    }

    // --- dialogs -----------------------------------------------------------------------------------

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        FrameLayout content;
        public Dialog(Context context) { Context = context; }
        /// <summary>
        /// The theme is ignored; Android builds the dialog with it.
        /// </summary>
        public Dialog(Context context, int themeResId) { Context = context; }
        protected Dialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Context Context { get; }
        public FrameLayout ContentView => content ??= new FrameLayout(Context) { IsWindowRoot = true };
        /// <summary>
        /// Builds a new Window on each read, unlike Android, where a dialog keeps one Window for
        /// its life.
        /// </summary>
        public Window Window => new Window(ContentView);
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public string Title { get; private set; }
        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;
        public event EventHandler ShowEvent;
        public void SetTitle(string title) => Title = title;
        public void SetTitle(int titleId) => Title = Context.GetString(titleId);
        public void SetCancelable(bool flag) => Cancelable = flag;
        /// <summary>
        /// Ignored; Android then cancels the dialog on a touch outside its window.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }
        public void SetContentView(View view) { ContentView.RemoveAllViews(); ContentView.AddView(view, new ViewGroup.LayoutParams(-1, -2)); }
        public void SetContentView(int layoutResID) { ContentView.RemoveAllViews(); LayoutInflater.From(Context).Inflate(layoutResID, ContentView, true); }
        public View FindViewById(int id) => ContentView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => ContentView.FindViewById<T>(id);
        public virtual void Show()
        {
            IsShowing = true;
            Console.Out.WriteLine("[dialog] " + Describe());
            ActivityHost.OnShown(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }
        protected virtual string Describe() => Title ?? GetType().Name;
        public void Hide() => IsShowing = false;
        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Does nothing when not cancelable; Android's Cancel cancels anyway, as SetCancelable
        /// there only governs the back key and outside touches.
        /// </summary>
        public void Cancel() { if (!Cancelable) return; CancelEvent?.Invoke(this, EventArgs.Empty); Dismiss(); }
    }

    // Show prints "[dialog] title: message" and its buttons; a host answers with Choose(which).
    public class AlertDialog : Dialog
    {
        public const int ButtonPositive = -1, ButtonNegative = -2, ButtonNeutral = -3;
        readonly Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();

        protected AlertDialog(Context context) : base(context) { }
        public string Message { get; private set; }
        public View CustomView { get; private set; }
        public string[] Items { get; private set; }
        EventHandler<DialogClickEventArgs> itemHandler;
        public IReadOnlyDictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons => buttons;

        public void SetMessage(string message) => Message = message;
        public void SetView(View view) { CustomView = view; if (view != null) SetContentView(view); }
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => buttons[whichButton] = (text, handler);

        protected override string Describe()
        {
            var head = string.Join(": ", new[] { Title, Message }.Where(s => !string.IsNullOrEmpty(s)));
            var parts = new List<string> { head.Length > 0 ? head : "(alert)" };
            if (Items != null) parts.Add(string.Join(" | ", Items.Select((t, i) => i + "=" + t)));
            foreach (var kv in buttons.OrderBy(b => b.Key)) parts.Add("[" + (kv.Key == ButtonPositive ? "positive" : kv.Key == ButtonNegative ? "negative" : "neutral") + ": " + kv.Value.Text + "]");
            return string.Join(" ", parts);
        }

        // Presses a button (ButtonPositive/Negative/Neutral) or, for a list dialog, picks item number which (0 and up).
        public void Choose(int which)
        {
            if (which >= 0 && Items != null) itemHandler?.Invoke(this, new DialogClickEventArgs(which));
            else if (buttons.TryGetValue(which, out var b)) b.Handler?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context context;
            string title, message;
            View view;
            bool cancelable = true;
            string[] items;
            EventHandler<DialogClickEventArgs> itemHandler;
            readonly Dictionary<int, (string, EventHandler<DialogClickEventArgs>)> buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();

            public Builder(Context context) { this.context = context; }
            /// <summary>
            /// The theme is ignored, as in the Dialog constructor.
            /// </summary>
            public Builder(Context context, int themeResId) { this.context = context; }
            public Context Context => context;
            public Builder SetTitle(string title) { this.title = title; return this; }
            public Builder SetTitle(int titleId) { title = context.GetString(titleId); return this; }
            public Builder SetTitle(Java.Lang.ICharSequence title) { this.title = title?.ToString(); return this; }
            public Builder SetMessage(string message) { this.message = message; return this; }
            public Builder SetMessage(int messageId) { message = context.GetString(messageId); return this; }
            public Builder SetMessage(Java.Lang.ICharSequence message) { this.message = message?.ToString(); return this; }
            public Builder SetView(View view) { this.view = view; return this; }
            public Builder SetView(int layoutResId) { view = LayoutInflater.From(context).Inflate(layoutResId, null); return this; }
            public Builder SetCancelable(bool cancelable) { this.cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { buttons[ButtonPositive] = (text, handler); return this; }
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(context.GetString(textId), handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { buttons[ButtonNegative] = (text, handler); return this; }
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(context.GetString(textId), handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { buttons[ButtonNeutral] = (text, handler); return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { this.items = items; itemHandler = handler; return this; }
            protected virtual AlertDialog NewDialog(Context context) => new AlertDialog(context);
            public AlertDialog Create()
            {
                var d = NewDialog(context);
                d.Message = message; d.Items = items; d.itemHandler = itemHandler;
                if (title != null) d.SetTitle(title);
                d.SetCancelable(cancelable);
                if (view != null) d.SetView(view);
                foreach (var kv in buttons) d.buttons[kv.Key] = kv.Value;
                return d;
            }
            public AlertDialog Show() { var d = Create(); d.Show(); return d; }
        }
    }

    // --- notifications ----------------------------------------------------------------------------

    public enum NotificationImportance { Unspecified = -1000, None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }
    public enum NotificationPriority { Min = -2, Low = -1, Default = 0, High = 1, Max = 2 }
    public enum NotificationVisibility { Secret = -1, Private = 0, Public = 1 }
    [Flags] public enum PendingIntentFlags { OneShot = 1073741824, NoCreate = 536870912, CancelCurrent = 268435456, UpdateCurrent = 134217728, Immutable = 67108864, Mutable = 33554432 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
        public NotificationVisibility LockscreenVisibility { get; set; }
        public bool Vibrates { get; private set; }
        public Android.Net.Uri Sound { get; private set; }
        public void EnableVibration(bool vibration) => Vibrates = vibration;
        /// <summary>
        /// Ignored; Android records whether the channel shows lights.
        /// </summary>
        public void EnableLights(bool lights) { }
        /// <summary>
        /// Keeps only the sound and drops the audio attributes, while Android stores both on the
        /// channel.
        /// </summary>
        public void SetSound(Android.Net.Uri sound, Android.Media.AudioAttributes audioAttributes) => Sound = sound;
    }

    public class Notification : Java.Lang.Object
    {
        public string Title { get; internal set; }
        public string Text { get; internal set; }
    }

    // Keeps channels and posted notifications; nothing is displayed.
    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Instance = new NotificationManager();
        public static NotificationManager FromContext(Context context) => Instance;
        public List<NotificationChannel> Channels { get; } = new List<NotificationChannel>();
        public Dictionary<int, Notification> Posted { get; } = new Dictionary<int, Notification>();
        /// <summary>
        /// Replaces a channel of the same id outright, so importance and sound change too; Android
        /// keeps an existing channel and updates only a few fields such as its name and
        /// description.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel) { Channels.RemoveAll(c => c.Id == channel.Id); Channels.Add(channel); }
        public void Notify(int id, Notification notification) => Posted[id] = notification;
        public void Cancel(int id) => Posted.Remove(id);
        public void CancelAll() => Posted.Clear();
    }

    public class PendingIntent : Java.Lang.Object
    {
        static readonly List<(int Code, Type Type)> made = new List<(int, Type)>();
        PendingIntent(Intent intent) { Intent = intent; }
        public Intent Intent { get; }
        // NoCreate answers whether a matching one was made before (null when not), as Android does.
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            // Two pending intents match on request code and component type alone; Android also
            // compares the intent's action, data, type and categories.
            bool exists = made.Contains((requestCode, intent?.ComponentType));
            // Of the flags, only NoCreate is acted on; CancelCurrent, UpdateCurrent and OneShot
            // change nothing here, unlike Android.
            if ((flags & PendingIntentFlags.NoCreate) != 0) return exists ? new PendingIntent(intent) : null;
            if (!exists) made.Add((requestCode, intent?.ComponentType));
            return new PendingIntent(intent);
        }
        public void Cancel() => made.Remove((made.FirstOrDefault(m => m.Type == Intent?.ComponentType)));
    }

    // --- manifest attributes ------------------------------------------------------------------------

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public string Name { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public bool ResizeableActivity { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public string Name { get; set; }
        public bool AllowBackup { get; set; }
        public bool Debuggable { get; set; }
        public bool UsesCleartextTraffic { get; set; }
        public bool LargeHeap { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public string DataPath { get; set; }
        public string DataPathPrefix { get; set; }
        public string DataPathPattern { get; set; }
        public string DataMimeType { get; set; }
        public string Label { get; set; }
        public bool AutoVerify { get; set; }
        public int Priority { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ServiceAttribute : Attribute { public string Name { get; set; } public bool Exported { get; set; } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class BroadcastReceiverAttribute : Attribute { public string Name { get; set; } public bool Enabled { get; set; } public bool Exported { get; set; } }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
    public sealed class MetaDataAttribute : Attribute { public MetaDataAttribute(string name) { Name = name; } public string Name { get; } public string Value { get; set; } public string Resource { get; set; } }
}

namespace Android.Annotation
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class TargetApiAttribute : Attribute { public int Value { get; set; } }
}
