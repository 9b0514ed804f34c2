// Stand-in for MvvmCross's IoC container: Mvx.IoCProvider with type, singleton and lazy-singleton registrations and constructor injection.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        public static IMvxIoCProvider IoCProvider => MvxIoCProvider.Instance;
    }
}

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        bool CanResolve<T>() where T : class;
        bool CanResolve(Type type);
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        bool TryResolve<T>(out T resolved) where T : class;
        bool TryResolve(Type type, out object resolved);
        T GetSingleton<T>() where T : class;
        T Create<T>() where T : class;

        void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;
        void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class;
        void RegisterType(Type tFrom, Type tTo);
        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;
        void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class;
        void RegisterSingleton(Type tInterface, object theObject);

        void ConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
        void LazyConstructAndRegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class;

        T IoCConstruct<T>() where T : class;
        object IoCConstruct(Type type);
    }

    /// <summary>The container. Registrations map a requested type to a resolver; later registrations replace earlier ones.</summary>
    public class MvxIoCProvider : IMvxIoCProvider
    {
        private static MvxIoCProvider _instance;
        private static readonly object InstanceLock = new object();
        private readonly ConcurrentDictionary<Type, Func<object>> _resolvers = new ConcurrentDictionary<Type, Func<object>>();

        public static IMvxIoCProvider Instance
        {
            get
            {
                if (_instance == null)
                    lock (InstanceLock)
                        _instance ??= new MvxIoCProvider();
                return _instance;
            }
        }

        /// <summary>Creates a fresh container (used by setup and tests).</summary>
        public static IMvxIoCProvider Initialize()
        {
            // Always replaces the container and drops every registration made so far. Real
            // MvvmCross returns the existing provider when one is already initialized.
            lock (InstanceLock)
                _instance = new MvxIoCProvider();
            return _instance;
        }

        public bool CanResolve<T>() where T : class => CanResolve(typeof(T));
        public bool CanResolve(Type type) => _resolvers.ContainsKey(type);

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            if (!_resolvers.TryGetValue(type, out var resolver))
                throw new MvxIoCResolveException($"Failed to resolve type {type.FullName}");
            return resolver();
        }

        public bool TryResolve<T>(out T resolved) where T : class
        {
            var ok = TryResolve(typeof(T), out var obj);
            resolved = obj as T;
            return ok;
        }

        public bool TryResolve(Type type, out object resolved)
        {
            resolved = null;
            if (!_resolvers.TryGetValue(type, out var resolver))
                return false;
            resolved = resolver();
            return true;
        }

        /// <summary>
        /// GetSingleton and Create both resolve whatever is registered here, so either call gives a
        /// new object for a type registration and the shared one for a singleton. Real MvvmCross
        /// allows GetSingleton only for singleton registrations and Create only for dynamic ones,
        /// and fails otherwise.
        /// </summary>
        public T GetSingleton<T>() where T : class => Resolve<T>();
        public T Create<T>() where T : class => Resolve<T>();

        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom => RegisterType(typeof(TFrom), typeof(TTo));
        public void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class => _resolvers[typeof(TInterface)] = () => constructor();
        public void RegisterType(Type tFrom, Type tTo) => _resolvers[tFrom] = () => IoCConstruct(tTo);

        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class => RegisterSingleton(typeof(TInterface), theObject);
        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class => RegisterLazy(typeof(TInterface), () => theConstructor());
        public void RegisterSingleton(Type tInterface, object theObject) => _resolvers[tInterface] = () => theObject;

        public void ConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => RegisterSingleton(typeof(TInterface), IoCConstruct(typeof(TType)));

        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => RegisterLazy(typeof(TInterface), () => IoCConstruct(typeof(TType)));

        public void LazyConstructAndRegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
            => RegisterLazy(typeof(TInterface), () => constructor());

        private void RegisterLazy(Type type, Func<object> create)
        {
            var lazy = new Lazy<object>(create, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
            _resolvers[type] = () => lazy.Value;
        }

        public T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        /// <summary>Builds an instance through the public constructor with the most parameters that can all be resolved (or have defaults).</summary>
        public object IoCConstruct(Type type)
        {
            var ctors = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length);
            foreach (var ctor in ctors)
            {
                var parameters = ctor.GetParameters();
                if (!parameters.All(p => CanResolve(p.ParameterType) || p.HasDefaultValue))
                    continue;
                var args = parameters.Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue).ToArray();
                try
                {
                    return ctor.Invoke(args);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            var missing = type.GetConstructors().OrderBy(c => c.GetParameters().Length).FirstOrDefault()?
                .GetParameters().Where(p => !CanResolve(p.ParameterType)).Select(p => p.ParameterType.Name);
            throw new MvxIoCResolveException($"Failed to construct {type.FullName}: cannot resolve {string.Join(", ", missing ?? Enumerable.Empty<string>())}");
        }
    }

    public class MvxIoCResolveException : Exception
    {
        public MvxIoCResolveException(string message) : base(message) { }
    }

    /// <summary>Injects resolvable public settable interface properties of an object (the app only constructs it).</summary>
    public class MvxPropertyInjector
    {
        public virtual void Inject(object target)
        {
            foreach (var property in target.GetType().GetProperties().Where(p => p.CanWrite && p.PropertyType.IsInterface))
                if (Mvx.IoCProvider.TryResolve(property.PropertyType, out var value))
                    property.SetValue(target, value);
        }
    }
}
