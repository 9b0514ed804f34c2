// Stand-in for Google's Material components library (Google.Android.Material.*): plain views that keep their state.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.AppBar
{
    public class AppBarLayout : LinearLayout
    {
        public interface IOnOffsetChangedListener : IJavaObject { void OnOffsetChanged(AppBarLayout appBarLayout, int verticalOffset); }
        public class OffsetChangedEventArgs : EventArgs
        {
            public OffsetChangedEventArgs(AppBarLayout appBarLayout, int verticalOffset) { AppBarLayout = appBarLayout; VerticalOffset = verticalOffset; }
            public AppBarLayout AppBarLayout { get; }
            public int VerticalOffset { get; }
        }
        public new class LayoutParams : LinearLayout.LayoutParams
        {
            public const int ScrollFlagNoScroll = 0, ScrollFlagScroll = 1, ScrollFlagExitUntilCollapsed = 2, ScrollFlagEnterAlways = 4, ScrollFlagEnterAlwaysCollapsed = 8, ScrollFlagSnap = 16;
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
            public int ScrollFlags { get; set; }
        }

        readonly List<IOnOffsetChangedListener> listeners = new List<IOnOffsetChangedListener>();
        public AppBarLayout(Context context) : base(context) { Orientation = Orientation.Vertical; }
        public AppBarLayout(Context context, IAttributeSet attrs) : base(context, attrs) { Orientation = Orientation.Vertical; }
        protected AppBarLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

        public bool Expanded { get; private set; } = true;
        /// <summary>
        /// The whole Height counts as the scroll range here. The Material AppBarLayout adds up only
        /// the children whose scroll flags let them scroll.
        /// </summary>
        public int TotalScrollRange => Height;
        public event EventHandler<OffsetChangedEventArgs> OffsetChanged;
        public void AddOnOffsetChangedListener(IOnOffsetChangedListener listener) => listeners.Add(listener);
        public void RemoveOnOffsetChangedListener(IOnOffsetChangedListener listener) => listeners.Remove(listener);
        public void SetExpanded(bool expanded) => SetExpanded(expanded, true);
        // Expanding or collapsing moves the offset to 0 or to minus the scroll range, and the listeners hear it.
        public void SetExpanded(bool expanded, bool animate)
        {
            // The animate argument is ignored, and listeners hear only the final offset, e.g.
            // -Height when collapsing. The Material AppBarLayout reports the offsets along the way
            // as its behavior moves it.
            Expanded = expanded;
            int offset = expanded ? 0 : -TotalScrollRange;
            foreach (var l in listeners.ToList()) l.OnOffsetChanged(this, offset);
            OffsetChanged?.Invoke(this, new OffsetChangedEventArgs(this, offset));
        }
    }

    public class CollapsingToolbarLayout : FrameLayout
    {
        public CollapsingToolbarLayout(Context context) : base(context) { }
        public CollapsingToolbarLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected CollapsingToolbarLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public string Title { get; set; }
        public int CollapsedTitleTextColor { get; private set; }
        public int ExpandedTitleColor { get; private set; }
        public void SetCollapsedTitleTextColor(int color) => CollapsedTitleTextColor = color;
        public void SetCollapsedTitleTextColor(Color color) => CollapsedTitleTextColor = color;
        public void SetExpandedTitleColor(int color) => ExpandedTitleColor = color;
        public void SetExpandedTitleColor(Color color) => ExpandedTitleColor = color;
    }
}

namespace Google.Android.Material.FloatingActionButton
{
    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { }
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FloatingActionButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected FloatingActionButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// Show and Hide change visibility at once. The Material button animates the change.
        /// </summary>
        public void Show() => Visibility = ViewStates.Visible;
        public void Hide() => Visibility = ViewStates.Gone;
        public int Size { get; set; }
        public float CompatElevation { get; set; }
    }
}

namespace Google.Android.Material.TextField
{
    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context) { Orientation = Orientation.Vertical; }
        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs) { Orientation = Orientation.Vertical; HintFromAttrs(attrs); }
        public TextInputLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Orientation = Orientation.Vertical; HintFromAttrs(attrs); }
        protected TextInputLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        void HintFromAttrs(IAttributeSet attrs) { var a = attrs.AsMap(); if (a.Value("hint") is string h) Hint = a.Text(h); }

        // The first EditText inside it.
        public EditText EditText => Enumerable.Range(0, ChildCount).Select(GetChildAt).OfType<EditText>().FirstOrDefault()
            ?? Enumerable.Range(0, ChildCount).Select(GetChildAt).OfType<ViewGroup>().SelectMany(g => Enumerable.Range(0, g.ChildCount).Select(g.GetChildAt)).OfType<EditText>().FirstOrDefault();
        /// <summary>
        /// Setting Error only stores the text here. The Material TextInputLayout also turns
        /// ErrorEnabled on for non-empty text and draws the text under the field.
        /// </summary>
        public virtual string Error { get; set; }
        public virtual bool ErrorEnabled { get; set; }
        public virtual string Hint { get; set; }
        public bool HintEnabled { get; set; } = true;
        public bool HintAnimationEnabled { get; set; } = true;
        public bool CounterEnabled { get; set; }
        public bool PasswordVisibilityToggleEnabled { get; set; }
        public int HintTextAppearance { get; private set; }
        public int ErrorTextAppearance { get; private set; }
        public void SetHintTextAppearance(int resId) => HintTextAppearance = resId;
        public void SetErrorTextAppearance(int resId) => ErrorTextAppearance = resId;
    }

    public class TextInputEditText : EditText
    {
        public TextInputEditText(Context context) : base(context) { }
        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected TextInputEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

namespace Google.Android.Material.BottomSheet
{
    public class BottomSheetDialog : AndroidX.AppCompat.App.AppCompatDialog
    {
        public BottomSheetDialog(Context context) : base(context) { }
    }

    public class BottomSheetDialogFragment : AndroidX.AppCompat.App.AppCompatDialogFragment
    {
        public BottomSheetDialogFragment() { }
        protected BottomSheetDialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public override global::Android.App.Dialog OnCreateDialog(global::Android.OS.Bundle savedInstanceState) => new BottomSheetDialog(Context);
    }
}

namespace Google.Android.Material.Snackbar
{
    // Show prints "[snackbar] text" (and its action); a host presses the action with PerformAction.
    public class Snackbar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2, LengthShort = -1, LengthLong = 0;
        Snackbar(View view, string text, int duration) { View = view; Text = text; Duration = duration; }
        public View View { get; }
        public string Text { get; private set; }
        public int Duration { get; set; }
        public string ActionText { get; private set; }
        public bool IsShown { get; private set; }
        Action<View> action;
        public static Snackbar Make(View view, string text, int duration) => new Snackbar(view, text, duration);
        public static Snackbar Make(View view, int resId, int duration) => new Snackbar(view, view.Resources.GetString(resId), duration);
        public Snackbar SetText(string text) { Text = text; return this; }
        public Snackbar SetAction(string text, Action<View> listener) { ActionText = text; action = listener; return this; }
        /// <summary>
        /// The color is ignored, unlike the Material Snackbar, which tints the action text with it.
        /// </summary>
        public Snackbar SetActionTextColor(Color color) => this;
        public void Show()
        {
            // Duration is kept but never acted on, so IsShown stays true until Dismiss or
            // PerformAction. The Material Snackbar dismisses itself once a short or long duration
            // runs out.
            IsShown = true;
            Console.Out.WriteLine("[snackbar] " + Text + (ActionText == null ? "" : " [" + ActionText + "]"));
            global::Android.App.ActivityHost.OnShown(this);
        }
        public void Dismiss() => IsShown = false;
        public void PerformAction() { action?.Invoke(View); Dismiss(); }
    }
}

namespace Google.Android.Material.BottomNavigation { internal static class NamespaceMarker { } }
