// Stand-in for MvvmCross's Android setup: the platform services (globals, top activity, presenter), the standard Android bindings and converters, and the process-wide setup singleton.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android
{
    using MvvmCross.Platforms.Android.Core;

    public interface IMvxAndroidGlobals
    {
        string ExecutableNamespace { get; }
        Assembly ExecutableAssembly { get; }
        Context ApplicationContext { get; }
    }

    public class MvxAndroidGlobals : IMvxAndroidGlobals
    {
        private readonly MvxAndroidSetup _setup;
        private readonly Context _applicationContext;

        public MvxAndroidGlobals(Context applicationContext, MvxAndroidSetup setup)
        {
            _applicationContext = applicationContext;
            _setup = setup;
        }

        public string ExecutableNamespace => _setup.GetType().Namespace;
        public Assembly ExecutableAssembly => _setup.GetType().Assembly;
        public Context ApplicationContext => _applicationContext ?? ActivityHost.CurrentApplication;
    }

    /// <summary>The activity on top: the one the host resumed last (Android.App.ActivityHost.CurrentActivity).</summary>
    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }

    public class MvxAndroidCurrentTopActivity : IMvxAndroidCurrentTopActivity
    {
        public Activity Activity => ActivityHost.CurrentActivity;
    }
}

namespace MvvmCross.Platforms.Android.Core
{
    using MvvmCross.Base;
    using MvvmCross.Platforms.Android;

    /// <summary>The setup's main-thread dispatcher. A host that runs a UI loop sets Post (queue an action on the loop) and IsMainThread;
    /// without them actions run inline on the calling thread.</summary>
    public class MvxAndroidMainThreadDispatcher : MvxMainThreadDispatcher
    {
        public static Action<Action> Post { get; set; }
        public static Func<bool> IsMainThread { get; set; }

        public override bool IsOnMainThread => IsMainThread?.Invoke() ?? true;

        public override bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            var post = Post;
            if (post == null || IsOnMainThread)
                Run(action, maskExceptions);
            else
                post(() => Run(action, maskExceptions));
            return true;
        }
    }

    /// <summary>The Android setup. On top of MvxSetup's order it registers IMvxAndroidGlobals and IMvxAndroidCurrentTopActivity
    /// (InitializePlatformServices), the presenter that places views for view models (CreateViewPresenter), the standard Android
    /// target bindings (FillDefaultTargetFactories), default binding names and the ViewStates "Visibility" converters.</summary>
    public abstract class MvxAndroidSetup : MvxSetup
    {
        protected Context ApplicationContext { get; private set; }

        public virtual void PlatformInitialize(Context applicationContext)
        {
            ApplicationContext = applicationContext;
        }

        protected override MvxMainThreadDispatcher CreateMainThreadDispatcher() => new MvxAndroidMainThreadDispatcher();

        protected override void InitializePlatformServices()
        {
            base.InitializePlatformServices();
            Mvx.IoCProvider.RegisterSingleton<IMvxAndroidGlobals>(new MvxAndroidGlobals(ApplicationContext, this));
            Mvx.IoCProvider.RegisterSingleton<IMvxAndroidCurrentTopActivity>(new MvxAndroidCurrentTopActivity());
        }

        /// <summary>Assemblies searched for activities and fragments: the setup's (the app's UI assembly) and every loaded one that builds on this one.</summary>
        protected virtual IEnumerable<Assembly> AndroidViewAssemblies
        {
            get
            {
                var platform = typeof(MvxAndroidSetup).Assembly;
                var referencing = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == platform.GetName().Name));
                return new[] { GetType().Assembly }.Concat(referencing).Distinct();
            }
        }

        protected override IMvxViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter(AndroidViewAssemblies);

        protected override void FillValueConverters(IMvxValueConverterRegistry registry)
        {
            base.FillValueConverters(registry);
            MvxAndroidBindingDefaults.FillValueConverters(registry);
        }

        protected override void FillDefaultTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            base.FillDefaultTargetFactories(registry);
            MvxAndroidBindingDefaults.FillTargetFactories(registry);
        }

        protected override void FillBindingNames(IMvxBindingNameRegistry registry)
        {
            MvxAndroidBindingDefaults.FillBindingNames(registry);
            base.FillBindingNames(registry);
        }
    }

    public abstract class MvxAndroidSetup<TApplication> : MvxAndroidSetup where TApplication : class, IMvxApplication
    {
        protected override IMvxApplication CreateApp() => Mvx.IoCProvider.IoCConstruct<TApplication>();
    }

    /// <summary>The one setup of the process. The application names its setup type (RegisterSetupType); without that, the only
    /// concrete MvxAndroidSetup in the loaded assemblies is used.</summary>
    public class MvxAndroidSetupSingleton : MvxSetupSingleton
    {
        private static Type _setupType;

        public static void RegisterSetupType<TSetup>() where TSetup : MvxAndroidSetup, new() => _setupType = typeof(TSetup);

        public static MvxAndroidSetupSingleton EnsureSingletonAvailable(Context applicationContext)
            => EnsureSingletonAvailable(() => new MvxAndroidSetupSingleton(), () =>
            {
                var setup = (MvxAndroidSetup)Activator.CreateInstance(_setupType ?? FindSetupType());
                setup.PlatformInitialize(applicationContext?.ApplicationContext ?? applicationContext);
                return setup;
            });

        private static Type FindSetupType()
        {
            var candidates = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                .Where(t => !t.IsAbstract && typeof(MvxAndroidSetup).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                .ToList();
            return candidates.Count == 1
                ? candidates[0]
                : throw new InvalidOperationException($"Cannot choose the Android setup: {candidates.Count} concrete MvxAndroidSetup types are loaded and none was registered");
        }
    }
}
