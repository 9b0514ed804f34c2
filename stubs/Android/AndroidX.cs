// Stand-in for the AndroidX libraries (fragments, RecyclerView, ViewPager, AppCompat, Core): fragment transactions really run the fragment lifecycle; lists build their item views from the adapter.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.Activity
{
    public class ComponentActivity : Android.App.Activity
    {
        public ComponentActivity() { }
        protected ComponentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

namespace AndroidX.Activity.Result.Contract
{
    public abstract class ActivityResultContract : Java.Lang.Object
    {
        protected ActivityResultContract() { }
        protected ActivityResultContract(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract Intent CreateIntent(Context context, Java.Lang.Object input);
        public abstract Java.Lang.Object ParseResult(int resultCode, Intent intent);
    }
}

namespace AndroidX.Fragment.App
{

    public class FragmentActivity : AndroidX.Activity.ComponentActivity
    {
        FragmentManager manager;
        readonly Dictionary<int, Fragment> resultRequests = new Dictionary<int, Fragment>();

        public FragmentActivity() { }
        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FragmentManager SupportFragmentManager => manager ??= new FragmentManager(this, null);

        internal override void DispatchState(LifecycleState state) => SupportFragmentManager.DispatchState((int)state);

        public override void OnBackPressed()
        {
            if (SupportFragmentManager.PopBackStackImmediate()) return;
            base.OnBackPressed();
        }

        // Results and permission answers for a request a fragment made go back to that fragment.
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (resultRequests.Remove(requestCode, out var f)) f.OnActivityResult(requestCode, (int)resultCode, data);
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if (resultRequests.Remove(requestCode, out var f)) f.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        internal void StartActivityFromFragment(Fragment fragment, Intent intent, int requestCode)
        {
            resultRequests[requestCode] = fragment;
            StartActivityForResult(intent, requestCode);
        }
        internal void RequestPermissionsFromFragment(Fragment fragment, string[] permissions, int requestCode)
        {
            resultRequests[requestCode] = fragment;
            RequestPermissions(permissions, requestCode);
        }
    }

    public class Fragment : Java.Lang.Object
    {
        internal int state;
        internal FragmentManager manager;
        FragmentManager childManager;

        public Fragment() { }
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int Id { get; internal set; }
        public string Tag { get; internal set; }
        public Bundle Arguments { get; set; }
        public View View { get; internal set; }
        public FragmentActivity Activity => manager?.Activity;
        public Context Context => manager?.Activity;
        public Fragment ParentFragment => manager?.Parent;
        public FragmentManager ParentFragmentManager => manager ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not associated with a fragment manager.");
        public FragmentManager FragmentManager => manager;
        public FragmentManager ChildFragmentManager => childManager ??= new FragmentManager(null, this);
        internal FragmentManager ChildManagerIfAny => childManager;
        public bool IsAdded => manager != null && manager.Contains(this);
        public bool IsHidden { get; internal set; }
        public bool IsVisible => IsAdded && !IsHidden && View != null && View.Visibility == ViewStates.Visible;
        public bool IsResumed => state >= 4;
        public bool IsRemoving { get; internal set; }
        public bool IsDetached { get; internal set; }
        /// <summary>
        /// Always false in this stub, unlike AndroidX, where it turns true once the host's state
        /// has been saved.
        /// </summary>
        public bool IsStateSaved => false;
        public bool RetainInstance { get; set; }
        public bool HasOptionsMenu { get; private set; }
        public bool UserVisibleHint { get; set; } = true;
        public Android.Content.Res.Resources Resources => RequireContext().Resources;
        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);

        public FragmentActivity RequireActivity() => Activity ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to an activity.");
        public Context RequireContext() => Context ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to a context.");
        public View RequireView() => View ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " did not return a View from onCreateView() or this was called before onCreateView().");
        public Bundle RequireArguments() => Arguments ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " does not have any arguments.");
        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public string GetText(int resId) => Resources.GetString(resId);
        public Java.Lang.ICharSequence GetTextFormatted(int resId) => Resources.GetText(resId);
        public void SetHasOptionsMenu(bool hasMenu) => HasOptionsMenu = hasMenu;
        public void StartActivity(Intent intent) => RequireContext().StartActivity(intent);
        public void StartActivityForResult(Intent intent, int requestCode) => RequireActivity().StartActivityFromFragment(this, intent, requestCode);
        public void RequestPermissions(string[] permissions, int requestCode) => RequireActivity().RequestPermissionsFromFragment(this, permissions, requestCode);
        /// <summary>
        /// Always false in this stub, whereas AndroidX asks the platform, which can answer true
        /// after the user has denied the permission before.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnViewStateRestored(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnHiddenChanged(bool hidden) { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public override string ToString() => GetType().Name + "{" + Handle.ToString("x") + (Id != 0 ? " id=0x" + Id.ToString("x") : "") + (Tag != null ? " tag=" + Tag : "") + "}";
    }

    public class DialogFragment : Fragment, IDialogInterface
    {
        public const int StyleNormal = 0, StyleNoTitle = 1, StyleNoFrame = 2;
        public DialogFragment() { }
        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Dialog Dialog { get; internal set; }
        public bool ShowsDialog { get; set; } = true;
        /// <summary>
        /// Only stored in this stub; AndroidX also passes the value on to its dialog's
        /// setCancelable.
        /// </summary>
        public bool Cancelable { get; set; } = true;
        /// <summary>
        /// Both arguments are ignored in this stub; AndroidX stores the style and theme and uses
        /// them when it builds the dialog.
        /// </summary>
        public void SetStyle(int style, int theme) { }
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Context);
        // Shows it as Android does: the fragment is added (no container) and its view goes into its dialog.
        public virtual void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();
        public void ShowNow(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).CommitNow();
        public virtual void Dismiss() { if (IsAdded) ParentFragmentManager.BeginTransaction().Remove(this).Commit(); }
        public void DismissAllowingStateLoss() => Dismiss();
        public void Cancel() => Dismiss();
        public virtual void OnDismiss(IDialogInterface dialog) { }
        public virtual void OnCancel(IDialogInterface dialog) { }
    }

    public abstract class FragmentTransaction : Java.Lang.Object
    {
        public const int TransitFragmentOpen = 4097, TransitFragmentClose = 8194, TransitFragmentFade = 4099;
        public abstract FragmentTransaction Add(int containerViewId, Fragment fragment);
        public abstract FragmentTransaction Add(int containerViewId, Fragment fragment, string tag);
        public abstract FragmentTransaction Add(Fragment fragment, string tag);
        public abstract FragmentTransaction Replace(int containerViewId, Fragment fragment);
        public abstract FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag);
        public abstract FragmentTransaction Remove(Fragment fragment);
        public abstract FragmentTransaction Hide(Fragment fragment);
        public abstract FragmentTransaction Show(Fragment fragment);
        public abstract FragmentTransaction Detach(Fragment fragment);
        public abstract FragmentTransaction Attach(Fragment fragment);
        public abstract FragmentTransaction AddToBackStack(string name);
        public abstract FragmentTransaction SetCustomAnimations(int enter, int exit);
        public abstract FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit);
        public abstract FragmentTransaction SetTransition(int transit);
        public abstract FragmentTransaction SetReorderingAllowed(bool reorderingAllowed);
        public abstract FragmentTransaction SetPrimaryNavigationFragment(Fragment fragment);
        public abstract FragmentTransaction DisallowAddToBackStack();
        public abstract int Commit();
        public abstract int CommitAllowingStateLoss();
        public abstract void CommitNow();
        public abstract void CommitNowAllowingStateLoss();
        public abstract bool IsEmpty { get; }
    }

    // Runs fragment transactions at once, in order (a transaction started while another runs waits for it),
    // moving each fragment through its lifecycle to the state of its host.
    public class FragmentManager : Java.Lang.Object
    {
        public const int PopBackStackInclusive = 1;
        public interface IOnBackStackChangedListener : IJavaObject { void OnBackStackChanged(); }
        public interface IBackStackEntry : IJavaObject { int Id { get; } string Name { get; } }

        readonly List<Fragment> added = new List<Fragment>();
        readonly List<Record> backStack = new List<Record>();
        readonly Queue<Action> pending = new Queue<Action>();
        readonly List<IOnBackStackChangedListener> listeners = new List<IOnBackStackChangedListener>();
        readonly FragmentActivity activity;
        bool executing;
        int state;
        int nextIndex;

        internal FragmentManager(FragmentActivity activity, Fragment parent)
        {
            this.activity = activity;
            Parent = parent;
            if (parent != null) state = parent.state;
        }

        internal Fragment Parent { get; }
        internal FragmentActivity Activity => activity ?? Parent?.Activity;
        internal bool Contains(Fragment f) => added.Contains(f);

        public IList<Fragment> Fragments => added.ToList();
        public int BackStackEntryCount => backStack.Count;
        public IBackStackEntry GetBackStackEntryAt(int index) => backStack[index];
        public bool IsDestroyed => state == 0 && Activity != null && Activity.IsDestroyed;
        /// <summary>
        /// Always false in this stub, unlike AndroidX, where it turns true once the host's state
        /// has been saved.
        /// </summary>
        public bool IsStateSaved => false;
        public FragmentTransaction BeginTransaction() => new Record(this);
        public Fragment FindFragmentById(int id) => added.LastOrDefault(f => f.Id == id) ?? backStack.SelectMany(r => r.Fragments).LastOrDefault(f => f.Id == id && f.state > 0);
        public Fragment FindFragmentByTag(string tag) => added.LastOrDefault(f => f.Tag == tag) ?? backStack.SelectMany(r => r.Fragments).LastOrDefault(f => f.Tag == tag && f.state > 0);
        public Fragment PrimaryNavigationFragment { get; internal set; }
        public void AddOnBackStackChangedListener(IOnBackStackChangedListener listener) => listeners.Add(listener);
        public void RemoveOnBackStackChangedListener(IOnBackStackChangedListener listener) => listeners.Remove(listener);
        public bool ExecutePendingTransactions() { Run(); return true; }

        /// <summary>
        /// The pop runs at once here, while AndroidX PopBackStack only schedules it to run later on
        /// the main thread.
        /// </summary>
        public void PopBackStack() => PopBackStackImmediate();
        public void PopBackStack(string name, int flags) => PopBackStackImmediate(name, flags);
        public bool PopBackStackImmediate()
        {
            if (backStack.Count == 0) return false;
            Enqueue(() => Pop(backStack[backStack.Count - 1]));
            return true;
        }
        // Pops down to the entry with this name (and it too with PopBackStackInclusive); a null name pops one.
        public bool PopBackStackImmediate(string name, int flags)
        {
            if (name == null) return (flags & PopBackStackInclusive) != 0 ? PopAll() : PopBackStackImmediate();
            int i = backStack.FindLastIndex(r => r.Name == name);
            if (i < 0) return false;
            if ((flags & PopBackStackInclusive) == 0) i++;
            if (i >= backStack.Count) return false;
            foreach (var r in backStack.Skip(i).Reverse().ToList()) Enqueue(() => Pop(r));
            return true;
        }
        bool PopAll()
        {
            if (backStack.Count == 0) return false;
            foreach (var r in backStack.AsEnumerable().Reverse().ToList()) Enqueue(() => Pop(r));
            return true;
        }

        internal void Enqueue(Action work)
        {
            pending.Enqueue(work);
            Run();
        }
        void Run()
        {
            if (executing) return;
            executing = true;
            try { while (pending.Count > 0) pending.Dequeue()(); }
            finally { executing = false; }
        }

        internal void DispatchState(int newState)
        {
            state = newState;
            foreach (var f in added.ToList()) MoveToState(f, Target(f));
        }

        int Target(Fragment f) => f.IsDetached ? Math.Min(state, 1) : state;

        ViewGroup FindContainer(int id)
        {
            if (id == 0) return null;
            var v = Parent != null ? Parent.View?.FindViewById(id) : activity?.FindViewById(id);
            if (v is ViewGroup g) return g;
            Console.Error.WriteLine("[fragment] no container view for id 0x" + id.ToString("x") + "; the fragment's view is not shown");
            return null;
        }

        internal void MoveToState(Fragment f, int target)
        {
            while (f.state < target)
            {
                switch (f.state)
                {
                    case 0:
                        f.manager = this;
                        f.OnAttach(Activity);
                        // Lifecycle callbacks always get a null saved state here and
                        // OnSaveInstanceState is never called, so nothing is saved or restored,
                        // unlike AndroidX.
                        f.OnCreate(null);
                        f.state = 1;
                        break;
                    case 1:
                        CreateView(f);
                        f.state = 2;
                        break;
                    case 2:
                        f.OnStart();
                        if (f is DialogFragment sd && sd.Dialog != null && !sd.Dialog.IsShowing) sd.Dialog.Show();
                        f.state = 3;
                        break;
                    case 3:
                        f.OnResume();
                        f.state = 4;
                        break;
                }
                f.ChildManagerIfAny?.DispatchState(f.state);
            }
            while (f.state > target)
            {
                f.ChildManagerIfAny?.DispatchState(f.state - 1);
                switch (f.state)
                {
                    case 4: f.OnPause(); f.state = 3; break;
                    case 3: f.OnStop(); f.state = 2; break;
                    case 2:
                        f.OnDestroyView();
                        (f.View?.Parent as ViewGroup)?.RemoveView(f.View);
                        if (f is DialogFragment dd && dd.Dialog != null) { dd.Dialog.Dismiss(); dd.OnDismiss(dd.Dialog); dd.Dialog = null; }
                        f.View = null;
                        f.state = 1;
                        break;
                    case 1:
                        f.OnDestroy();
                        f.OnDetach();
                        f.state = 0;
                        break;
                }
            }
        }

        void CreateView(Fragment f)
        {
            var inflater = LayoutInflater.From(Activity);
            if (f is DialogFragment d && d.ShowsDialog && f.Id == 0)
            {
                d.Dialog = d.OnCreateDialog(null);
                var dv = f.OnCreateView(inflater, null, null);
                f.View = dv;
                if (dv != null) { d.Dialog.SetContentView(dv); f.OnViewCreated(dv, null); }
                f.OnActivityCreated(null);
                return;
            }
            var container = FindContainer(f.Id);
            var view = f.OnCreateView(inflater, container, null);
            f.View = view;
            if (view != null)
            {
                if (container != null && view.Parent == null) container.AddView(view);
                if (f.IsHidden) view.Visibility = ViewStates.Gone;
                f.OnViewCreated(view, null);
            }
            f.OnActivityCreated(null);
            f.OnViewStateRestored(null);
        }

        void AddFragment(Fragment f)
        {
            if (!added.Contains(f)) added.Add(f);
            f.IsRemoving = false;
            f.manager = this;
            MoveToState(f, Target(f));
        }
        void RemoveFragment(Fragment f, bool keep)
        {
            added.Remove(f);
            f.IsRemoving = true;
            MoveToState(f, keep ? Math.Min(f.state, 1) : 0);
        }
        void SetHidden(Fragment f, bool hidden)
        {
            if (f.IsHidden == hidden) return;
            f.IsHidden = hidden;
            if (f.View != null) f.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
            f.OnHiddenChanged(hidden);
        }

        void Execute(Record r)
        {
            foreach (var op in r.Ops)
            {
                switch (op.Cmd)
                {
                    case Cmd.Add: op.Fragment.Id = op.ContainerId; op.Fragment.Tag = op.Tag ?? op.Fragment.Tag; AddFragment(op.Fragment); break;
                    case Cmd.Replace:
                        op.Removed = added.Where(x => x.Id == op.ContainerId && x != op.Fragment).ToList();
                        foreach (var old in op.Removed) RemoveFragment(old, r.ToBackStack);
                        op.Fragment.Id = op.ContainerId; op.Fragment.Tag = op.Tag ?? op.Fragment.Tag;
                        AddFragment(op.Fragment);
                        break;
                    case Cmd.Remove: RemoveFragment(op.Fragment, r.ToBackStack); break;
                    case Cmd.Hide: SetHidden(op.Fragment, true); break;
                    case Cmd.Show: SetHidden(op.Fragment, false); break;
                    case Cmd.Detach: op.Fragment.IsDetached = true; added.Remove(op.Fragment); MoveToState(op.Fragment, Math.Min(op.Fragment.state, 1)); break;
                    case Cmd.Attach: op.Fragment.IsDetached = false; AddFragment(op.Fragment); break;
                }
            }
            if (r.ToBackStack) { backStack.Add(r); Changed(); }
        }

        void Pop(Record r)
        {
            if (!backStack.Contains(r)) return;
            foreach (var op in r.Ops.AsEnumerable().Reverse())
            {
                switch (op.Cmd)
                {
                    case Cmd.Add: RemoveFragment(op.Fragment, false); break;
                    case Cmd.Replace:
                        RemoveFragment(op.Fragment, false);
                        foreach (var old in op.Removed) AddFragment(old);
                        break;
                    case Cmd.Remove: AddFragment(op.Fragment); break;
                    case Cmd.Hide: SetHidden(op.Fragment, false); break;
                    case Cmd.Show: SetHidden(op.Fragment, true); break;
                    case Cmd.Detach: op.Fragment.IsDetached = false; AddFragment(op.Fragment); break;
                    case Cmd.Attach: op.Fragment.IsDetached = true; added.Remove(op.Fragment); MoveToState(op.Fragment, Math.Min(op.Fragment.state, 1)); break;
                }
            }
            backStack.Remove(r);
            Changed();
        }

        void Changed()
        {
            foreach (var l in listeners.ToList()) l.OnBackStackChanged();
        }

        enum Cmd { Add, Replace, Remove, Hide, Show, Detach, Attach }
        sealed class Op { public Cmd Cmd; public int ContainerId; public Fragment Fragment; public string Tag; public List<Fragment> Removed = new List<Fragment>(); }

        sealed class Record : FragmentTransaction, IBackStackEntry
        {
            readonly FragmentManager manager;
            bool committed;
            public Record(FragmentManager manager) { this.manager = manager; }
            public readonly List<Op> Ops = new List<Op>();
            public bool ToBackStack;
            public string Name { get; private set; }
            public int Id { get; private set; } = -1;
            public IEnumerable<Fragment> Fragments => Ops.Select(o => o.Fragment).Concat(Ops.SelectMany(o => o.Removed));

            FragmentTransaction Do(Cmd cmd, int container, Fragment f, string tag)
            {
                if (f == null) throw new Java.Lang.NullPointerException("fragment");
                Ops.Add(new Op { Cmd = cmd, ContainerId = container, Fragment = f, Tag = tag });
                return this;
            }
            public override FragmentTransaction Add(int containerViewId, Fragment fragment) => Do(Cmd.Add, containerViewId, fragment, null);
            public override FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Do(Cmd.Add, containerViewId, fragment, tag);
            public override FragmentTransaction Add(Fragment fragment, string tag) => Do(Cmd.Add, 0, fragment, tag);
            public override FragmentTransaction Replace(int containerViewId, Fragment fragment) => Do(Cmd.Replace, containerViewId, fragment, null);
            public override FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Do(Cmd.Replace, containerViewId, fragment, tag);
            public override FragmentTransaction Remove(Fragment fragment) => Do(Cmd.Remove, 0, fragment, null);
            public override FragmentTransaction Hide(Fragment fragment) => Do(Cmd.Hide, 0, fragment, null);
            public override FragmentTransaction Show(Fragment fragment) => Do(Cmd.Show, 0, fragment, null);
            public override FragmentTransaction Detach(Fragment fragment) => Do(Cmd.Detach, 0, fragment, null);
            public override FragmentTransaction Attach(Fragment fragment) => Do(Cmd.Attach, 0, fragment, null);
            public override FragmentTransaction AddToBackStack(string name) { ToBackStack = true; Name = name; return this; }
            public override FragmentTransaction DisallowAddToBackStack() { ToBackStack = false; return this; }
            /// <summary>
            /// The animation, transition and reordering settings below only return the transaction
            /// in this stub; AndroidX records them and applies them when the transaction runs.
            /// </summary>
            public override FragmentTransaction SetCustomAnimations(int enter, int exit) => this;
            public override FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;
            public override FragmentTransaction SetTransition(int transit) => this;
            public override FragmentTransaction SetReorderingAllowed(bool reorderingAllowed) => this;
            public override FragmentTransaction SetPrimaryNavigationFragment(Fragment fragment) { manager.PrimaryNavigationFragment = fragment; return this; }
            public override bool IsEmpty => Ops.Count == 0;
            /// <summary>
            /// Runs the work at once, or right after the transaction already running; AndroidX
            /// commit schedules it asynchronously on the main thread, so callers here see the
            /// result sooner than on a device.
            /// </summary>
            public override int Commit()
            {
                if (committed) throw new Java.Lang.IllegalStateException("commit already called");
                committed = true;
                if (ToBackStack) Id = manager.nextIndex++;
                manager.Enqueue(() => manager.Execute(this));
                return Id;
            }
            public override int CommitAllowingStateLoss() => Commit();
            public override void CommitNow() { if (ToBackStack) throw new Java.Lang.IllegalStateException("This transaction is already being added to the back stack"); Commit(); }
            public override void CommitNowAllowingStateLoss() => CommitNow();
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        public AppCompatActivity() { }
        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public AndroidX.AppCompat.Widget.Toolbar SupportActionBarToolbar { get; private set; }
        /// <summary>
        /// Only stores the toolbar in this stub; AndroidX makes it the activity's action bar.
        /// </summary>
        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) => SupportActionBarToolbar = toolbar;
    }

    public class AppCompatDialog : Dialog
    {
        public AppCompatDialog(Context context) : base(context) { }
        public AppCompatDialog(Context context, int theme) : base(context, theme) { }
    }

    public class AppCompatDialogFragment : AndroidX.Fragment.App.DialogFragment
    {
        public AppCompatDialogFragment() { }
        protected AppCompatDialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public override Dialog OnCreateDialog(Bundle savedInstanceState) => new AppCompatDialog(Context);
    }

    public class AlertDialog : Android.App.AlertDialog
    {
        protected AlertDialog(Context context) : base(context) { }

        public new class Builder : Android.App.AlertDialog.Builder
        {
            public Builder(Context context) : base(context) { }
            /// <summary>
            /// The theme is dropped in this stub; AndroidX builds the dialog with that theme.
            /// </summary>
            public Builder(Context context, int themeResId) : base(context) { }
            protected override Android.App.AlertDialog NewDialog(Context context) => new AlertDialog(context);
            public new AlertDialog Create() => (AlertDialog)base.Create();
            public new AlertDialog Show() { var d = Create(); d.Show(); return d; }
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class AppCompatTextView : TextView
    {
        public AppCompatTextView(Context context) : base(context) { }
        public AppCompatTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AppCompatTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
    public class AppCompatCheckedTextView : CheckedTextView
    {
        public AppCompatCheckedTextView(Context context) : base(context) { }
        public AppCompatCheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AppCompatCheckedTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
    public class AppCompatButton : Button
    {
        public AppCompatButton(Context context) : base(context) { }
        public AppCompatButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
    public class AppCompatEditText : EditText
    {
        public AppCompatEditText(Context context) : base(context) { }
        public AppCompatEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
    public class AppCompatImageView : ImageView
    {
        public AppCompatImageView(Context context) : base(context) { }
        public AppCompatImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
    public class AppCompatImageButton : ImageButton
    {
        public AppCompatImageButton(Context context) : base(context) { }
        public AppCompatImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
    public class AppCompatCheckBox : CheckBox
    {
        public AppCompatCheckBox(Context context) : base(context) { }
        public AppCompatCheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context) : base(context) { }
        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Toolbar : ViewGroup
    {
        public class NavigationClickEventArgs : EventArgs { }
        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected Toolbar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// OnLayout is empty here, and also in the layout stubs below, so their children get no
        /// positions, whereas the AndroidX classes lay them out.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
        public Drawable NavigationIcon { get; set; }
        public int NavigationIconResId { get; private set; }
        public string Title { get; set; }
        public MenuBuilder Menu { get; } = new MenuBuilder();
        public void SetNavigationIcon(int resId) { NavigationIconResId = resId; NavigationIcon = resId == 0 ? null : Resources.GetDrawable(resId); }
        /// <summary>
        /// The color is ignored in this stub; AndroidX Toolbar applies it to the title text.
        /// </summary>
        public void SetTitleTextColor(Color color) { }
        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, Menu);
        public event EventHandler<NavigationClickEventArgs> NavigationClick;
        // What tapping the navigation icon does.
        public void PerformNavigationClick() => NavigationClick?.Invoke(this, new NavigationClickEventArgs());
    }

    public class PopupMenu : PopupMenuBase
    {
        public class MenuItemClickEventArgs : EventArgs { public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; } public bool Handled { get; set; } public IMenuItem Item { get; } }
        public class DismissEventArgs : EventArgs { public DismissEventArgs(PopupMenu menu) { Menu = menu; } public PopupMenu Menu { get; } }
        public PopupMenu(Context context, View anchor) : base(context, anchor) { }
        public PopupMenu(Context context, View anchor, GravityFlags gravity) : base(context, anchor) { Gravity = gravity; }
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public event EventHandler<DismissEventArgs> DismissEvent;
        protected override bool RaiseItemClick(IMenuItem item) { var a = new MenuItemClickEventArgs(true, item); MenuItemClick?.Invoke(this, a); return a.Handled; }
        protected override void RaiseDismiss() => DismissEvent?.Invoke(this, new DismissEventArgs(this));
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
        /// <summary>
        /// Always false in this stub, whereas AndroidX asks the platform, which can answer true.
        /// </summary>
        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => false;
        public static void FinishAffinity(Android.App.Activity activity) => activity.FinishAffinity();
    }

    public class NotificationCompat
    {
        public const int PriorityDefault = 0, PriorityHigh = 1, PriorityLow = -1, PriorityMax = 2;
        public class Builder : Java.Lang.Object
        {
            public Builder(Context context) { }
            public Builder(Context context, string channelId) { ChannelId = channelId; }
            public string ChannelId { get; private set; }
            public int Priority { get; private set; }
            string title, text;
            public Builder SetChannelId(string channelId) { ChannelId = channelId; return this; }
            public Builder SetPriority(int priority) { Priority = priority; return this; }
            public Builder SetContentTitle(string title) { this.title = title; return this; }
            public Builder SetContentText(string text) { this.text = text; return this; }
            /// <summary>
            /// Icon, auto-cancel, content intent and visibility are dropped in this stub and Build
            /// keeps only title and text; AndroidX puts all of them on the notification.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetContentIntent(PendingIntent intent) => this;
            public Builder SetVisibility(int visibility) => this;
            public Notification Build() => new Notification { Title = title, Text = text };
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>
        /// Always Granted in this stub; AndroidX reports whether the app actually holds the
        /// permission, which can be Denied.
        /// </summary>
        public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;
        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id);
        public static Android.Content.Res.ColorStateList GetColorStateList(Context context, int id) => context.Resources.GetColorStateList(id);
    }

    // Its URIs name the file's path under content://authority/root, which the content resolver reads back.
    public class FileProvider : Java.Lang.Object
    {
        /// <summary>
        /// The absolute path always goes under a fixed root segment here; AndroidX FileProvider
        /// maps the file through the paths set up for the authority and throws
        /// IllegalArgumentException for a file outside them.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) => Android.Net.Uri.Parse("content://" + authority + "/root" + file.AbsolutePath);
    }
}

namespace AndroidX.Core.Widget
{
    public class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context) : base(context) { }
        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public NestedScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected NestedScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// Scrolling down uses a fixed large offset instead of the child's height, and
        /// SmoothScrollTo jumps straight to the position; AndroidX scrolls to the child's edge and
        /// animates.
        /// </summary>
        public bool FullScroll(FocusSearchDirection direction) { ScrollTo(0, direction == FocusSearchDirection.Up ? 0 : int.MaxValue / 2); return true; }
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
        public bool FillViewport { get; set; }
    }
}

namespace AndroidX.ConstraintLayout.Widget
{
    public class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context) : base(context) { }
        public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ConstraintLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
    }
}

namespace AndroidX.CoordinatorLayout.Widget
{
    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context) : base(context) { }
        public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
    }
}

namespace AndroidX.CardView.Widget
{
    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context) { }
        public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Only stored in this stub; AndroidX CardView rounds its background's corners with it.
        /// </summary>
        public float Radius { get; set; }
        public void SetCardBackgroundColor(Color color) => SetBackgroundColor(color);
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public interface IOnRefreshListener : IJavaObject { void OnRefresh(); }
        IOnRefreshListener listener;
        public SwipeRefreshLayout(Context context) : base(context) { }
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
        public virtual bool Refreshing { get; set; }
        public event EventHandler Refresh;
        public int DistanceToTriggerSync { get; private set; }
        public void SetDistanceToTriggerSync(int distance) => DistanceToTriggerSync = distance;
        public void SetOnRefreshListener(IOnRefreshListener l) => listener = l;
        /// <summary>
        /// The colors here are ignored in this stub; AndroidX applies them to the refresh
        /// indicator.
        /// </summary>
        public void SetColorSchemeColors(params int[] colors) { }
        public void SetColorSchemeResources(params int[] colorResIds) { }
        public void SetProgressBackgroundColorSchemeColor(int color) { }
        // What a pull-down gesture does: it starts refreshing and tells the listeners.
        public void PerformRefresh()
        {
            Refreshing = true;
            listener?.OnRefresh();
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace AndroidX.RecyclerView.Widget
{
    // Builds one item view per adapter position (no recycling window): OnCreateViewHolder then OnBindViewHolder
    // for each item, whenever the adapter is set or reports a change.
    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1, ScrollStateIdle = 0, ScrollStateDragging = 1, ScrollStateSettling = 2, Horizontal = 0, Vertical = 1;

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null"); }
            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public View ItemView { get; }
            internal int position = NoPosition;
            internal RecyclerView owner;
            public int AdapterPosition => owner == null ? NoPosition : position;
            public int LayoutPosition => position;
            public int BindingAdapterPosition => AdapterPosition;
            public int AbsoluteAdapterPosition => AdapterPosition;
            public int OldPosition => NoPosition;
            public int ItemViewType { get; internal set; }
            public long ItemId { get; internal set; } = -1;
            public bool IsRecyclable { get; private set; } = true;
            public void SetIsRecyclable(bool recyclable) => IsRecyclable = recyclable;
        }

        public abstract class AdapterDataObserver : Java.Lang.Object
        {
            public virtual void OnChanged() { }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> attached = new List<RecyclerView>();
            readonly List<AdapterDataObserver> observers = new List<AdapterDataObserver>();
            protected Adapter() { }
            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual void OnBindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads) => OnBindViewHolder(holder, position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => -1;
            public bool HasStableIds { get; set; }
            public virtual void OnViewRecycled(ViewHolder holder) { }
            public virtual void OnViewAttachedToWindow(Java.Lang.Object holder) { }
            public virtual void OnViewDetachedFromWindow(Java.Lang.Object holder) { }
            public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView) { }
            public virtual void OnDetachedFromRecyclerView(RecyclerView recyclerView) { }
            public void RegisterAdapterDataObserver(AdapterDataObserver observer) => observers.Add(observer);
            public void UnregisterAdapterDataObserver(AdapterDataObserver observer) => observers.Remove(observer);

            void Changed(Action<RecyclerView> what)
            {
                foreach (var rv in attached.ToList()) what(rv);
                foreach (var o in observers.ToList()) o.OnChanged();
            }
            public void NotifyDataSetChanged() => Changed(rv => rv.Rebuild());
            public void NotifyItemChanged(int position) => Changed(rv => rv.Rebind(position, 1));
            /// <summary>
            /// The payload is dropped: Rebind passes an empty list, while AndroidX hands the given
            /// payloads to OnBindViewHolder.
            /// </summary>
            public void NotifyItemChanged(int position, Java.Lang.Object payload) => Changed(rv => rv.Rebind(position, 1));
            public void NotifyItemRangeChanged(int positionStart, int itemCount) => Changed(rv => rv.Rebind(positionStart, itemCount));
            public void NotifyItemRangeChanged(int positionStart, int itemCount, Java.Lang.Object payload) => Changed(rv => rv.Rebind(positionStart, itemCount));
            /// <summary>
            /// Inserts, removals and moves rebuild every item view in this stub, where AndroidX
            /// keeps the existing holders and shifts them.
            /// </summary>
            public void NotifyItemInserted(int position) => Changed(rv => rv.Rebuild());
            public void NotifyItemRangeInserted(int positionStart, int itemCount) => Changed(rv => rv.Rebuild());
            public void NotifyItemRemoved(int position) => Changed(rv => rv.Rebuild());
            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => Changed(rv => rv.Rebuild());
            public void NotifyItemMoved(int fromPosition, int toPosition) => Changed(rv => rv.Rebuild());
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView owner;
            protected LayoutManager() { }
            protected LayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public virtual bool SupportsPredictiveItemAnimations() => false;
            public int ItemCount => owner?.adapter?.ItemCount ?? 0;
            public int ChildCount => owner?.ChildCount ?? 0;
            public View FindViewByPosition(int position) => owner?.FindViewHolderForAdapterPosition(position)?.ItemView;
            public virtual void ScrollToPosition(int position) { if (owner != null) owner.ScrolledTo = position; }
            public virtual bool CanScrollVertically() => true;
            public virtual bool CanScrollHorizontally() => false;
        }

        public class State : Java.Lang.Object
        {
            public int ItemCount { get; internal set; }
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            protected ItemDecoration() { }
            protected ItemDecoration(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public virtual void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state) { }
            public virtual void OnDraw(Canvas c, RecyclerView parent, State state) { }
            public virtual void OnDrawOver(Canvas c, RecyclerView parent, State state) { }
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            protected OnScrollListener() { }
            protected OnScrollListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
        }

        public class RecycledViewPool : Java.Lang.Object
        {
            /// <summary>
            /// Both methods do nothing in this stub, which never recycles views.
            /// </summary>
            public void Clear() { }
            public void SetMaxRecycledViews(int viewType, int max) { }
        }

        public abstract class ItemAnimator : Java.Lang.Object { }
        public class DefaultItemAnimator : ItemAnimator { }

        readonly List<ViewHolder> holders = new List<ViewHolder>();
        readonly List<ItemDecoration> decorations = new List<ItemDecoration>();
        readonly List<OnScrollListener> scrollListeners = new List<OnScrollListener>();
        readonly RecycledViewPool pool = new RecycledViewPool();
        Adapter adapter;
        LayoutManager layout;

        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }

        public virtual Adapter GetAdapter() => adapter;
        public virtual void SetAdapter(Adapter value)
        {
            if (adapter == value) return;
            if (adapter != null) { adapter.attached.Remove(this); adapter.OnDetachedFromRecyclerView(this); }
            adapter = value;
            if (adapter != null) { adapter.attached.Add(this); adapter.OnAttachedToRecyclerView(this); }
            Rebuild();
        }
        public void SwapAdapter(Adapter value, bool removeAndRecycleExistingViews) => SetAdapter(value);
        public LayoutManager GetLayoutManager() => layout;
        public virtual void SetLayoutManager(LayoutManager value)
        {
            if (layout != null) layout.owner = null;
            layout = value;
            if (layout != null) layout.owner = this;
        }
        public bool HasFixedSize { get; set; }
        public void SetHasFixedSize(bool hasFixedSize) => HasFixedSize = hasFixedSize;
        public bool NestedScrollingEnabled { get; set; } = true;
        public ItemAnimator Animator { get; set; }
        public int ScrollState { get; private set; }
        // The position last scrolled to (ScrollToPosition / SmoothScrollToPosition).
        public int ScrolledTo { get; internal set; }
        public int ItemDecorationCount => decorations.Count;
        public void AddItemDecoration(ItemDecoration decor) => decorations.Add(decor);
        public void RemoveItemDecoration(ItemDecoration decor) => decorations.Remove(decor);
        public void AddOnScrollListener(OnScrollListener listener) => scrollListeners.Add(listener);
        public void RemoveOnScrollListener(OnScrollListener listener) => scrollListeners.Remove(listener);
        public void ClearOnScrollListeners() => scrollListeners.Clear();
        public RecycledViewPool GetRecycledViewPool() => pool;
        /// <summary>
        /// Only records the position in this stub; AndroidX scrolls the list, and
        /// SmoothScrollToPosition animates the scroll.
        /// </summary>
        public void ScrollToPosition(int position) => ScrolledTo = position;
        public void SmoothScrollToPosition(int position) => ScrolledTo = position;
        public int GetChildAdapterPosition(View child) => GetChildViewHolder(child)?.AdapterPosition ?? NoPosition;
        public ViewHolder GetChildViewHolder(View child) => holders.FirstOrDefault(h => h.ItemView == child);
        public ViewHolder FindViewHolderForAdapterPosition(int position) => position >= 0 && position < holders.Count ? holders[position] : null;
        public ViewHolder FindContainingViewHolder(View view)
        {
            for (var v = view; v != null; v = v.Parent as View) { var h = GetChildViewHolder(v); if (h != null) return h; }
            return null;
        }
        // What a scroll gesture does: the listeners hear a drag, the scroll, and the stop.
        public void PerformScroll(int dx, int dy)
        {
            foreach (var l in scrollListeners.ToList()) l.OnScrollStateChanged(this, ScrollState = ScrollStateDragging);
            foreach (var l in scrollListeners.ToList()) l.OnScrolled(this, dx, dy);
            RaiseScrollChange(ScrollX, ScrollY, ScrollX, ScrollY); // as RecyclerView's dispatchOnScrolled calls onScrollChanged
            foreach (var l in scrollListeners.ToList()) l.OnScrollStateChanged(this, ScrollState = ScrollStateIdle);
        }

        internal void Rebuild()
        {
            foreach (var h in holders) { h.owner = null; adapter?.OnViewRecycled(h); }
            holders.Clear();
            RemoveAllViews();
            if (adapter == null) return;
            int n = adapter.ItemCount;
            for (int i = 0; i < n; i++)
            {
                int type = adapter.GetItemViewType(i);
                var h = adapter.OnCreateViewHolder(this, type);
                h.ItemViewType = type;
                h.owner = this;
                h.position = i;
                h.ItemId = adapter.GetItemId(i);
                holders.Add(h);
                adapter.OnBindViewHolder(h, i, new List<Java.Lang.Object>());
                if (h.ItemView.Parent == null) AddView(h.ItemView);
                adapter.OnViewAttachedToWindow(h);
            }
        }

        internal void Rebind(int start, int count)
        {
            if (adapter == null || adapter.ItemCount != holders.Count) { Rebuild(); return; }
            for (int i = Math.Max(start, 0); i < start + count && i < holders.Count; i++) // positions outside the list change nothing
            {
                if (adapter.GetItemViewType(i) != holders[i].ItemViewType) { Rebuild(); return; }
                adapter.OnBindViewHolder(holders[i], i, new List<Java.Lang.Object>());
            }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0, Vertical = 1;
        public LinearLayoutManager(Context context) : this(context, Vertical, false) { }
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; ReverseLayout = reverseLayout; }
        /// <summary>
        /// The attributes are ignored in this stub; AndroidX reads orientation, reverse layout and
        /// stack-from-end from them.
        /// </summary>
        public LinearLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) { }
        protected LinearLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int Orientation { get; set; }
        public bool ReverseLayout { get; set; }
        public bool StackFromEnd { get; set; }
        public override bool CanScrollVertically() => Orientation == Vertical;
        public override bool CanScrollHorizontally() => Orientation == Horizontal;
        // Every item counts as shown: there is no viewport.
        public int FindFirstVisibleItemPosition() => ItemCount > 0 ? 0 : RecyclerView.NoPosition;
        public int FindFirstCompletelyVisibleItemPosition() => FindFirstVisibleItemPosition();
        public int FindLastVisibleItemPosition() => ItemCount - 1;
        public int FindLastCompletelyVisibleItemPosition() => ItemCount - 1;
        public void ScrollToPositionWithOffset(int position, int offset) => ScrollToPosition(position);
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        /// <summary>
        /// SpanCount is only stored in this stub; items are not arranged into spans as AndroidX
        /// does.
        /// </summary>
        public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; }
        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout) { SpanCount = spanCount; }
        public int SpanCount { get; set; }
    }

    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public const int Horizontal = 0, Vertical = 1;
        /// <summary>
        /// Draws nothing in this stub because the orientation and drawable are ignored, whereas
        /// AndroidX draws dividers between items.
        /// </summary>
        public DividerItemDecoration(Context context, int orientation) { }
        public void SetDrawable(Drawable drawable) { }
    }
}

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1, PositionNone = -2;
        internal readonly List<ViewPager> attached = new List<ViewPager>();
        protected PagerAdapter() { }
        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract int Count { get; }
        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new Java.Lang.UnsupportedOperationException("Required method instantiateItem was not overridden");
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => throw new Java.Lang.UnsupportedOperationException("Required method destroyItem was not overridden");
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public virtual float GetPageWidth(int position) => 1f;
        public virtual void StartUpdate(ViewGroup container) { }
        public virtual void FinishUpdate(ViewGroup container) { }
        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual void NotifyDataSetChanged() { foreach (var p in attached.ToList()) p.Populate(true); }
    }

    // Keeps the pages from CurrentItem - OffscreenPageLimit to CurrentItem + OffscreenPageLimit instantiated.
    public class ViewPager : ViewGroup
    {
        public interface IOnPageChangeListener : IJavaObject
        {
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageScrollStateChanged(int state);
            void OnPageSelected(int position);
        }
        public interface IPageTransformer : IJavaObject { void TransformPage(View page, float position); }
        public class PageSelectedEventArgs : EventArgs { public PageSelectedEventArgs(int position) { Position = position; } public int Position { get; } }

        readonly Dictionary<int, Java.Lang.Object> items = new Dictionary<int, Java.Lang.Object>();
        readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();
        PagerAdapter adapter;
        int current;

        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }

        public event EventHandler<PageSelectedEventArgs> PageSelected;
        /// <summary>
        /// Any value is kept in this stub; AndroidX raises a limit below 1 to 1.
        /// </summary>
        public int OffscreenPageLimit { get; set; } = 1;
        /// <summary>
        /// Only stored in this stub; AndroidX leaves this gap between pages.
        /// </summary>
        public int PageMargin { get; set; }
        public virtual PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null) { Clear(); adapter.attached.Remove(this); }
                adapter = value;
                current = 0;
                if (adapter != null) { adapter.attached.Add(this); Populate(false); }
            }
        }
        public virtual int CurrentItem { get => current; set => SetCurrentItem(value, true); }
        /// <summary>
        /// smoothScroll is ignored, and OnPageScrolled and OnPageScrollStateChanged are never
        /// called in this stub; AndroidX scrolls and reports scroll progress and state to the
        /// listeners.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null || adapter.Count == 0) return;
            item = Math.Clamp(item, 0, adapter.Count - 1);
            if (item == current) return;
            current = item;
            Populate(false);
            foreach (var l in listeners.ToList()) l.OnPageSelected(item);
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
        }
        public void AddOnPageChangeListener(IOnPageChangeListener listener) => listeners.Add(listener);
        public void RemoveOnPageChangeListener(IOnPageChangeListener listener) => listeners.Remove(listener);
        public void ClearOnPageChangeListeners() => listeners.Clear();
        /// <summary>
        /// Ignored in this stub; AndroidX calls the transformer for each page as it scrolls.
        /// </summary>
        public void SetPageTransformer(bool reverseDrawingOrder, IPageTransformer transformer) { }
        // The view of the page at a position, when it is instantiated.
        public View PageView(int position) => items.TryGetValue(position, out var o) ? Children.FirstOrDefault(v => adapter.IsViewFromObject(v, o)) : null;

        void Clear()
        {
            adapter.StartUpdate(this);
            foreach (var kv in items.ToList()) adapter.DestroyItem(this, kv.Key, kv.Value);
            items.Clear();
            adapter.FinishUpdate(this);
        }

        internal void Populate(bool dataChanged)
        {
            if (adapter == null) return;
            int count = adapter.Count;
            adapter.StartUpdate(this);
            if (dataChanged)
                foreach (var kv in items.ToList())
                {
                    int p = adapter.GetItemPosition(kv.Value);
                    if (p == PagerAdapter.PositionNone || kv.Key >= count) { adapter.DestroyItem(this, kv.Key, kv.Value); items.Remove(kv.Key); }
                }
            if (current >= count) current = Math.Max(0, count - 1);
            int from = Math.Max(0, current - OffscreenPageLimit), to = Math.Min(count - 1, current + OffscreenPageLimit);
            foreach (var kv in items.Where(kv => kv.Key < from || kv.Key > to).ToList()) { adapter.DestroyItem(this, kv.Key, kv.Value); items.Remove(kv.Key); }
            for (int i = from; i <= to; i++)
                if (!items.ContainsKey(i)) items[i] = adapter.InstantiateItem(this, i);
            if (items.TryGetValue(current, out var primary)) adapter.SetPrimaryItem(this, current, primary);
            adapter.FinishUpdate(this);
        }
    }
}

namespace Java.Lang
{
    public class UnsupportedOperationException : RuntimeException
    {
        public UnsupportedOperationException() { }
        public UnsupportedOperationException(string message) : base(message) { }
    }
}
