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
            // A popup menu, like a dialog, takes its answer (the item number it printed) from the next input line; the item is picked once Show has returned.
            ActivityHost.Shown += shown => { if (shown is PopupMenuBase menu && int.TryParse(NextLine(), out var item)) Loop.Post(() => menu.Choose(item)); };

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
            // Only an explicit component gets started here: an intent that names no activity class
            // is printed, not resolved against intent filters as Android would, so implicit
            // intents (share, view, dial and the like) never open anything.
            if (intent.ComponentType == null || !typeof(Activity).IsAssignableFrom(intent.ComponentType))
            {
                Console.WriteLine($"[intent] {intent}");
                return;
            }
            // ClearTask alone finishes every running activity here, whatever other flags come with
            // it. No other flag and no launch mode of the target is consulted, so each launch puts
            // a new instance on top.
            if ((intent.Flags & ActivityFlags.ClearTask) != 0)
                foreach (var old in Activities.ToList()) Finish(old);
            var top = Activities.LastOrDefault();
            var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
            activity.Intent = intent;
            if (caller != null && requestCode.HasValue) ResultRequests[activity] = (caller, requestCode.Value);
            top?.PerformPause();
            Activities.Add(activity);
            // The saved state is always null. No activity is ever destroyed and recreated here,
            // unlike Android on rotation or process death.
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
        // delivers it (a singleTask or singleTop activity that runs already gets it through OnNewIntent). A push notification's
        // payload (no "://", e.g. "challenge:ID|idea:ID") comes as a tapped notification brings it: as the "url" extra of an
        // intent to the activity that takes the app's links.
        static void OpenLink(string url)
        {
            var push = !url.Contains("://");
            var uri = push ? null : new System.Uri(url);
            var app = Assembly.Load("SyraRix.ThinkIterateDeliver.Mobile.Droid");
            // Unlike Android's resolver, a filter matches here on its action, scheme, host and
            // path prefix only. Categories such as BROWSABLE and data types are not checked, and
            // the first matching type in the assembly is the one started.
            var target = app.GetTypes().FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f =>
                f.Actions.Contains(Intent.ActionView) && (push || f.DataScheme == uri.Scheme
                && (f.DataHost == "*" || f.DataHost == uri.Host || f.DataHost?.StartsWith("*.") == true && uri.Host.EndsWith(f.DataHost.Substring(1)))
                && (f.DataPathPrefix == null || uri.AbsolutePath.StartsWith(f.DataPathPrefix)))));
            if (target == null) { Console.WriteLine($"[host] no activity takes {url}"); return; }
            var intent = (push ? new Intent().PutExtra("url", url) : new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)))
                .SetClass(ActivityHost.CurrentApplication, target);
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
                // Unlike Android, which hit-tests a touch at screen coordinates, a tap here goes
                // to a view found by its id and, optionally, its position. The fallbacks below
                // stand in for the touch reaching a clickable child or parent.
                case "tap" when words.Length >= 2:
                    var target = Find(top, words[1]);
                    if (words.Length == 3)
                        target = !int.TryParse(words[2], out var n) ? null
                            : target is ViewGroup list && VisibleViews(top).Count(v => Name(v.View) == words[1]) == 1 ? list.GetChildAt(n)
                            : VisibleViews(top).Select(v => v.View).Where(v => Name(v) == words[1]).ElementAtOrDefault(n);
                    if (target == null) Console.WriteLine($"[host] no view {string.Join(' ', words.Skip(1))}");
                    else if (!target.Enabled) Console.WriteLine($"[host] {words[1]} is disabled"); // a finger on a disabled view clicks nothing
                    else if (target is AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout pull) pull.PerformRefresh();
                    else if (FirstLink(target) is Android.Text.Style.ClickableSpan link) link.OnClick(target);
                    else if (!target.HasOnClickListeners && target.HasOnTouchListeners) // a touch listener takes the tap as a press and a release
                        foreach (var action in new[] { MotionEventActions.Down, MotionEventActions.Up }) target.DispatchTouchEvent(MotionEvent.Obtain(0, 0, action, 0, 0, 0));
                    else if (!target.PerformClick() && !(target is ViewGroup tapped // the touch lands on the topmost child that takes clicks
                        && Walk(tapped, 0).Select(v => v.Item1).LastOrDefault(v => v != tapped && v.HasOnClickListeners)?.PerformClick() == true))
                        for (var up = target.Parent as View; up != null && !up.PerformClick(); up = up.Parent as View) { } // else on the nearest parent that does
                    break;
                case "type" when words.Length >= 2:
                    var typed = words.Length == 3 ? words[2] : string.Empty;
                    var typedInto = Find(top, words[1]);
                    // "type GROUP N TEXT": into the Nth text field of a group (fields the code adds without an id)
                    if (typedInto is ViewGroup typedGroup && typed.Split(' ', 2) is [var typedAt, var typedRest] && int.TryParse(typedAt, out var typedIndex))
                        (typedInto, typed) = (Walk(typedGroup, 0).Select(v => v.Item1).OfType<EditText>().ElementAtOrDefault(typedIndex), typedRest);
                    if (typedInto is EditText { EditableText: { } typedOn } && typed.Length > typedOn.Length() && typed.StartsWith(typedOn.ToString()))
                        foreach (var key in typed.Substring(typedOn.Length())) typedOn.Append(key); // typed on at the end, key by key: the text's spans stay
                    else if (typedInto is TextView text) text.Text = typed;
                    else Console.WriteLine($"[host] no text view {words[1]}");
                    break;
                case "enter" when words.Length >= 2:
                    var field = Find(top, words[1]);
                    if (field == null) { Console.WriteLine($"[host] no view {words[1]}"); break; }
                    field.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, Keycode.Enter));
                    (field as TextView)?.OnEditorAction(Android.Views.InputMethods.ImeAction.Done);
                    break;
                case "range" when words.Length == 3 && words[2].Split(' ', StringSplitOptions.RemoveEmptyEntries) is [var from, var to]:
                    SelectRange(top, words[1], from, to);
                    break;
                case "swipe" when words.Length == 2:
                    if (Find(top, words[1]) is AndroidX.ViewPager.Widget.ViewPager pager) pager.SetCurrentItem(pager.CurrentItem + 1, true);
                    else Console.WriteLine($"[host] no pager {words[1]}");
                    break;
                case "submit" when words.Length == 3:
                    if (Find(top, words[1]) is Android.Webkit.WebView web) SubmitForm(web, words[2]);
                    else Console.WriteLine($"[host] no web view {words[1]}");
                    break;
                case "hold" when words.Length >= 2:
                    var held = words.Length == 3 && int.TryParse(words[2], out var k) ? VisibleViews(top).Select(v => v.View).Where(v => Name(v) == words[1]).ElementAtOrDefault(k) : Find(top, words[1]);
                    if (held?.Enabled == false) Console.WriteLine($"[host] {words[1]} is disabled");
                    else if (held == null || !held.PerformLongClick()) Console.WriteLine($"[host] nothing to hold at {string.Join(' ', words.Skip(1))}");
                    break;
                case "pick" when words.Length >= 2:
                    var picked = System.IO.Path.GetFullPath(string.Join(' ', words.Skip(1)));
                    if (System.IO.File.Exists(picked)) ActivityHost.PendingPick = picked;
                    else Console.WriteLine($"[host] no file {picked}");
                    break;
                case "scroll" when words.Length == 2:
                    if (Find(top, words[1]) is RecyclerView scrolled) scrolled.PerformScroll(0, 1);
                    else Console.WriteLine($"[host] no list {words[1]}");
                    break;
                case "link" when words.Length >= 2:
                    OpenLink(string.Join(' ', words.Skip(1)));
                    break;
                case "back":
                    top?.PerformBackPressed();
                    break;
                default:
                    Console.WriteLine("[host] commands: show | tap ID [N] (item N of a list, else the Nth view ID) | hold ID [N] (long press) | scroll LIST | type ID TEXT (type GROUP N TEXT: its Nth text field) | enter ID | range ID FROM TO | swipe PAGER | submit WEBVIEW NAME=VALUE&... | pick PATH (the next photo/file pick or recording) | link URL | back | quit");
                    break;
            }
        }

        // The user fills the first form of the web view's page and sends it: the page's own fields (hidden ones too) with the typed values over them.
        static void SubmitForm(Android.Webkit.WebView web, string typed)
        {
            // Unlike a WebView, no page script runs and no browser submits the form. The first
            // form is read by regular expression, and only input elements count, so select and
            // textarea are skipped. The fields are always sent by POST to the action, whatever
            // method the form names.
            using var http = new System.Net.Http.HttpClient();
            var html = web.Data ?? http.GetStringAsync(web.Url).GetAwaiter().GetResult();
            var form = System.Text.RegularExpressions.Regex.Match(html, "<form[^>]*>(.*?)</form>", System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (!form.Success) { Console.WriteLine("[host] the page has no form"); return; }
            string Attr(string tag, string name) => System.Text.RegularExpressions.Regex.Match(tag, "\\b" + name + "=\"([^\"]*)\"") is { Success: true } m ? System.Net.WebUtility.HtmlDecode(m.Groups[1].Value) : null;
            var fields = new Dictionary<string, string>();
            foreach (System.Text.RegularExpressions.Match input in System.Text.RegularExpressions.Regex.Matches(form.Groups[1].Value, "<input[^>]*>"))
                if (Attr(input.Value, "name") is string name) fields[name] = Attr(input.Value, "value") ?? string.Empty;
            foreach (var pair in typed.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2)))
                fields[pair[0]] = pair.Length == 2 ? pair[1] : string.Empty;
            var action = new System.Uri(new System.Uri(web.Url), Attr(form.Value.Substring(0, form.Value.IndexOf('>') + 1), "action") ?? web.Url).AbsoluteUri;
            var body = string.Join("&", fields.Select(f => System.Uri.EscapeDataString(f.Key) + "=" + System.Uri.EscapeDataString(f.Value)));
            web.PostUrl(action, System.Text.Encoding.UTF8.GetBytes(body));
        }

        // A range chosen on the calendar widget (its logic is Java, not here): the fragment that shows view ID and listens for ranges
        // gets the days FROM..TO (yyyy-MM-dd), each carrying its date, as the widget reports them.
        static void SelectRange(Activity activity, string id, string from, string to)
        {
            var view = Find(activity, id);
            bool Shows(Fragment f) { for (var v = view; v != null; v = v.Parent as View) if (v == f.View) return true; return false; }
            var fragment = Fragments(activity).LastOrDefault(f => f is DorbeRel.MaterialCalendarViewLib.IOnRangeSelectedListener && Shows(f));
            if (fragment == null || !DateTime.TryParse(from, out var start) || !DateTime.TryParse(to, out var end)) { Console.WriteLine($"[host] no range for {id}"); return; }
            var days = new List<DorbeRel.MaterialCalendarViewLib.CalendarDay>();
            for (var d = start.Date; d <= end.Date; d = d.AddDays(1))
            {
                var day = DorbeRel.MaterialCalendarViewLib.CalendarDay.From(d.Year, d.Month - 1, d.Day);
                day.Calendar.Set(d.Year, d.Month - 1, d.Day);
                days.Add(day);
            }
            var widget = Walk(view, 0).Select(v => v.Item1).OfType<DorbeRel.MaterialCalendarViewLib.MaterialCalendarView>().FirstOrDefault();
            ((DorbeRel.MaterialCalendarViewLib.IOnRangeSelectedListener)fragment).OnRangeSelected(widget, days);
        }

        // A tap on a text with links (LinkMovementMethod) lands on its first link.
        static Android.Text.Style.ClickableSpan FirstLink(View view) =>
            view is TextView { MovementMethod: Android.Text.Method.LinkMovementMethod } t && t.TextFormatted is Android.Text.ISpanned s
                ? s.GetSpans(0, s.Length(), Java.Lang.Class.FromType(typeof(Android.Text.Style.ClickableSpan))).OrderBy(s.GetSpanStart).FirstOrDefault() as Android.Text.Style.ClickableSpan
                : null;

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
                if (name == null && view is not EditText) continue; // text fields without an id are shown as "-"
                Console.WriteLine($"{new string(' ', 2 + 2 * Math.Min(depth, 8))}{name ?? "-"}  {view.GetType().Name}{State(view)}{(name == null ? $"  hint: \"{((EditText)view).Hint}\"" : "")}");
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
                MikePhil.Charting.Charts.Chart { Data: not null } c => "  data: " + string.Join(" ", c.Data.DataSets.SelectMany(d => d switch
                {
                    MikePhil.Charting.Data.PieDataSet pie => pie.Entries.Select(e => e.Y),
                    MikePhil.Charting.Data.BarDataSet bar => bar.Entries.Select(e => e.Y),
                    _ => Enumerable.Empty<float>(),
                })),
                FFImageLoading.Cross.MvxCachedImageView i when i.ImagePath?.Contains("://") == true || i.ImagePath?.StartsWith('/') == true => $"  image: {i.ImagePath}",
                FFImageLoading.Cross.MvxCachedImageView { LoadedBitmap: not null } i => $"  image: {i.LoadedBitmap.Width}x{i.LoadedBitmap.Height} picture from {(i.ImagePath?.StartsWith("data:") == true ? "its data" : i.ImagePath)}",
                AndroidX.ViewPager.Widget.ViewPager p => $"  page={p.CurrentItem}",
                Android.Webkit.WebView w => Quote(w.Url),
                _ => string.Empty,
            };
            return view.Enabled ? state : state + "  (disabled)";
        }

        static string Quote(string text) => string.IsNullOrEmpty(text) ? string.Empty : $"  \"{text.Replace("\n", "\\n")}\"";
    }
}
