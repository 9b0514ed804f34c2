// Stand-in for MvvmCross's binding targets: modes, value coercion, target-binding base classes, the reflection-based targets and the factory registry.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;

namespace MvvmCross.Binding
{
    public enum MvxBindingMode { Default, TwoWay, OneWay, OneTime, OneWayToSource }

    public static class MvxBindingConstant
    {
        /// <summary>Returned by a source step or converter when there is no value; the target then gets its type's default (or the fallback).</summary>
        public static readonly object UnsetValue = new object();
    }

    /// <summary>Fits a value to a property type: nulls become the type's default, strings/enums/numbers are converted where possible.</summary>
    public static class MvxValueCoercion
    {
        public static object Coerce(object value, Type type) => TryCoerce(value, type, out var result) ? result : value;

        public static bool TryCoerce(object value, Type type, out object result)
        {
            result = null;
            if (value == MvxBindingConstant.UnsetValue)
                return false;
            var underlying = Nullable.GetUnderlyingType(type);
            if (value == null)
            {
                result = type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
                return true;
            }
            if (type.IsInstanceOfType(value))
            {
                result = value;
                return true;
            }
            var target = underlying ?? type;
            try
            {
                if (target == typeof(string))
                    result = System.Convert.ToString(value, CultureInfo.CurrentCulture);
                else if (target.IsEnum && value is Enum && Enum.IsDefined(target, value.ToString()))
                    result = Enum.Parse(target, value.ToString());
                else if (target.IsEnum)
                    result = value is string s ? Enum.Parse(target, s, true) : Enum.ToObject(target, value);
                else if (value is Enum && (target.IsPrimitive || target == typeof(decimal)))
                    result = System.Convert.ChangeType(System.Convert.ToInt64(value), target, CultureInfo.InvariantCulture);
                else if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                    result = System.Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
                else
                    return false;
                return true;
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                return false;
            }
        }
    }

    /// <summary>Subscribes a callback to any event, whatever its delegate type; the callback gets the event's last argument (or null).</summary>
    public static class MvxEventSubscriber
    {
        public static IDisposable Subscribe(object target, EventInfo eventInfo, Action<object> callback)
        {
            var invoke = eventInfo.EventHandlerType.GetMethod("Invoke");
            var parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            Expression argument = parameters.Length == 0 ? Expression.Constant(null) : Expression.Convert(parameters[^1], typeof(object));
            Expression body = Expression.Invoke(Expression.Constant(callback), argument);
            if (invoke.ReturnType != typeof(void))
                body = Expression.Block(body, Expression.Default(invoke.ReturnType));
            var handler = Expression.Lambda(eventInfo.EventHandlerType, body, parameters).Compile();
            eventInfo.AddEventHandler(target, handler);
            return new Unsubscriber(() => eventInfo.RemoveEventHandler(target, handler));
        }

        private sealed class Unsubscriber : IDisposable
        {
            private Action _remove;
            public Unsubscriber(Action remove) { _remove = remove; }
            public void Dispose() { _remove?.Invoke(); _remove = null; }
        }
    }
}

namespace MvvmCross.Binding.Bindings.Target
{
    public class MvxTargetChangedEventArgs : EventArgs
    {
        public MvxTargetChangedEventArgs(object value) { Value = value; }
        public object Value { get; }
    }

    public interface IMvxTargetBinding : IDisposable
    {
        Type TargetType { get; }
        MvxBindingMode DefaultMode { get; }
        void SetValue(object value);
        void SubscribeToEvents();
        event EventHandler<MvxTargetChangedEventArgs> ValueChanged;
    }

    public abstract class MvxTargetBinding : IMvxTargetBinding
    {
        /// <summary>
        /// The target is held by a strong reference here, so a binding keeps its view alive for as
        /// long as the binding lives. MvvmCross's MvxTargetBinding keeps the target in a
        /// WeakReference instead, so Target can turn null once the view is collected.
        /// </summary>
        protected MvxTargetBinding(object target) { Target = target; }

        protected object Target { get; }

        public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;
        public abstract Type TargetType { get; }

        public abstract void SetValue(object value);
        public virtual void SubscribeToEvents() { }

        public event EventHandler<MvxTargetChangedEventArgs> ValueChanged;

        protected virtual void FireValueChanged(object newValue) => ValueChanged?.Invoke(this, new MvxTargetChangedEventArgs(newValue));

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing) { }
    }

    /// <summary>Typed convenience base: SetValue casts the target and the value.</summary>
    public abstract class MvxTargetBinding<TTarget, TValue> : MvxTargetBinding where TTarget : class
    {
        protected MvxTargetBinding(TTarget target) : base(target) { }

        protected new TTarget Target => (TTarget)base.Target;
        public override Type TargetType => typeof(TValue);

        public override void SetValue(object value)
        {
            if (Target != null)
                SetValue((TValue)MvxValueCoercion.Coerce(value, typeof(TValue)));
        }

        protected abstract void SetValue(TValue value);

        protected void FireValueChanged(TValue newValue) => base.FireValueChanged(newValue);
    }

    /// <summary>Sets one property of the target through reflection (or through SetValueImpl in subclasses).</summary>
    public class MvxPropertyInfoTargetBinding : MvxTargetBinding
    {
        public MvxPropertyInfoTargetBinding(object target, PropertyInfo targetPropertyInfo) : base(target)
        {
            TargetPropertyInfo = targetPropertyInfo;
        }

        public PropertyInfo TargetPropertyInfo { get; }

        public override Type TargetType => TargetPropertyInfo?.PropertyType ?? typeof(object);

        public override void SetValue(object value)
        {
            if (Target != null)
                SetValueImpl(Target, MvxValueCoercion.Coerce(value, TargetType));
        }

        protected virtual void SetValueImpl(object target, object value) => TargetPropertyInfo?.SetValue(target, value);
    }

    public class MvxPropertyInfoTargetBinding<TView> : MvxPropertyInfoTargetBinding where TView : class
    {
        public MvxPropertyInfoTargetBinding(object target, PropertyInfo targetPropertyInfo) : base(target, targetPropertyInfo) { }

        protected TView View => Target as TView;
    }

    /// <summary>A property with a matching "{Name}Changed" event (or a target raising INotifyPropertyChanged for it): two-way by default.</summary>
    public class MvxWithEventPropertyInfoTargetBinding : MvxPropertyInfoTargetBinding
    {
        private IDisposable _subscription;
        private readonly EventInfo _changedEvent;

        public MvxWithEventPropertyInfoTargetBinding(object target, PropertyInfo targetPropertyInfo, EventInfo changedEvent) : base(target, targetPropertyInfo)
        {
            _changedEvent = changedEvent;
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        public override void SubscribeToEvents()
        {
            if (Target == null || _subscription != null)
                return;
            if (_changedEvent != null)
                _subscription = MvxEventSubscriber.Subscribe(Target, _changedEvent, _ => FireValueChanged(TargetPropertyInfo.GetValue(Target)));
            else if (Target is INotifyPropertyChanged notifying)
            {
                PropertyChangedEventHandler handler = (s, e) =>
                {
                    if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == TargetPropertyInfo.Name)
                        FireValueChanged(TargetPropertyInfo.GetValue(Target));
                };
                notifying.PropertyChanged += handler;
                _subscription = new Unsubscribe(() => notifying.PropertyChanged -= handler);
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                _subscription?.Dispose();
                _subscription = null;
            }
            base.Dispose(isDisposing);
        }

        private sealed class Unsubscribe : IDisposable
        {
            private readonly Action _action;
            public Unsubscribe(Action action) { _action = action; }
            public void Dispose() => _action();
        }
    }

    /// <summary>Binds an ICommand to an event of the target: raising the event executes the command when it can execute.</summary>
    public class MvxEventCommandTargetBinding : MvxTargetBinding
    {
        private readonly EventInfo _event;
        private IDisposable _subscription;
        private ICommand _command;

        public MvxEventCommandTargetBinding(object target, EventInfo targetEvent) : base(target)
        {
            _event = targetEvent;
        }

        public override Type TargetType => typeof(ICommand);
        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public override void SetValue(object value) => _command = value as ICommand;

        public override void SubscribeToEvents()
        {
            if (Target != null && _subscription == null)
                _subscription = MvxEventSubscriber.Subscribe(Target, _event, _ => Fire());
        }

        private void Fire()
        {
            var command = _command;
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                _subscription?.Dispose();
                _subscription = null;
            }
            base.Dispose(isDisposing);
        }
    }
}

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public class MvxTypeAndNamePair
    {
        public MvxTypeAndNamePair(Type type, string name) { Type = type; Name = name; }
        public Type Type { get; }
        public string Name { get; }
    }

    /// <summary>A factory for target bindings of the (type, name) pairs it lists. Platforms register their own through RegisterFactory.</summary>
    public interface IMvxPluginTargetBindingFactory
    {
        IEnumerable<MvxTypeAndNamePair> SupportedTypes { get; }
        IMvxTargetBinding CreateBinding(object target, string targetName);
    }

    public interface IMvxTargetBindingFactory
    {
        IMvxTargetBinding CreateBinding(object target, string targetName);
    }

    public interface IMvxTargetBindingFactoryRegistry : IMvxTargetBindingFactory
    {
        void RegisterFactory(IMvxPluginTargetBindingFactory factory);
        void RegisterCustomBindingFactory<TView>(string customName, Func<TView, IMvxTargetBinding> creator) where TView : class;
        void RegisterPropertyInfoBindingFactory(Type bindingType, Type targetType, string targetName);
    }

    public class MvxCustomBindingFactory<TTarget> : IMvxPluginTargetBindingFactory where TTarget : class
    {
        private readonly string _name;
        private readonly Func<TTarget, IMvxTargetBinding> _creator;

        public MvxCustomBindingFactory(string name, Func<TTarget, IMvxTargetBinding> creator)
        {
            _name = name;
            _creator = creator;
        }

        public IEnumerable<MvxTypeAndNamePair> SupportedTypes => new[] { new MvxTypeAndNamePair(typeof(TTarget), _name) };

        public IMvxTargetBinding CreateBinding(object target, string targetName) => target is TTarget typed ? _creator(typed) : null;
    }

    /// <summary>Creates bindingType(target, PropertyInfo of targetName on the target's type).</summary>
    public class MvxSimplePropertyInfoTargetBindingFactory : IMvxPluginTargetBindingFactory
    {
        private readonly Type _bindingType;
        private readonly Type _targetType;
        private readonly string _name;

        public MvxSimplePropertyInfoTargetBindingFactory(Type bindingType, Type targetType, string name)
        {
            _bindingType = bindingType;
            _targetType = targetType;
            _name = name;
        }

        public IEnumerable<MvxTypeAndNamePair> SupportedTypes => new[] { new MvxTypeAndNamePair(_targetType, _name) };

        public IMvxTargetBinding CreateBinding(object target, string targetName)
            => (IMvxTargetBinding)Activator.CreateInstance(_bindingType, target, MvxTargetBindingFactoryRegistry.FindProperty(target.GetType(), targetName));
    }

    /// <summary>Finds the target binding for (target, name): the registered factory for the most derived matching type, else a public
    /// property of that name (two-way when a "{Name}Changed" event exists), else a public event of that name bound to a command.</summary>
    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly List<(MvxTypeAndNamePair Key, IMvxPluginTargetBindingFactory Factory)> _factories = new List<(MvxTypeAndNamePair, IMvxPluginTargetBindingFactory)>();

        public void RegisterFactory(IMvxPluginTargetBindingFactory factory)
        {
            lock (_factories)
                foreach (var pair in factory.SupportedTypes)
                {
                    _factories.RemoveAll(f => f.Key.Type == pair.Type && f.Key.Name == pair.Name);
                    _factories.Add((pair, factory));
                }
        }

        public void RegisterCustomBindingFactory<TView>(string customName, Func<TView, IMvxTargetBinding> creator) where TView : class
            => RegisterFactory(new MvxCustomBindingFactory<TView>(customName, creator));

        public void RegisterPropertyInfoBindingFactory(Type bindingType, Type targetType, string targetName)
            => RegisterFactory(new MvxSimplePropertyInfoTargetBindingFactory(bindingType, targetType, targetName));

        public IMvxTargetBinding CreateBinding(object target, string targetName)
        {
            if (target == null || string.IsNullOrEmpty(targetName))
                return null;
            var type = target.GetType();
            IMvxPluginTargetBindingFactory best = null;
            Type bestType = null;
            lock (_factories)
                foreach (var (key, factory) in _factories)
                    if (key.Name == targetName && key.Type.IsAssignableFrom(type) && (bestType == null || bestType.IsAssignableFrom(key.Type)))
                    {
                        best = factory;
                        bestType = key.Type;
                    }
            var binding = best?.CreateBinding(target, targetName);
            return binding ?? CreateReflectionBinding(target, targetName);
        }

        protected virtual IMvxTargetBinding CreateReflectionBinding(object target, string targetName)
        {
            var type = target.GetType();
            var property = FindProperty(type, targetName);
            if (property != null && property.CanWrite)
            {
                var changed = type.GetEvent(targetName + "Changed", BindingFlags.Public | BindingFlags.Instance);
                if (changed != null || target is INotifyPropertyChanged)
                    return new MvxWithEventPropertyInfoTargetBinding(target, property, changed);
                return new MvxPropertyInfoTargetBinding(target, property);
            }
            var targetEvent = type.GetEvent(targetName, BindingFlags.Public | BindingFlags.Instance);
            return targetEvent != null ? new MvxEventCommandTargetBinding(target, targetEvent) : null;
        }

        /// <summary>The public instance property of that name, taking the most derived declaration when a property is hidden with 'new'.</summary>
        public static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                    return property;
            }
            return type.GetInterfaces().Select(i => i.GetProperty(name)).FirstOrDefault(p => p != null);
        }
    }
}
