// Stand-in for MvvmCross's Android binding layer: the Android binding context, BindingInflate, the standard Android target bindings and the ViewStates visibility converters.
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.DroidX;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.Target;
using MvvmCross.Plugin.Visibility;
using MvvmCross.UI;

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    /// <summary>Something that can hand out the LayoutInflater its views are inflated with (an activity, a fragment).</summary>
    public interface IMvxLayoutInflaterHolder
    {
        LayoutInflater LayoutInflater { get; }
    }

    public interface IMvxAndroidBindingContext : IMvxBindingContext, IMvxLayoutInflaterHolder
    {
        IMvxLayoutInflaterHolder LayoutInflaterHolder { get; set; }
        View BindingInflate(int resourceId, ViewGroup viewGroup);
        View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot);
    }

    /// <summary>A binding context that also inflates layouts: through the holder's inflater, or one made from the Android context.
    /// A view's MvxBind attribute ("Target Source[, Converter=Name[, ConverterParameter=Value]]; ...") is bound in this context.</summary>
    public class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
    {
        private readonly Context _droidContext;

        public MvxAndroidBindingContext(Context droidContext, IMvxLayoutInflaterHolder layoutInflaterHolder, object source = null)
            : base(source)
        {
            _droidContext = droidContext;
            LayoutInflaterHolder = layoutInflaterHolder;
        }

        public IMvxLayoutInflaterHolder LayoutInflaterHolder { get; set; }

        public LayoutInflater LayoutInflater
            => (ReferenceEquals(LayoutInflaterHolder, this) ? null : LayoutInflaterHolder?.LayoutInflater)
               ?? (_droidContext != null ? LayoutInflater.From(_droidContext) : throw new InvalidOperationException("The binding context has neither a layout inflater nor an Android context"));

        public virtual View BindingInflate(int resourceId, ViewGroup viewGroup) => BindingInflate(resourceId, viewGroup, viewGroup != null);

        public virtual View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            var outer = _declared;
            var declared = _declared = new System.Collections.Generic.List<(View, string)>();
            View view;
            try { view = LayoutInflater.Inflate(resourceId, viewGroup, attachToRoot); }
            finally { _declared = outer; }
            foreach (var (target, bind) in declared)
                foreach (var part in bind.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                    Bind(target, part);
            return view;
        }

        // The views of the innermost BindingInflate running on this thread that declare an MvxBind attribute.
        [ThreadStatic] private static System.Collections.Generic.List<(View, string)> _declared;

        static MvxAndroidBindingContext()
            => LayoutInflater.ViewCreated += (view, attrs) => { if (_declared != null && attrs?.GetAttributeValue(null, "MvxBind") is string bind) _declared.Add((view, bind)); };

        /// <summary>
        /// Only the Converter and ConverterParameter options are read here, and the parameter is
        /// kept as raw text with any quotes included. Other options such as Mode or FallbackValue
        /// are ignored, unlike the MvvmCross binding parser, which honours them and reads quoted
        /// strings, numbers and booleans as literal values.
        /// </summary>
        private void Bind(View target, string declaration)
        {
            var space = declaration.IndexOf(' ');
            var options = (space < 0 ? "" : declaration.Substring(space + 1)).Split(',', StringSplitOptions.TrimEntries);
            var description = new MvxBindingDescription { TargetName = space < 0 ? declaration : declaration.Substring(0, space), SourcePath = options[0] };
            foreach (var option in options.Skip(1).Select(o => o.Split('=', 2, StringSplitOptions.TrimEntries)))
                if (option[0] == "Converter")
                    description.Converter = Mvx.IoCProvider.TryResolve<IMvxValueConverterLookup>(out var converters) ? converters.Find(option[1]) : null;
                else if (option[0] == "ConverterParameter")
                    description.ConverterParameter = option[1];
            var factory = Mvx.IoCProvider.TryResolve<IMvxTargetBindingFactory>(out var registered) ? registered : new MvxTargetBindingFactoryRegistry();
            var targetBinding = factory.CreateBinding(target, description.TargetName);
            if (targetBinding == null)
                Console.Error.WriteLine($"[mvx] no target binding for {target.GetType().Name}.{description.TargetName}");
            else
                RegisterBinding(target, new MvxFullBinding(description, targetBinding));
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
            => BindingInflate(owner, resourceId, viewGroup, viewGroup != null);

        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup, bool attachToRoot)
            => owner.BindingContext is IMvxAndroidBindingContext context
                ? context.BindingInflate(resourceId, viewGroup, attachToRoot)
                : throw new InvalidOperationException($"{owner.GetType().Name} has no Android binding context to inflate with");
    }
}

namespace MvvmCross.Platforms.Android.Binding
{
    /// <summary>Registers the standard Android target bindings and default binding names.</summary>
    public static class MvxAndroidBindingDefaults
    {
        public static void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            registry.RegisterCustomBindingFactory<View>("Hidden", view => new MvxViewVisibleBinding(view, inverted: true));
            registry.RegisterCustomBindingFactory<View>("Visible", view => new MvxViewVisibleBinding(view, inverted: false));
            registry.RegisterCustomBindingFactory<View>("Visibility", view => new MvxViewVisibilityBinding(view));
            registry.RegisterCustomBindingFactory<View>("Click", view => new MvxViewClickBinding(view, longClick: false));
            registry.RegisterCustomBindingFactory<View>("Tap", view => new MvxViewClickBinding(view, longClick: false));
            registry.RegisterCustomBindingFactory<View>("LongClick", view => new MvxViewClickBinding(view, longClick: true));
            registry.RegisterCustomBindingFactory<TextView>("Text", view => new MvxTextViewTextTargetBinding(view));
            registry.RegisterCustomBindingFactory<TextView>("TextFormatted", view => new MvxTextViewTextFormattedTargetBinding(view));
            registry.RegisterCustomBindingFactory<TextView>("TextColor", view => new MvxTextViewTextColorTargetBinding(view));
            registry.RegisterCustomBindingFactory<ImageView>("DrawableId", view => new MvxImageViewDrawableIdTargetBinding(view));
            registry.RegisterCustomBindingFactory<CompoundButton>("Checked", view => new MvxCompoundButtonCheckedTargetBinding(view));
            registry.RegisterCustomBindingFactory<MvxSwipeRefreshLayout>("Refresh", view => new MvxSwipeRefreshLayoutRefreshTargetBinding(view));
        }

        public static void FillBindingNames(IMvxBindingNameRegistry registry)
        {
            registry.AddOrOverwrite(typeof(View), "Click");
            registry.AddOrOverwrite(typeof(TextView), "Text");
            registry.AddOrOverwrite(typeof(Button), "Click");
            registry.AddOrOverwrite(typeof(CompoundButton), "Checked");
            registry.AddOrOverwrite(typeof(ImageView), "DrawableId");
            registry.AddOrOverwrite(typeof(ImageButton), "Click");
            registry.AddOrOverwrite(typeof(MvxRecyclerView), "ItemsSource");
            registry.AddOrOverwrite(typeof(MvxSwipeRefreshLayout), "Refreshing");
        }

        /// <summary>Replaces the cross-platform "Visibility" / "InvertedVisibility" converters by ViewStates ones (an app's own converters of those names stay).</summary>
        public static void FillValueConverters(IMvxValueConverterRegistry registry)
        {
            var lookup = registry as IMvxValueConverterLookup;
            if (lookup?.Find("Visibility")?.GetType() is var visibility && (visibility == null || visibility == typeof(MvxVisibilityValueConverter)))
                registry.AddOrOverwrite("Visibility", new MvxAndroidVisibilityValueConverter());
            if (lookup?.Find("InvertedVisibility")?.GetType() is var inverted && (inverted == null || inverted == typeof(MvxInvertedVisibilityValueConverter)))
                registry.AddOrOverwrite("InvertedVisibility", new MvxAndroidInvertedVisibilityValueConverter());
        }

        /// <summary>ViewStates from a bool, a ViewStates, a cross-platform MvxVisibility or any truthy value.</summary>
        public static ViewStates ToViewStates(object value) => value switch
        {
            ViewStates states => states,
            MvxVisibility visibility => visibility == MvxVisibility.Visible ? ViewStates.Visible : visibility == MvxVisibility.Hidden ? ViewStates.Invisible : ViewStates.Gone,
            _ => MvxVisibilityValueConverter.IsTruthy(value) ? ViewStates.Visible : ViewStates.Gone,
        };
    }

    /// <summary>"Visibility" converter: truthy → Visible, else Gone ("inverted" parameter flips it).</summary>
    public class MvxAndroidVisibilityValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var visible = MvxVisibilityValueConverter.IsTruthy(value);
            if (parameter is string s && s.Equals("inverted", StringComparison.OrdinalIgnoreCase))
                visible = !visible;
            return visible ? ViewStates.Visible : ViewStates.Gone;
        }
    }

    public class MvxAndroidInvertedVisibilityValueConverter : MvxAndroidVisibilityValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => (ViewStates)base.Convert(value, targetType, parameter, culture) == ViewStates.Visible ? ViewStates.Gone : ViewStates.Visible;
    }
}

namespace MvvmCross.Platforms.Android.Binding.Target
{
    using MvvmCross.Platforms.Android.Binding;

    /// <summary>"Hidden" (inverted) and "Visible": a bool (or any truthy value) shown as Gone / Visible.</summary>
    public class MvxViewVisibleBinding : MvxTargetBinding
    {
        private readonly bool _inverted;

        public MvxViewVisibleBinding(View target, bool inverted) : base(target) { _inverted = inverted; }

        public override Type TargetType => typeof(bool);

        public override void SetValue(object value)
        {
            var on = value is bool b ? b : MvxVisibilityValueConverter.IsTruthy(value);
            if (Target is View view)
                view.Visibility = on != _inverted ? ViewStates.Visible : ViewStates.Gone;
        }
    }

    /// <summary>"Visibility": ViewStates, MvxVisibility or a bool.</summary>
    public class MvxViewVisibilityBinding : MvxTargetBinding
    {
        public MvxViewVisibilityBinding(View target) : base(target) { }

        public override Type TargetType => typeof(ViewStates);

        public override void SetValue(object value)
        {
            if (Target is View view)
                view.Visibility = MvxAndroidBindingDefaults.ToViewStates(value);
        }
    }

    /// <summary>"Click" / "Tap" / "LongClick": runs the command when the view is clicked, if the view is enabled and the command can execute;
    /// the view's Enabled follows the command's CanExecute.</summary>
    public class MvxViewClickBinding : MvxTargetBinding
    {
        private readonly bool _longClick;
        private ICommand _command;
        private bool _subscribed;

        public MvxViewClickBinding(View target, bool longClick) : base(target) { _longClick = longClick; }

        private View View => Target as View;

        public override Type TargetType => typeof(ICommand);

        public override void SubscribeToEvents()
        {
            if (View == null || _subscribed)
                return;
            _subscribed = true;
            if (_longClick)
                View.LongClick += OnLongClick;
            else
                View.Click += OnClick;
        }

        public override void SetValue(object value)
        {
            if (_command != null)
                _command.CanExecuteChanged -= OnCanExecuteChanged;
            _command = value as ICommand;
            if (_command != null)
                _command.CanExecuteChanged += OnCanExecuteChanged;
            RefreshEnabled();
        }

        private void OnClick(object sender, EventArgs e) => Run();

        private void OnLongClick(object sender, View.LongClickEventArgs e) => Run();

        private void Run()
        {
            var command = _command;
            if (command == null || View == null || !View.Enabled || !command.CanExecute(null))
                return;
            command.Execute(null);
        }

        private void OnCanExecuteChanged(object sender, EventArgs e) => RefreshEnabled();

        private void RefreshEnabled()
        {
            if (View != null && _command != null && !_longClick)
                View.Enabled = _command.CanExecute(null);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                if (View != null && _subscribed)
                {
                    if (_longClick)
                        View.LongClick -= OnLongClick;
                    else
                        View.Click -= OnClick;
                }
                if (_command != null)
                    _command.CanExecuteChanged -= OnCanExecuteChanged;
                _command = null;
            }
            base.Dispose(isDisposing);
        }
    }

    /// <summary>"Text": one way onto a TextView, two way on an EditText (typing writes back).</summary>
    public class MvxTextViewTextTargetBinding : MvxTargetBinding<TextView, string>
    {
        private bool _setting;
        private bool _subscribed;

        public MvxTextViewTextTargetBinding(TextView target) : base(target) { }

        public override MvxBindingMode DefaultMode => Target is EditText ? MvxBindingMode.TwoWay : MvxBindingMode.OneWay;

        protected override void SetValue(string value)
        {
            value ??= "";
            if (Target.Text == value)
                return;
            _setting = true;
            try
            {
                Target.Text = value;
                if (Target is EditText edit)
                    edit.SetSelection(value.Length);
            }
            finally { _setting = false; }
        }

        public override void SubscribeToEvents()
        {
            if (Target == null || _subscribed)
                return;
            _subscribed = true;
            Target.AfterTextChanged += OnAfterTextChanged;
        }

        private void OnAfterTextChanged(object sender, global::Android.Text.AfterTextChangedEventArgs e)
        {
            if (!_setting)
                FireValueChanged(Target.Text);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && Target != null && _subscribed)
                Target.AfterTextChanged -= OnAfterTextChanged;
            base.Dispose(isDisposing);
        }
    }

    /// <summary>"TextFormatted": a char sequence, or any value shown as its string.</summary>
    public class MvxTextViewTextFormattedTargetBinding : MvxTargetBinding
    {
        public MvxTextViewTextFormattedTargetBinding(TextView target) : base(target) { }

        public override Type TargetType => typeof(Java.Lang.ICharSequence);

        public override void SetValue(object value)
        {
            if (Target is TextView view)
                view.TextFormatted = value as Java.Lang.ICharSequence ?? new Java.Lang.String(value?.ToString() ?? "");
        }
    }

    /// <summary>"TextColor": a Color, an ARGB int or a "#RRGGBB" string.</summary>
    public class MvxTextViewTextColorTargetBinding : MvxTargetBinding
    {
        public MvxTextViewTextColorTargetBinding(TextView target) : base(target) { }

        public override Type TargetType => typeof(Color);

        public override void SetValue(object value)
        {
            if (!(Target is TextView view) || value == null)
                return;
            switch (value)
            {
                case Color color: view.SetTextColor(color); break;
                case int argb: view.SetTextColor(new Color(argb)); break;
                case string s when s.Length > 0: view.SetTextColor(Color.ParseColor(s)); break;
            }
        }
    }

    /// <summary>"DrawableId": an image resource id (0 clears the image).</summary>
    public class MvxImageViewDrawableIdTargetBinding : MvxTargetBinding<ImageView, int>
    {
        public MvxImageViewDrawableIdTargetBinding(ImageView target) : base(target) { }

        protected override void SetValue(int value)
        {
            if (value == 0)
                Target.SetImageDrawable(null);
            else
                Target.SetImageResource(value);
        }
    }

    /// <summary>"Checked": two way through CheckedChange.</summary>
    public class MvxCompoundButtonCheckedTargetBinding : MvxTargetBinding<CompoundButton, bool>
    {
        private bool _setting;
        private bool _subscribed;

        public MvxCompoundButtonCheckedTargetBinding(CompoundButton target) : base(target) { }

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValue(bool value)
        {
            _setting = true;
            try { Target.Checked = value; }
            finally { _setting = false; }
        }

        public override void SubscribeToEvents()
        {
            if (Target == null || _subscribed)
                return;
            _subscribed = true;
            Target.CheckedChange += OnCheckedChange;
        }

        private void OnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (!_setting)
                FireValueChanged(e.IsChecked);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && Target != null && _subscribed)
                Target.CheckedChange -= OnCheckedChange;
            base.Dispose(isDisposing);
        }
    }

    /// <summary>"Refresh": the command the layout runs when the user pulls to refresh.</summary>
    public class MvxSwipeRefreshLayoutRefreshTargetBinding : MvxTargetBinding<MvxSwipeRefreshLayout, ICommand>
    {
        public MvxSwipeRefreshLayoutRefreshTargetBinding(MvxSwipeRefreshLayout target) : base(target) { }

        protected override void SetValue(ICommand value) => Target.RefreshCommand = value;
    }
}

namespace MvvmCross.Platforms.Android.Binding.Views { internal static class NamespaceMarker { } }

namespace MvvmCross.Plugin.Color.Platforms.Android { internal static class NamespaceMarker { } }
