// Stand-in for the Android device: starts the app as Android does (the [Application] class, then the MainLauncher activity,
// then whatever the app starts or presents) and takes typed commands on standard input: show, tap, type, enter, link, back, quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Core;

namespace AndroidHost
{
    public static class Program
    {
        static readonly MainLoop Loop = new MainLoop();
        static readonly BlockingCollection<string> Input = new BlockingCollection<string>();
        static readonly List<Activity> Activities = new List<Activity>();
        static readonly Dictionary<Activity, (Activity Caller, int RequestCode)> ResultRequests = new Dictionary<Activity, (Activity, int)>();
        static bool echo;

        public static int Main(string[] args)
        {
            SynchronizationContext.SetSynchronizationContext(Loop);
            echo = Console.IsInputRedirected;
            new Thread(ReadInput) { IsBackground = true }.Start();

            UserDialogs.ReadAnswer = NextLine;
            MvxAndroidMainThreadDispatcher.Post = Loop.Post;
            MvxAndroidMainThreadDispatcher.IsMainThread = () => Loop.IsMainThread;
            ActivityHost.StartActivityHandler = (from, intent, requestCode) => Loop.Post(() => Launch(from as Activity, intent, requestCode));
            ActivityHost.FinishHandler = activity => Loop.Post(() => Finish(activity));
            ActivityHost.FinishAffinityHandler = activity => Loop.Post(() => { foreach (var a in Activities.ToList()) Finish(a); });

            var app = Assembly.Load("SyraRix.ThinkIterateDeliver.Mobile.Droid");
            var applicationType = app.GetTypes().Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
            var launcher = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Loop.Post(() =>
            {
                var application = (Application)Activator.CreateInstance(applicationType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                ActivityHost.CurrentApplication = application;
                application.OnCreate();
                Launch(null, new Intent(application, launcher).SetAction(Intent.ActionMain).AddCategory(Intent.CategoryLauncher), null);
            });

            while (true)
            {
                Loop.RunUntilIdle();
                var line = NextLine();
                if (line == null || line.Trim() == "quit") return 0;
                Loop.Post(() => Execute(line.Trim()));
            }
        }

        static void ReadInput()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) Input.Add(line);
            Input.CompleteAdding();
        }

        static string NextLine()
        {
            try
            {
                var line = Input.Take();
                if (echo) Console.WriteLine("> " + line);
                return line;
            }
            catch (InvalidOperationException) { return null; }
        }

        // --- activities, as Android's activity manager runs them -----------------------------------------------------
        static void Launch(Activity caller, Intent intent, int? requestCode)
        {
            if (intent.ComponentType == null || !typeof(Activity).IsAssignableFrom(intent.ComponentType))
            {
                Console.WriteLine($"[intent] {intent}");
                return;
            }
            if ((intent.Flags & ActivityFlags.ClearTask) != 0)
                foreach (var old in Activities.ToList()) Finish(old);
            var top = Activities.LastOrDefault();
            var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
            activity.Intent = intent;
            if (caller != null && requestCode.HasValue) ResultRequests[activity] = (caller, requestCode.Value);
            top?.PerformPause();
            Activities.Add(activity);
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();
            top?.PerformStop();
        }

        static void Finish(Activity activity)
        {
            if (!Activities.Remove(activity)) return;
            var wasTop = Activities.Count == 0 || activity == ActivityHost.CurrentActivity;
            activity.PerformPause();
            var below = Activities.LastOrDefault();
            if (ResultRequests.Remove(activity, out var request) && !request.Caller.IsDestroyed)
                request.Caller.PerformActivityResult(request.RequestCode, activity.ResultCode, activity.ResultData);
            if (wasTop && below != null)
            {
                below.PerformRestart();
                below.PerformResume();
            }
            activity.PerformStop();
            activity.PerformDestroy();
            if (Activities.Count == 0) Console.WriteLine("[host] no activity left");
        }

        // A link opened from outside the app: the activity whose intent filter takes it gets an ACTION_VIEW intent, as Android
        // delivers it (a singleTask or singleTop activity that runs already gets it through OnNewIntent).
        static void OpenLink(string url)
        {
            var uri = new System.Uri(url);
            var app = Assembly.Load("SyraRix.ThinkIterateDeliver.Mobile.Droid");
            var target = app.GetTypes().FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f =>
                f.Actions.Contains(Intent.ActionView) && f.DataScheme == uri.Scheme
                && (f.DataHost == uri.Host || f.DataHost?.StartsWith("*.") == true && uri.Host.EndsWith(f.DataHost.Substring(1)))
                && (f.DataPathPrefix == null || uri.AbsolutePath.StartsWith(f.DataPathPrefix))));
            if (target == null) { Console.WriteLine($"[host] no activity takes {url}"); return; }
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)).SetClass(ActivityHost.CurrentApplication, target);
            var running = Activities.LastOrDefault(a => a.GetType() == target);
            var mode = target.GetCustomAttribute<ActivityAttribute>()?.LaunchMode;
            if (running != null && (mode == Android.Content.PM.LaunchMode.SingleTask || mode == Android.Content.PM.LaunchMode.SingleTop && running == Activities.Last()))
            {
                foreach (var above in Activities.SkipWhile(a => a != running).Skip(1).Reverse().ToList()) Finish(above);
                running.Intent = intent;
                running.PerformNewIntent(intent);
            }
            else Launch(null, intent, null);
        }

        // --- commands ------------------------------------------------------------------------------------------------
        static void Execute(string line)
        {
            var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            var top = Activities.LastOrDefault();
            switch (words[0])
            {
                case "show":
                    Show(top);
                    break;
                case "tap" when words.Length >= 2:
                    var target = Find(top, words[1]);
                    if (target is RecyclerView list && words.Length == 3)
                        target = int.TryParse(words[2], out var n) ? list.GetChildAt(n) : null;
                    if (target == null) Console.WriteLine($"[host] no view {string.Join(' ', words.Skip(1))}");
                    else target.PerformClick();
                    break;
                case "type" when words.Length >= 2:
                    if (Find(top, words[1]) is TextView text) text.Text = words.Length == 3 ? words[2] : string.Empty;
                    else Console.WriteLine($"[host] no text view {words[1]}");
                    break;
                case "enter" when words.Length >= 2:
                    var field = Find(top, words[1]);
                    if (field == null) { Console.WriteLine($"[host] no view {words[1]}"); break; }
                    field.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, Keycode.Enter));
                    (field as TextView)?.OnEditorAction(Android.Views.InputMethods.ImeAction.Done);
                    break;
                case "link" when words.Length >= 2:
                    OpenLink(string.Join(' ', words.Skip(1)));
                    break;
                case "back":
                    top?.PerformBackPressed();
                    break;
                default:
                    Console.WriteLine("[host] commands: show | tap ID [N] | type ID TEXT | enter ID | link URL | back | quit");
                    break;
            }
        }

        // The visible views of the top activity and of its dialogs, in drawing order.
        static IEnumerable<(View View, int Depth)> VisibleViews(Activity activity)
        {
            if (activity == null) yield break;
            var roots = new List<View> { activity.ContentView };
            foreach (var fragment in Fragments(activity))
                if (fragment.View != null && Root(fragment.View) != activity.ContentView && !roots.Contains(Root(fragment.View)))
                    roots.Add(Root(fragment.View));
            foreach (var root in roots)
                foreach (var v in Walk(root, 0)) yield return v;
        }

        static View Root(View view)
        {
            while (view.Parent is View parent) view = parent;
            return view;
        }

        static IEnumerable<(View, int)> Walk(View view, int depth)
        {
            if (view.Visibility != ViewStates.Visible) yield break;
            yield return (view, depth);
            if (view is ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++)
                    foreach (var v in Walk(group.GetChildAt(i), depth + 1)) yield return v;
        }

        static IEnumerable<Fragment> Fragments(Activity activity)
        {
            if (activity is not FragmentActivity host) return Enumerable.Empty<Fragment>();
            IEnumerable<Fragment> All(FragmentManager manager) =>
                manager.Fragments.Where(f => f.IsAdded).SelectMany(f => new[] { f }.Concat(All(f.ChildFragmentManager)));
            return All(host.SupportFragmentManager);
        }

        static string Name(View view)
        {
            if (view.Id <= 0) return null;
            try { return view.Context?.Resources?.GetResourceEntryName(view.Id); }
            catch (Exception) { return view.Id.ToString(); }
        }

        static View Find(Activity activity, string name) =>
            VisibleViews(activity).Select(v => v.View).LastOrDefault(v => Name(v) == name);

        static void Show(Activity activity)
        {
            Console.WriteLine($"activity: {activity?.GetType().Name ?? "(none)"}");
            var fragments = Fragments(activity).Where(f => f.View != null).Select(f => f.GetType().Name).ToList();
            Console.WriteLine($"fragments: {(fragments.Count == 0 ? "(none)" : string.Join(", ", fragments))}");
            foreach (var (view, depth) in VisibleViews(activity))
            {
                var name = Name(view);
                if (name == null) continue;
                Console.WriteLine($"{new string(' ', 2 + 2 * Math.Min(depth, 8))}{name}  {view.GetType().Name}{State(view)}");
            }
        }

        static string State(View view)
        {
            var state = view switch
            {
                Google.Android.Material.TextField.TextInputLayout l => l.ErrorEnabled && !string.IsNullOrEmpty(l.Error) ? $"  error: \"{l.Error}\"" : string.Empty,
                CompoundButton c => (c.Checked ? "  [x]" : "  [ ]") + Quote(c.Text),
                TextView t => Quote(t.Text),
                RecyclerView r => $"  items={r.GetAdapter()?.ItemCount ?? 0}",
                _ => string.Empty,
            };
            return view.Enabled ? state : state + "  (disabled)";
        }

        static string Quote(string text) => string.IsNullOrEmpty(text) ? string.Empty : $"  \"{text.Replace("\n", "\\n")}\"";
    }
}
