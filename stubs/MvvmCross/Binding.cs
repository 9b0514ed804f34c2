// Stand-in for MvvmCross's data binding: source paths that follow PropertyChanged, full bindings, binding contexts and the fluent binding set API.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;

namespace MvvmCross.Binding.Bindings
{
    public interface IMvxBinding : IDisposable
    {
    }

    /// <summary>A binding whose source object can be changed (the binding context sets it to its DataContext).</summary>
    public interface IMvxUpdateableBinding : IMvxBinding
    {
        object DataContext { get; set; }
    }

    /// <summary>Watches a dotted member path ("Challenge.Title") from a root object, subscribing to PropertyChanged at every step;
    /// Changed fires whenever any step changes. An empty path is the root itself.</summary>
    public sealed class MvxSourcePath : IDisposable
    {
        private readonly string[] _steps;
        private readonly List<(INotifyPropertyChanged Source, PropertyChangedEventHandler Handler)> _subscriptions = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        private object _root;

        public MvxSourcePath(string path)
        {
            // The path is split on dots only and FindMember skips indexed properties, so a step
            // such as Items[0] is looked up as a member with that exact name, is not found, and
            // the value reads as UnsetValue. This differs from MvvmCross, whose source paths
            // accept indexer steps.
            _steps = string.IsNullOrEmpty(path) || path == "." ? Array.Empty<string>() : path.Split('.');
        }

        public event EventHandler Changed;

        public object Root
        {
            get => _root;
            set { _root = value; Resubscribe(); }
        }

        private void Resubscribe()
        {
            Unsubscribe();
            var current = _root;
            for (var i = 0; i < _steps.Length && current != null; i++)
            {
                if (current is INotifyPropertyChanged notifying)
                {
                    var step = _steps[i];
                    PropertyChangedEventHandler handler = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == step)
                        {
                            Resubscribe();
                            Changed?.Invoke(this, EventArgs.Empty);
                        }
                    };
                    notifying.PropertyChanged += handler;
                    _subscriptions.Add((notifying, handler));
                }
                if (i < _steps.Length - 1 && !TryGet(current, _steps[i], out current))
                    break;
            }
        }

        private void Unsubscribe()
        {
            foreach (var (source, handler) in _subscriptions)
                source.PropertyChanged -= handler;
            _subscriptions.Clear();
        }

        /// <summary>The value at the end of the path, or UnsetValue when a step is null or missing.</summary>
        public object GetValue()
        {
            var current = _root;
            if (current == null)
                return MvxBindingConstant.UnsetValue;
            foreach (var step in _steps)
                if (current == null || !TryGet(current, step, out current))
                    return MvxBindingConstant.UnsetValue;
            return current;
        }

        /// <summary>The type of the last step's member (object when unknown).</summary>
        public Type LeafType
        {
            get
            {
                var owner = Owner();
                if (_steps.Length == 0 || owner == null)
                    return _root?.GetType() ?? typeof(object);
                var member = FindMember(owner.GetType(), _steps[^1]);
                return (member as PropertyInfo)?.PropertyType ?? (member as FieldInfo)?.FieldType ?? typeof(object);
            }
        }

        /// <summary>Writes the last step; false when the path cannot be written.</summary>
        public bool TrySetValue(object value)
        {
            var owner = Owner();
            if (_steps.Length == 0 || owner == null)
                return false;
            switch (FindMember(owner.GetType(), _steps[^1]))
            {
                case PropertyInfo p when p.CanWrite && p.SetMethod != null:
                    p.SetValue(owner, MvxValueCoercion.Coerce(value, p.PropertyType));
                    return true;
                case FieldInfo f when !f.IsInitOnly:
                    f.SetValue(owner, MvxValueCoercion.Coerce(value, f.FieldType));
                    return true;
                default:
                    return false;
            }
        }

        private object Owner()
        {
            var current = _root;
            for (var i = 0; i < _steps.Length - 1; i++)
                if (current == null || !TryGet(current, _steps[i], out current))
                    return null;
            return current;
        }

        private static bool TryGet(object source, string name, out object value)
        {
            value = null;
            switch (FindMember(source.GetType(), name))
            {
                case PropertyInfo p: value = p.GetValue(source); return true;
                case FieldInfo f: value = f.GetValue(source); return true;
                default: return false;
            }
        }

        private static MemberInfo FindMember(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperty(name, flags);
                if (property != null && property.GetIndexParameters().Length == 0 && property.GetMethod != null)
                    return property;
                var field = t.GetField(name, flags);
                if (field != null)
                    return field;
            }
            return null;
        }

        public void Dispose() => Unsubscribe();
    }

    public class MvxBindingDescription
    {
        public string TargetName { get; set; }
        public string SourcePath { get; set; }
        public IMvxValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object FallbackValue { get; set; }
        public bool HasCommandParameter { get; set; }
        public object CommandParameter { get; set; }
        public MvxBindingMode Mode { get; set; }
    }

    /// <summary>Connects a source path to a target binding. Source values (converted) go to the target through the main-thread
    /// dispatcher; in TwoWay / OneWayToSource mode target changes (converted back) are written to the source's last step.</summary>
    public class MvxFullBinding : IMvxUpdateableBinding
    {
        private readonly MvxBindingDescription _description;
        private readonly IMvxTargetBinding _target;
        private readonly MvxSourcePath _source;
        private readonly MvxBindingMode _mode;
        private object _dataContext;
        private bool _updatingSource;
        private bool _updatingTarget;
        private bool _disposed;

        public MvxFullBinding(MvxBindingDescription description, IMvxTargetBinding target)
        {
            _description = description;
            _target = target;
            _mode = description.Mode == MvxBindingMode.Default ? target.DefaultMode : description.Mode;
            _source = new MvxSourcePath(description.SourcePath);
            if (_mode == MvxBindingMode.OneWay || _mode == MvxBindingMode.TwoWay)
                _source.Changed += (s, e) => UpdateTarget();
            if (_mode == MvxBindingMode.TwoWay || _mode == MvxBindingMode.OneWayToSource)
                _target.ValueChanged += OnTargetValueChanged;
            _target.SubscribeToEvents();
        }

        public object DataContext
        {
            get => _dataContext;
            set
            {
                if (_disposed)
                    return;
                _dataContext = value;
                _source.Root = value;
                if (_mode != MvxBindingMode.OneWayToSource)
                    UpdateTarget();
            }
        }

        private void UpdateTarget()
        {
            if (_disposed || _updatingSource)
                return;
            var value = ConvertedSourceValue();
            MvxMainThreadDispatcher.Current.RequestMainThreadAction(() =>
            {
                if (_disposed)
                    return;
                // The target's change events raised by this very update are not written back to the source.
                _updatingTarget = true;
                try { _target.SetValue(value); }
                catch (Exception e) { Console.Error.WriteLine($"[mvx] binding {_description.SourcePath} -> {_description.TargetName} failed to set target: {e.GetBaseException().Message}"); }
                finally { _updatingTarget = false; }
            });
        }

        private object ConvertedSourceValue()
        {
            object value;
            try
            {
                value = _source.GetValue();
                if (value != MvxBindingConstant.UnsetValue && _description.Converter != null)
                    value = _description.Converter.Convert(value, _target.TargetType, _description.ConverterParameter, CultureInfo.CurrentUICulture);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"[mvx] binding {_description.SourcePath} -> {_description.TargetName} failed to read source: {e.GetBaseException().Message}");
                value = MvxBindingConstant.UnsetValue;
            }
            if (value == MvxBindingConstant.UnsetValue)
                value = _description.FallbackValue ?? (_target.TargetType.IsValueType ? Activator.CreateInstance(_target.TargetType) : null);
            if (_description.HasCommandParameter && value is ICommand command)
                value = new MvxWrappingCommand(command, _description.CommandParameter);
            return value;
        }

        private void OnTargetValueChanged(object sender, MvxTargetChangedEventArgs e)
        {
            if (_disposed || _dataContext == null || _updatingTarget)
                return;
            try
            {
                var value = e.Value;
                if (_description.Converter != null)
                    value = _description.Converter.ConvertBack(value, _source.LeafType, _description.ConverterParameter, CultureInfo.CurrentUICulture);
                if (value == MvxBindingConstant.UnsetValue)
                    return;
                _updatingSource = true;
                _source.TrySetValue(value);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"[mvx] binding {_description.TargetName} -> {_description.SourcePath} failed to set source: {ex.GetBaseException().Message}");
            }
            finally
            {
                _updatingSource = false;
            }
        }

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            _target.ValueChanged -= OnTargetValueChanged;
            _source.Dispose();
            _target.Dispose();
        }
    }

    /// <summary>Passes a fixed parameter to the wrapped command (the CommandParameter(...) of a binding).</summary>
    public class MvxWrappingCommand : ICommand
    {
        private readonly ICommand _wrapped;
        private readonly object _parameter;

        public MvxWrappingCommand(ICommand wrapped, object parameter)
        {
            _wrapped = wrapped;
            _parameter = parameter;
        }

        public event EventHandler CanExecuteChanged
        {
            add => _wrapped.CanExecuteChanged += value;
            remove => _wrapped.CanExecuteChanged -= value;
        }

        public bool CanExecute(object parameter) => _wrapped.CanExecute(_parameter);
        public void Execute(object parameter) => _wrapped.Execute(_parameter);
    }
}

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxDataConsumer
    {
        object DataContext { get; set; }
    }

    public interface IMvxBindingContext : IMvxDataConsumer
    {
        event EventHandler DataContextChanged;
        void DelayBind(Action action);
        void RegisterBinding(object target, IMvxUpdateableBinding binding);
        void ClearBindings(object target);
        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    /// <summary>Holds the bindings of a view. Setting DataContext re-points every binding to the new source; actions passed to
    /// DelayBind run when a DataContext is first available (at once if it already is).</summary>
    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<(object Target, IMvxUpdateableBinding Binding)> _bindings = new List<(object, IMvxUpdateableBinding)>();
        private readonly List<Action> _delayedActions = new List<Action>();
        private object _dataContext;

        public MvxBindingContext() { }
        public MvxBindingContext(object dataContext) { _dataContext = dataContext; }

        public event EventHandler DataContextChanged;

        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                foreach (var (_, binding) in _bindings.ToList())
                    binding.DataContext = value;
                RunDelayedActions();
                DataContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public virtual void DelayBind(Action action)
        {
            _delayedActions.Add(action);
            RunDelayedActions();
        }

        private void RunDelayedActions()
        {
            if (_dataContext == null || _delayedActions.Count == 0)
                return;
            var actions = _delayedActions.ToList();
            _delayedActions.Clear();
            foreach (var action in actions)
                action();
        }

        public virtual void RegisterBinding(object target, IMvxUpdateableBinding binding)
        {
            _bindings.Add((target, binding));
            binding.DataContext = _dataContext;
        }

        public virtual void ClearBindings(object target)
        {
            foreach (var entry in _bindings.Where(b => ReferenceEquals(b.Target, target)).ToList())
            {
                entry.Binding.Dispose();
                _bindings.Remove(entry);
            }
        }

        public virtual void ClearAllBindings()
        {
            foreach (var (_, binding) in _bindings)
                binding.Dispose();
            _bindings.Clear();
        }
    }

    public interface IMvxBindingNameRegistry
    {
        void AddOrOverwrite(Type type, string name);
        void AddOrOverwrite<T>(Expression<Func<T, object>> nameExpression);
    }

    public interface IMvxBindingNameLookup
    {
        string DefaultFor(Type type);
    }

    /// <summary>Default target names by view type; lookup takes the most derived registered type (base classes, then interfaces).</summary>
    public class MvxBindingNameRegistry : IMvxBindingNameRegistry, IMvxBindingNameLookup
    {
        private readonly Dictionary<Type, string> _names = new Dictionary<Type, string>();

        public void AddOrOverwrite(Type type, string name)
        {
            lock (_names)
                _names[type] = name;
        }

        public void AddOrOverwrite<T>(Expression<Func<T, object>> nameExpression) => AddOrOverwrite(typeof(T), MvxBindingExpression.MemberPath(nameExpression));

        public string DefaultFor(Type type)
        {
            lock (_names)
            {
                for (var t = type; t != null; t = t.BaseType)
                    if (_names.TryGetValue(t, out var name))
                        return name;
                return type.GetInterfaces().Select(i => _names.TryGetValue(i, out var n) ? n : null).FirstOrDefault(n => n != null);
            }
        }
    }

    public static class MvxBindingExpression
    {
        /// <summary>"A.B.C" for x => x.A.B.C (casts ignored); "" for x => x.</summary>
        public static string MemberPath(LambdaExpression expression)
        {
            var names = new List<string>();
            var body = expression.Body;
            while (true)
            {
                switch (body)
                {
                    case UnaryExpression unary when unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked || unary.NodeType == ExpressionType.TypeAs:
                        body = unary.Operand;
                        continue;
                    case MemberExpression member:
                        names.Insert(0, member.Member.Name);
                        body = member.Expression;
                        if (body == null)
                            throw new ArgumentException($"Binding expression {expression} must start at its parameter");
                        continue;
                    case ParameterExpression:
                        return string.Join(".", names);
                    default:
                        throw new ArgumentException($"Unsupported binding expression {expression}");
                }
            }
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TOwner, TSource> CreateBindingSet<TOwner, TSource>(this TOwner owner)
            where TOwner : class, IMvxBindingContextOwner
            => new MvxFluentBindingDescriptionSet<TOwner, TSource>(owner);

        public static void DelayBind(this IMvxBindingContextOwner owner, Action action) => owner.BindingContext.DelayBind(action);

        public static void ClearAllBindings(this IMvxBindingContextOwner owner) => owner.BindingContext?.ClearAllBindings();

        public static void ClearBindings(this IMvxBindingContextOwner owner, object target) => owner.BindingContext?.ClearBindings(target);
    }

    /// <summary>Collects bindings for one owner's context; Apply creates them.</summary>
    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource> : IDisposable
        where TOwningTarget : class, IMvxBindingContextOwner
    {
        private readonly TOwningTarget _owner;
        private readonly List<IMvxApplicable> _descriptions = new List<IMvxApplicable>();

        public MvxFluentBindingDescriptionSet(TOwningTarget owner) { _owner = owner; }

        public MvxFluentBindingDescription<TOwningTarget, TSource> Bind() => Bind(_owner);

        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget) where TChildTarget : class
        {
            var description = new MvxFluentBindingDescription<TChildTarget, TSource>(_owner, childTarget);
            _descriptions.Add(description);
            return description;
        }

        public void Apply()
        {
            foreach (var description in _descriptions)
                description.Apply();
            _descriptions.Clear();
        }

        public void Dispose() => Apply();
    }

    public interface IMvxApplicable
    {
        void Apply();
    }

    /// <summary>One binding: For (target name), To (source path), converter, command parameter, mode. Apply builds it once.</summary>
    public class MvxFluentBindingDescription<TTarget, TSource> : IMvxApplicable where TTarget : class
    {
        private readonly IMvxBindingContextOwner _owner;
        private readonly TTarget _target;
        private readonly MvxBindingDescription _description = new MvxBindingDescription { SourcePath = "" };
        private string _converterName;
        private bool _applied;

        public MvxFluentBindingDescription(IMvxBindingContextOwner owner, TTarget target)
        {
            _owner = owner;
            _target = target;
        }

        // The chained form `.Bind(a).To(..).Bind(b).To(..).Apply()`: each Bind applies the description before it.
        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget) where TChildTarget : class
        {
            Apply();
            return new MvxFluentBindingDescription<TChildTarget, TSource>(_owner, childTarget);
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName) { _description.TargetName = targetPropertyName; return this; }
        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetPropertyPath) => For(MvxBindingExpression.MemberPath(targetPropertyPath));

        public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePropertyPath) { _description.SourcePath = sourcePropertyPath ?? ""; return this; }
        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty) => To(MvxBindingExpression.MemberPath(sourceProperty));

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(IMvxValueConverter converter, object converterParameter = null)
        {
            _description.Converter = converter;
            _description.ConverterParameter = converterParameter;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion<TValueConverter>(object converterParameter = null)
            where TValueConverter : IMvxValueConverter, new()
            => WithConversion(new TValueConverter(), converterParameter);

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(string converterName, object converterParameter = null)
        {
            _converterName = converterName;
            _description.ConverterParameter = converterParameter;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithFallback(object fallback) { _description.FallbackValue = fallback; return this; }

        public MvxFluentBindingDescription<TTarget, TSource> CommandParameter(object parameter)
        {
            _description.HasCommandParameter = true;
            _description.CommandParameter = parameter;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> Mode(MvxBindingMode mode) { _description.Mode = mode; return this; }
        public MvxFluentBindingDescription<TTarget, TSource> OneWay() => Mode(MvxBindingMode.OneWay);
        public MvxFluentBindingDescription<TTarget, TSource> TwoWay() => Mode(MvxBindingMode.TwoWay);
        public MvxFluentBindingDescription<TTarget, TSource> OneTime() => Mode(MvxBindingMode.OneTime);
        public MvxFluentBindingDescription<TTarget, TSource> OneWayToSource() => Mode(MvxBindingMode.OneWayToSource);

        public void Apply()
        {
            if (_applied)
                return;
            _applied = true;
            if (_target == null)
            {
                Console.Error.WriteLine($"[mvx] binding to {_description.SourcePath} skipped: target {typeof(TTarget).Name} is null");
                return;
            }
            var ioc = Mvx.IoCProvider;
            if (_description.TargetName == null && ioc.TryResolve<IMvxBindingNameLookup>(out var names))
                _description.TargetName = names.DefaultFor(_target.GetType());
            if (_converterName != null)
            {
                _description.Converter = ioc.TryResolve<IMvxValueConverterLookup>(out var converters) ? converters.Find(_converterName) : null;
                if (_description.Converter == null)
                    Console.Error.WriteLine($"[mvx] value converter '{_converterName}' not found");
            }
            var factory = ioc.TryResolve<IMvxTargetBindingFactory>(out var registered) ? registered : new MvxTargetBindingFactoryRegistry();
            var targetBinding = factory.CreateBinding(_target, _description.TargetName);
            if (targetBinding == null)
            {
                Console.Error.WriteLine($"[mvx] no target binding for {_target.GetType().Name}.{_description.TargetName ?? "(no default name)"}");
                return;
            }
            _owner.BindingContext.RegisterBinding(_target, new MvxFullBinding(_description, targetBinding));
        }
    }
}
