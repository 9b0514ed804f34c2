// Stand-in for MvvmCross's Android views: binding-context activities and fragments that get their view model from the presenter (or load it) and drive its lifecycle; the splash and tabs activities.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Views
{
    /// <summary>Hands a view model to the activity that an intent starts: the presenter puts it here under a key carried in the intent's extras.</summary>
    public static class MvxAndroidViewModelHandOff
    {
        public const string ExtraKey = "mvx.viewmodel.request";
        private static readonly Dictionary<string, IMvxViewModel> Pending = new Dictionary<string, IMvxViewModel>();
        private static int _next;

        public static void Put(Intent intent, IMvxViewModel viewModel)
        {
            lock (Pending)
            {
                var key = (++_next).ToString(System.Globalization.CultureInfo.InvariantCulture);
                Pending[key] = viewModel;
                intent.PutExtra(ExtraKey, key);
            }
        }

        public static IMvxViewModel Take(Intent intent)
        {
            var key = intent?.GetStringExtra(ExtraKey);
            if (key == null)
                return null;
            lock (Pending)
                return Pending.Remove(key, out var viewModel) ? viewModel : null;
        }
    }

    /// <summary>The view model type a view shows: the type argument of its nearest MvxActivity&lt;&gt; / MvxFragment&lt;&gt; base, else by name
    /// (MainActivity, MainView or MainFragment → a loaded view model type named MainViewModel).</summary>
    public static class MvxViewModelTypeFinder
    {
        private static Dictionary<string, Type> _viewModelsByName;
        private static int _assemblyCount;

        public static Type For(Type viewType)
        {
            for (var t = viewType; t != null; t = t.BaseType)
                if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(MvxActivity<>) || t.GetGenericTypeDefinition() == typeof(MvxFragment<>)))
                    return t.GetGenericArguments()[0];
            foreach (var suffix in new[] { "Activity", "Fragment", "View" })
                if (viewType.Name.EndsWith(suffix) && viewType.Name.Length > suffix.Length
                    && ViewModelsByName().TryGetValue(viewType.Name.Substring(0, viewType.Name.Length - suffix.Length) + "ViewModel", out var found))
                    return found;
            return null;
        }

        private static Dictionary<string, Type> ViewModelsByName()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (_viewModelsByName != null && assemblies.Length == _assemblyCount)
                return _viewModelsByName;
            var map = new Dictionary<string, Type>();
            foreach (var type in assemblies.SelectMany(LoadableTypes))
                if (!type.IsAbstract && !type.IsGenericTypeDefinition && typeof(IMvxViewModel).IsAssignableFrom(type))
                    map.TryAdd(type.Name, type);
            _assemblyCount = assemblies.Length;
            return _viewModelsByName = map;
        }

        internal static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
            catch { return Type.EmptyTypes; }
        }

        /// <summary>Loads a view model of the type through IMvxViewModelLoader (null when the type is unknown or abstract).</summary>
        internal static IMvxViewModel Load(Type viewModelType)
        {
            if (viewModelType == null || viewModelType.IsAbstract || viewModelType.IsInterface)
                return null;
            return Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(new MvxViewModelRequest(viewModelType), null);
        }
    }

    /// <summary>An activity with a binding context whose DataContext is its view model. OnCreate initializes the setup if needed and takes the
    /// view model the presenter handed over in the intent, else loads one of ViewModelType. Lifecycle: OnCreate → ViewCreated, OnStart → ViewAppearing,
    /// OnResume → ViewAppeared, OnPause → ViewDisappearing, OnStop → ViewDisappeared, OnDestroy → ViewDestroy(IsFinishing).
    /// Fragments the presenter places in it are added once it is created (OnPostCreate).</summary>
    public abstract class MvxActivity : FragmentActivity, IMvxView, IMvxBindingContextOwner, IMvxLayoutInflaterHolder
    {
        private readonly List<Action> _whenReady = new List<Action>();

        protected MvxActivity()
        {
            BindingContext = new MvxAndroidBindingContext(this, this);
        }

        protected MvxActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            BindingContext = new MvxAndroidBindingContext(this, this);
        }

        public IMvxAndroidBindingContext BindingContext { get; set; }

        IMvxBindingContext IMvxBindingContextOwner.BindingContext
        {
            get => BindingContext;
            set => BindingContext = (IMvxAndroidBindingContext)value;
        }

        LayoutInflater IMvxLayoutInflaterHolder.LayoutInflater => LayoutInflater;

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        /// <summary>The type loaded when no view model was handed over.</summary>
        protected virtual Type ViewModelType => MvxViewModelTypeFinder.For(GetType());

        /// <summary>True between OnPostCreate and OnDestroy: fragments can be placed.</summary>
        public bool IsViewReady { get; private set; }

        protected virtual void OnViewModelSet() { }

        /// <summary>Runs the action now if the activity is created, else when it is (OnPostCreate).</summary>
        public void RunWhenReady(Action action)
        {
            if (IsViewReady)
                action();
            else
                _whenReady.Add(action);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).EnsureInitialized();
            base.OnCreate(savedInstanceState);
            MvxAndroidViewPresenter.Track(this);
            if (ViewModel == null)
                ViewModel = MvxAndroidViewModelHandOff.Take(Intent) ?? MvxViewModelTypeFinder.Load(ViewModelType);
            ViewModel?.ViewCreated();
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            IsViewReady = true;
            var actions = _whenReady.ToList();
            _whenReady.Clear();
            foreach (var action in actions)
                action();
            MvxAndroidViewPresenter.ActivityReady(this);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            var handedOver = MvxAndroidViewModelHandOff.Take(intent);
            if (handedOver != null)
                ViewModel = handedOver;
        }

        protected override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        protected override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        protected override void OnPause()
        {
            ViewModel?.ViewDisappearing();
            base.OnPause();
        }

        protected override void OnStop()
        {
            ViewModel?.ViewDisappeared();
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            IsViewReady = false;
            MvxAndroidViewPresenter.Untrack(this);
            base.OnDestroy();
            ViewModel?.ViewDestroy(IsFinishing);
        }

        /// <summary>The fragment in the container with that id, if it is a T.</summary>
        public T FindFragmentById<T>(int resourceId) where T : class => SupportFragmentManager.FindFragmentById(resourceId) as T;
    }

    public abstract class MvxActivity<TViewModel> : MvxActivity where TViewModel : class, IMvxViewModel
    {
        protected MvxActivity() { }

        protected MvxActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public new TViewModel ViewModel
        {
            get => base.ViewModel as TViewModel;
            set => base.ViewModel = value;
        }

        protected override Type ViewModelType => typeof(TViewModel);
    }

    /// <summary>The launcher: OnCreate initializes the setup, then starts the app (IMvxAppStart.Start), which navigates to the first view model.
    /// It is finished as soon as the next activity is created.</summary>
    public abstract class MvxSplashScreenActivity : MvxActivity
    {
        private readonly int _resourceId;

        protected MvxSplashScreenActivity(int resourceId = 0) { _resourceId = resourceId; }

        protected MvxSplashScreenActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override Type ViewModelType => null;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (_resourceId != 0)
                SetContentView(_resourceId);
            if (Mvx.IoCProvider.TryResolve<IMvxAppStart>(out var appStart))
                appStart.Start();
        }
    }

    /// <summary>An activity with a TabHost (@android:id/tabhost with @android:id/tabs and @android:id/tabcontent) in layoutId. OnCreate sets the
    /// layout and calls AddTabs; each AddTab registers a fragment type with its view model; selecting a tab shows its fragment (made once, then
    /// detached and attached again) in tabContentId, leaving any fragments stacked above the tabs first.</summary>
    public abstract class MvxTabsFragmentActivity : MvxActivity, TabHost.IOnTabChangeListener
    {
        private const string SavedTabIndexStateKey = "__savedTabIndex";

        private sealed class TabInfo
        {
            public TabInfo(string tag, Type fragmentType, Bundle args, IMvxViewModel viewModel)
            {
                Tag = tag;
                FragmentType = fragmentType;
                Args = args;
                ViewModel = viewModel;
            }

            public string Tag { get; }
            public Type FragmentType { get; }
            public Bundle Args { get; }
            public IMvxViewModel ViewModel { get; }
            public Fragment Fragment { get; set; }
        }

        private readonly Dictionary<string, TabInfo> _lookup = new Dictionary<string, TabInfo>();
        private readonly int _layoutId;
        private readonly int _tabContentId;
        private TabHost _tabHost; // the name matters: the app reads this field by reflection
        private TabInfo _currentTab;

        protected MvxTabsFragmentActivity(int layoutId, int tabContentId)
        {
            _layoutId = layoutId;
            _tabContentId = tabContentId;
        }

        protected MvxTabsFragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(_layoutId);
            _tabHost = FindViewById<TabHost>(global::Android.Resource.Id.TabHost) ?? FindTabHost(ContentView)
                ?? throw new InvalidOperationException("The layout of a tabs activity needs a TabHost (@android:id/tabhost)");
            _tabHost.Setup();
            _tabHost.SetOnTabChangedListener(this);
            AddTabs(savedInstanceState);
            var saved = savedInstanceState?.GetString(SavedTabIndexStateKey);
            if (saved != null)
                _tabHost.SetCurrentTabByTag(saved);
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            if (_tabHost?.CurrentTabTag != null)
                outState.PutString(SavedTabIndexStateKey, _tabHost.CurrentTabTag);
            base.OnSaveInstanceState(outState);
        }

        private static TabHost FindTabHost(View view)
            => view as TabHost ?? (view as ViewGroup)?.Children.Select(FindTabHost).FirstOrDefault(found => found != null);

        protected abstract void AddTabs(Bundle args);

        protected void AddTab<TFragment>(Bundle args, IMvxViewModel viewModel, TabHost.TabSpec tabSpec)
        {
            _lookup[tabSpec.Tag] = new TabInfo(tabSpec.Tag, typeof(TFragment), args, viewModel);
            _tabHost.AddTab(tabSpec);
        }

        public virtual void OnTabChanged(string tag)
        {
            if (!_lookup.TryGetValue(tag, out var newTab) || newTab == _currentTab)
                return;
            var manager = SupportFragmentManager;
            if (manager.BackStackEntryCount > 0)
                manager.PopBackStackImmediate(null, AndroidX.Fragment.App.FragmentManager.PopBackStackInclusive);
            var transaction = manager.BeginTransaction();
            if (_currentTab?.Fragment != null)
                transaction.Detach(_currentTab.Fragment);
            if (newTab.Fragment == null)
            {
                newTab.Fragment = (Fragment)Activator.CreateInstance(newTab.FragmentType);
                newTab.Fragment.Arguments = newTab.Args;
                if (newTab.Fragment is MvxFragment mvxFragment)
                {
                    mvxFragment.IsTabFragment = true;
                    mvxFragment.ViewModel = newTab.ViewModel;
                    if (newTab.ViewModel is { InitializeTask: null } tabViewModel)
                        tabViewModel.InitializeTask = MvxViewModelLoader.StartInitialize(tabViewModel);
                }
                transaction.Add(_tabContentId, newTab.Fragment, newTab.Tag);
            }
            else
            {
                transaction.Attach(newTab.Fragment);
            }
            _currentTab = newTab;
            OnTabFragmentChanging(tag, transaction);
            transaction.Commit();
        }

        public virtual void OnTabFragmentChanging(string tag, FragmentTransaction transaction) { }
    }
}

namespace MvvmCross.Platforms.Android.Views.Fragments
{
    using MvvmCross.Platforms.Android.Views;

    /// <summary>A fragment with a binding context whose DataContext is its view model (set by the presenter or the tabs activity, else loaded
    /// from ViewModelType when it is created). OnCreateView returns what the subclass inflates (BindingInflate); the base returns null.
    /// Lifecycle: OnCreate → ViewCreated, OnStart → ViewAppearing, OnResume → ViewAppeared, OnPause → ViewDisappearing, OnStop → ViewDisappeared,
    /// OnDestroyView clears the view's bindings, OnDestroy → ViewDestroy.</summary>
    public class MvxFragment : Fragment, IMvxView, IMvxBindingContextOwner, IMvxLayoutInflaterHolder
    {
        private LayoutInflater _inflater;

        public MvxFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null, this);
        }

        protected MvxFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            BindingContext = new MvxAndroidBindingContext(null, this);
        }

        public IMvxAndroidBindingContext BindingContext { get; set; }

        IMvxBindingContext IMvxBindingContextOwner.BindingContext
        {
            get => BindingContext;
            set => BindingContext = (IMvxAndroidBindingContext)value;
        }

        LayoutInflater IMvxLayoutInflaterHolder.LayoutInflater
            => _inflater ?? (Context != null ? LayoutInflater.From(Context) : throw new InvalidOperationException($"{GetType().Name} is not attached: no layout inflater"));

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        protected virtual Type ViewModelType => MvxViewModelTypeFinder.For(GetType());

        /// <summary>Set for a tab's fragment: its view model outlives the fragment (ViewDestroy(false)).</summary>
        internal bool IsTabFragment { get; set; }

        protected virtual void OnViewModelSet() { }

        public bool IsA<T>() => this is T;

        private void EnsureViewModel()
        {
            if (ViewModel == null)
                ViewModel = MvxViewModelTypeFinder.Load(ViewModelType);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            EnsureViewModel();
            ViewModel?.ViewCreated();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            _inflater = inflater;
            EnsureViewModel();
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        public override void OnPause()
        {
            ViewModel?.ViewDisappearing();
            base.OnPause();
        }

        public override void OnStop()
        {
            ViewModel?.ViewDisappeared();
            base.OnStop();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            BindingContext?.ClearAllBindings();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            ViewModel?.ViewDestroy(!IsTabFragment && (IsRemoving || Activity == null || Activity.IsFinishing));
        }
    }

    public class MvxFragment<TViewModel> : MvxFragment where TViewModel : class, IMvxViewModel
    {
        public MvxFragment() { }

        protected MvxFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public new TViewModel ViewModel
        {
            get => base.ViewModel as TViewModel;
            set => base.ViewModel = value;
        }

        protected override Type ViewModelType => typeof(TViewModel);
    }
}
