// Stand-in for MvvmCross's Android presenter and [MvxFragmentPresentation]: finds the activity or fragment class for a view model, starts or places it in its host activity, closes it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using AndroidX.Fragment.App;
using MvvmCross.Base;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    /// <summary>Shows the fragment in the activity that hosts ActivityHostViewModelType (the top activity when none is named), in the container
    /// FragmentContentId (the window content when unset), with a Replace transaction; AddToBackStack puts it on the back stack under Tag.
    /// Animations are kept but not played.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxFragmentPresentationAttribute : Attribute
    {
        public const int Unset = int.MinValue;

        public MvxFragmentPresentationAttribute(Type activityHostViewModelType = null, int fragmentContentId = Unset, bool addToBackStack = false,
            int enterAnimation = Unset, int exitAnimation = Unset, int popEnterAnimation = Unset, int popExitAnimation = Unset, string tag = null)
        {
            ActivityHostViewModelType = activityHostViewModelType;
            FragmentContentId = fragmentContentId;
            AddToBackStack = addToBackStack;
            EnterAnimation = enterAnimation;
            ExitAnimation = exitAnimation;
            PopEnterAnimation = popEnterAnimation;
            PopExitAnimation = popExitAnimation;
            Tag = tag;
        }

        public Type ActivityHostViewModelType { get; set; }
        public int FragmentContentId { get; set; }
        public bool AddToBackStack { get; set; }
        public string Tag { get; set; }
        public int EnterAnimation { get; set; }
        public int ExitAnimation { get; set; }
        public int PopEnterAnimation { get; set; }
        public int PopExitAnimation { get; set; }
    }
}

namespace MvvmCross.Platforms.Android.Presenters
{
    /// <summary>
    /// Finds the view for a view model among the activity and fragment classes of the view assemblies (an MvxActivity / MvxFragment whose
    /// view model type is the request's, see MvxViewModelTypeFinder). An activity is started through Context.StartActivity (so through
    /// Android.App.ActivityHost) with an intent naming its class; the view model goes with it (MvxAndroidViewModelHandOff). A fragment is shown
    /// in its host activity when that is the top one, else a host activity is started first; the transaction then runs when the host is created.
    /// Work runs through the main-thread dispatcher.
    /// </summary>
    public class MvxAndroidViewPresenter : IMvxViewPresenter
    {
        private static readonly List<MvxActivity> Activities = new List<MvxActivity>();
        private static readonly List<(Type HostType, Action<MvxActivity> Show)> PendingFragments = new List<(Type, Action<MvxActivity>)>();

        private readonly List<Assembly> _viewAssemblies;
        private Dictionary<Type, Type> _viewsByViewModel;

        public MvxAndroidViewPresenter(IEnumerable<Assembly> viewAssemblies)
        {
            _viewAssemblies = viewAssemblies.ToList();
        }

        // --- activities report here -----------------------------------------------------------------------

        /// <summary>Called from MvxActivity.OnCreate. Once another activity exists, a splash screen is finished.</summary>
        internal static void Track(MvxActivity activity)
        {
            List<MvxActivity> splashes;
            lock (Activities)
            {
                if (!Activities.Contains(activity))
                    Activities.Add(activity);
                splashes = activity is MvxSplashScreenActivity ? new List<MvxActivity>() : Activities.Where(a => a is MvxSplashScreenActivity && !a.IsFinishing).ToList();
            }
            foreach (var splash in splashes)
                splash.Finish();
        }

        internal static void Untrack(MvxActivity activity)
        {
            lock (Activities)
                Activities.Remove(activity);
        }

        /// <summary>Runs the fragment requests that waited for an activity of this type.</summary>
        internal static void ActivityReady(MvxActivity activity)
        {
            List<Action<MvxActivity>> ready;
            lock (PendingFragments)
            {
                ready = PendingFragments.Where(p => p.HostType.IsInstanceOfType(activity)).Select(p => p.Show).ToList();
                PendingFragments.RemoveAll(p => p.HostType.IsInstanceOfType(activity));
            }
            foreach (var show in ready)
                show(activity);
        }

        /// <summary>The live MvxActivities, oldest first.</summary>
        public static IReadOnlyList<MvxActivity> LiveActivities
        {
            get { lock (Activities) return Activities.Where(a => !a.IsFinishing && !a.IsDestroyed).ToList(); }
        }

        private static MvxActivity TopMvxActivity => LiveActivities.LastOrDefault();

        // --- the view lookup -------------------------------------------------------------------------------

        /// <summary>The activity or fragment class that shows view models of this type (null when there is none).</summary>
        public virtual Type ViewTypeFor(Type viewModelType)
        {
            var views = ViewsByViewModel();
            for (var t = viewModelType; t != null && t != typeof(object); t = t.BaseType)
                if (views.TryGetValue(t, out var view))
                    return view;
            return null;
        }

        private Dictionary<Type, Type> ViewsByViewModel()
        {
            if (_viewsByViewModel != null)
                return _viewsByViewModel;
            var map = new Dictionary<Type, Type>();
            var candidates = _viewAssemblies.SelectMany(MvxViewModelTypeFinder.LoadableTypes)
                .Where(t => !t.IsAbstract && !t.IsGenericTypeDefinition
                    && (typeof(MvxActivity).IsAssignableFrom(t) || typeof(MvxFragment).IsAssignableFrom(t))
                    && !typeof(MvxSplashScreenActivity).IsAssignableFrom(t));
            foreach (var view in candidates)
            {
                var viewModelType = MvxViewModelTypeFinder.For(view);
                if (viewModelType == null)
                    continue;
                if (map.TryGetValue(viewModelType, out var existing))
                    Console.Error.WriteLine($"[mvx] {viewModelType.Name} has two views, {existing.Name} and {view.Name}; {existing.Name} is used");
                else
                    map[viewModelType] = view;
            }
            return _viewsByViewModel = map;
        }

        // --- IMvxViewPresenter ------------------------------------------------------------------------------

        public Task<bool> Show(MvxViewModelRequest request) => OnMainThread(() => ShowNow(request));

        public Task<bool> Close(IMvxViewModel viewModel) => OnMainThread(() => CloseNow(viewModel));

        public Task<bool> ChangePresentation(MvxPresentationHint hint)
            => hint is MvxClosePresentationHint close ? Close(close.ViewModelToClose) : Task.FromResult(false);

        private static Task<bool> OnMainThread(Func<bool> work)
        {
            var done = new TaskCompletionSource<bool>();
            MvxMainThreadDispatcher.Current.RequestMainThreadAction(() =>
            {
                try { done.TrySetResult(work()); }
                catch (Exception e)
                {
                    Console.Error.WriteLine($"[mvx] presenter: {e}");
                    done.TrySetResult(false);
                }
            }, maskExceptions: false);
            return done.Task;
        }

        protected virtual bool ShowNow(MvxViewModelRequest request)
        {
            var viewModel = (request as MvxViewModelInstanceRequest)?.ViewModelInstance
                ?? Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
            var viewType = ViewTypeFor(viewModel.GetType());
            if (viewType == null)
            {
                Console.Error.WriteLine($"[mvx] no activity or fragment shows {viewModel.GetType().Name}");
                return false;
            }
            return typeof(MvxActivity).IsAssignableFrom(viewType)
                ? ShowActivity(viewType, viewModel)
                : ShowFragment(viewType, viewModel);
        }

        /// <summary>Starts the activity class from the top activity (or the application, with NewTask); the view model, when given, goes with the
        /// intent.</summary>
        protected virtual bool ShowActivity(Type activityType, IMvxViewModel viewModel)
        {
            var top = (Activity)TopMvxActivity ?? ActivityHost.CurrentActivity;
            Context from = top ?? Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>().ApplicationContext;
            if (from == null)
            {
                Console.Error.WriteLine($"[mvx] cannot start {activityType.Name}: there is no activity or application");
                return false;
            }
            var intent = new Intent(from, activityType);
            if (viewModel != null)
                MvxAndroidViewModelHandOff.Put(intent, viewModel);
            if (!(from is Activity))
                intent.AddFlags(ActivityFlags.NewTask);
            from.StartActivity(intent);
            return true;
        }

        protected virtual bool ShowFragment(Type fragmentType, IMvxViewModel viewModel)
        {
            var attribute = fragmentType.GetCustomAttributes<MvxFragmentPresentationAttribute>(true).FirstOrDefault() ?? new MvxFragmentPresentationAttribute();
            var hostViewModelType = attribute.ActivityHostViewModelType;
            var top = TopMvxActivity;
            var host = hostViewModelType == null || top != null && Hosts(top, hostViewModelType) ? top : null;
            if (host != null)
            {
                host.RunWhenReady(() => ShowFragmentIn(host, fragmentType, viewModel, attribute));
                return true;
            }
            var hostType = hostViewModelType == null ? null : ViewTypeFor(hostViewModelType);
            if (hostType == null || !typeof(MvxActivity).IsAssignableFrom(hostType))
            {
                Console.Error.WriteLine($"[mvx] no activity to host {fragmentType.Name}");
                return false;
            }
            bool starting;
            lock (PendingFragments)
            {
                starting = PendingFragments.Any(p => p.HostType == hostType);
                PendingFragments.Add((hostType, a => ShowFragmentIn(a, fragmentType, viewModel, attribute)));
            }
            return starting || ShowActivity(hostType, null);
        }

        private static bool Hosts(MvxActivity activity, Type viewModelType)
            => activity.ViewModel != null ? viewModelType.IsInstanceOfType(activity.ViewModel) : MvxViewModelTypeFinder.For(activity.GetType()) == viewModelType;

        /// <summary>Makes the fragment, gives it the view model and runs Replace(container, fragment, tag) [+ AddToBackStack(tag)] in the host.</summary>
        protected virtual void ShowFragmentIn(MvxActivity host, Type fragmentType, IMvxViewModel viewModel, MvxFragmentPresentationAttribute attribute)
        {
            var fragment = (Fragment)Activator.CreateInstance(fragmentType);
            if (fragment is MvxFragment mvxFragment)
                mvxFragment.ViewModel = viewModel;
            var containerId = attribute.FragmentContentId == MvxFragmentPresentationAttribute.Unset ? global::Android.Resource.Id.Content : attribute.FragmentContentId;
            var tag = attribute.Tag ?? fragmentType.Name;
            var transaction = host.SupportFragmentManager.BeginTransaction();
            if (attribute.EnterAnimation != MvxFragmentPresentationAttribute.Unset || attribute.ExitAnimation != MvxFragmentPresentationAttribute.Unset)
                transaction.SetCustomAnimations(Animation(attribute.EnterAnimation), Animation(attribute.ExitAnimation),
                    Animation(attribute.PopEnterAnimation), Animation(attribute.PopExitAnimation));
            transaction.Replace(containerId, fragment, tag);
            if (attribute.AddToBackStack)
                transaction.AddToBackStack(tag);
            transaction.Commit();
        }

        private static int Animation(int id) => id == MvxFragmentPresentationAttribute.Unset ? 0 : id;

        /// <summary>Pops (or removes) the fragment showing the view model, or finishes the activity showing it.</summary>
        protected virtual bool CloseNow(IMvxViewModel viewModel)
        {
            foreach (var activity in LiveActivities.Reverse())
            {
                var manager = activity.SupportFragmentManager;
                var fragment = manager.Fragments.OfType<MvxFragment>().LastOrDefault(f => ReferenceEquals(f.ViewModel, viewModel));
                if (fragment != null)
                {
                    var count = manager.BackStackEntryCount;
                    if (count > 0 && manager.GetBackStackEntryAt(count - 1).Name == fragment.Tag)
                        manager.PopBackStackImmediate();
                    else
                        manager.BeginTransaction().Remove(fragment).Commit();
                    return true;
                }
                if (ReferenceEquals(activity.ViewModel, viewModel))
                {
                    activity.Finish();
                    return true;
                }
            }
            Console.Error.WriteLine($"[mvx] close: no view shows {viewModel?.GetType().Name}");
            return false;
        }
    }
}
