// Stand-in for MvvmCross's platform-independent setup: creates the container and core services, builds the app, fills the binding registries.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Plugin.Visibility;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Core
{
    /// <summary>
    /// Initialize() runs once, in this order:
    /// 1. the IoC container (MvxIoCProvider.Instance) with the core services: IMvxLogProvider, IMvxMainThreadDispatcher / IMvxMainThreadAsyncDispatcher,
    ///    IMvxMessenger (MvxMessengerHub), IMvxViewModelLoader, IMvxNavigationService, the target-binding factory registry,
    ///    the binding-name registry and the value-converter registry;
    /// 2. InitializeFirstChance();
    /// 3. InitializePlatformServices(), then the presenter from CreateViewPresenter() registered as IMvxViewPresenter;
    /// 4. CreateApp(), registered as IMvxApplication, then app.Initialize();
    /// 5. FillValueConverters, FillDefaultTargetFactories (platform), FillTargetFactories (app), FillBindingNames;
    /// 6. InitializeLastChance().
    /// The platform then starts the app with Mvx.IoCProvider.Resolve&lt;IMvxAppStart&gt;().Start().
    /// </summary>
    public abstract class MvxSetup
    {
        private readonly object _lock = new object();

        public static MvxSetup Instance { get; private set; }

        public bool IsInitialized { get; private set; }

        protected IMvxApplication App { get; private set; }

        public virtual void Initialize()
        {
            lock (_lock)
            {
                if (IsInitialized)
                    return;
                Instance = this;
                InitializeIoC();
                InitializeFirstChance();
                InitializePlatformServices();
                var presenter = CreateViewPresenter();
                if (presenter != null)
                    Mvx.IoCProvider.RegisterSingleton(presenter);
                App = CreateApp();
                Mvx.IoCProvider.RegisterSingleton(App);
                App.Initialize();
                FillValueConverters(Mvx.IoCProvider.Resolve<IMvxValueConverterRegistry>());
                var targets = Mvx.IoCProvider.Resolve<IMvxTargetBindingFactoryRegistry>();
                FillDefaultTargetFactories(targets);
                FillTargetFactories(targets);
                FillBindingNames(Mvx.IoCProvider.Resolve<IMvxBindingNameRegistry>());
                InitializeLastChance();
                IsInitialized = true;
            }
        }

        public void EnsureInitialized() => Initialize();

        protected virtual void InitializeIoC()
        {
            var ioc = MvxIoCProvider.Instance;
            ioc.RegisterSingleton(ioc);
            ioc.RegisterSingleton(CreateLogProvider());
            var dispatcher = CreateMainThreadDispatcher();
            ioc.RegisterSingleton<IMvxMainThreadDispatcher>(dispatcher);
            ioc.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(dispatcher);
            ioc.LazyConstructAndRegisterSingleton<IMvxMessenger, MvxMessengerHub>();
            ioc.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
            ioc.LazyConstructAndRegisterSingleton<IMvxNavigationService, MvxNavigationService>();
            var targets = new MvxTargetBindingFactoryRegistry();
            ioc.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(targets);
            ioc.RegisterSingleton<IMvxTargetBindingFactory>(targets);
            var names = new MvxBindingNameRegistry();
            ioc.RegisterSingleton<IMvxBindingNameRegistry>(names);
            ioc.RegisterSingleton<IMvxBindingNameLookup>(names);
            var converters = new MvxValueConverterRegistry();
            ioc.RegisterSingleton<IMvxValueConverterRegistry>(converters);
            ioc.RegisterSingleton<IMvxValueConverterLookup>(converters);
        }

        protected virtual IMvxLogProvider CreateLogProvider() => new MvxConsoleLogProvider();

        /// <summary>Override to marshal to a UI loop; the default runs actions inline.</summary>
        protected virtual MvxMainThreadDispatcher CreateMainThreadDispatcher() => new MvxMainThreadDispatcher();

        protected virtual void InitializeFirstChance() { }

        protected virtual void InitializePlatformServices() { }

        protected virtual IMvxViewPresenter CreateViewPresenter() => null;

        protected abstract IMvxApplication CreateApp();

        /// <summary>Assemblies scanned for value converters: the app's and the setup's (the UI project).</summary>
        protected virtual IEnumerable<Assembly> ValueConverterAssemblies
            => new[] { App?.GetType().Assembly, GetType().Assembly }.Where(a => a != null).Distinct();

        protected virtual void FillValueConverters(IMvxValueConverterRegistry registry)
        {
            registry.AddOrOverwrite("Visibility", new MvxVisibilityValueConverter());
            registry.AddOrOverwrite("InvertedVisibility", new MvxInvertedVisibilityValueConverter());
            foreach (var assembly in ValueConverterAssemblies)
                registry.AddOrOverwriteFrom(assembly);
        }

        /// <summary>The platform's standard target bindings; runs before FillTargetFactories so the app's registrations win on equal keys.</summary>
        protected virtual void FillDefaultTargetFactories(IMvxTargetBindingFactoryRegistry registry) { }

        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry) { }

        protected virtual void FillBindingNames(IMvxBindingNameRegistry registry) { }

        protected virtual void InitializeLastChance() { }
    }

    /// <summary>Holds one setup for the process so that every entry point (application, splash, any activity) initializes it once.</summary>
    public abstract class MvxSetupSingleton
    {
        private static readonly object Lock = new object();
        private static MvxSetupSingleton _instance;

        protected MvxSetup Setup { get; private set; }

        protected static TSingleton EnsureSingletonAvailable<TSingleton>(Func<TSingleton> create, Func<MvxSetup> createSetup)
            where TSingleton : MvxSetupSingleton
        {
            lock (Lock)
            {
                if (_instance is TSingleton existing)
                    return existing;
                var singleton = create();
                singleton.Setup = createSetup();
                _instance = singleton;
                return singleton;
            }
        }

        public virtual void EnsureInitialized() => Setup.Initialize();

        public virtual void InitializeAndMonitor() => EnsureInitialized();
    }
}

namespace MvvmCross.Views
{
    /// <summary>A view that shows a view model.</summary>
    public interface IMvxView
    {
        object DataContext { get; set; }
        IMvxViewModel ViewModel { get; set; }
    }
}

namespace MvvmCross.Binding.Attributes
{
    /// <summary>Marks a view member to be set to null when its bindings are cleared.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class MvxSetToNullAfterBindingAttribute : Attribute { }
}

namespace MvvmCross.Binding.Extensions
{
    using System.Collections;

    /// <summary>Helpers over non-generic item sources (used by list adapters).</summary>
    public static class MvxEnumerableExtensions
    {
        public static int Count(this IEnumerable items)
            => items switch { null => 0, ICollection c => c.Count, _ => items.Cast<object>().Count() };

        public static object ElementAt(this IEnumerable items, int position)
            => items switch { IList list => list[position], _ => items.Cast<object>().ElementAt(position) };

        public static int GetPosition(this IEnumerable items, object item)
        {
            var i = 0;
            foreach (var candidate in items ?? Array.Empty<object>())
            {
                if (Equals(candidate, item))
                    return i;
                i++;
            }
            return -1;
        }
    }
}
