// Stand-in for the Android host's view system (Android.Views): views keep their state, children, listeners; no drawing or layout pass.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Animation;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views.Accessibility;
using Android.Views.Animations;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, FillHorizontal = 7, CenterVertical = 16, Top = 48, Bottom = 80,
        FillVertical = 112, Center = 17, Fill = 119, Start = 8388611, End = 8388613,
    }

    public enum FocusSearchDirection { Backward = 1, Forward = 2, Left = 17, Up = 33, Right = 66, Down = 130 }

    [Flags]
    public enum SoftInput { StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustUnspecified = 0, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48 }

    public enum SurfaceOrientation { Rotation0 = 0, Rotation90 = 1, Rotation180 = 2, Rotation270 = 3 }
    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }
    public enum ImportantForAutofill { Auto = 0, Yes = 1, No = 2, YesExcludeDescendants = 4, NoExcludeDescendants = 8 }
    public enum Keycode { Unknown = 0, Back = 4, Del = 67, Enter = 66, Tab = 61, Space = 62 }
    public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, Mask = 255 }
    [Flags] public enum WindowManagerFlags { KeepScreenOn = 128, Fullscreen = 1024, Secure = 8192, TranslucentStatus = 67108864, DrawsSystemBarBackgrounds = unchecked((int)0x80000000) }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        MotionEvent(MotionEventActions action, float x, float y) { Action = action; x0 = x; y0 = y; }
        readonly float x0, y0;
        public MotionEventActions Action { get; }
        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;
        /// <summary>
        /// RawX and GetX give the same value here; in Android GetX is relative to the view and RawX
        /// to the screen.
        /// </summary>
        public float RawX => x0;
        public float RawY => y0;
        public float GetX() => x0;
        public float GetY() => y0;
        public long EventTime { get; private set; }
        /// <summary>
        /// The down time and meta state are ignored, and EventTime is the only time kept.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent(action, x, y) { EventTime = eventTime };
        public void Recycle() { }
    }

    public interface IViewParent : IJavaObject
    {
        IViewParent Parent { get; }
        void RequestLayout();
    }

    public interface IViewManager : IJavaObject
    {
        void AddView(View view, ViewGroup.LayoutParams @params);
        void RemoveView(View view);
    }

    [Register("android/view/View", DoNotGenerateAcw = true)]
    public class View : Java.Lang.Object
    {
        public const int NoId = -1;

        public interface IOnClickListener : IJavaObject { void OnClick(View v); }
        public interface IOnLongClickListener : IJavaObject { bool OnLongClick(View v); }
        public interface IOnFocusChangeListener : IJavaObject { void OnFocusChange(View v, bool hasFocus); }
        public interface IOnTouchListener : IJavaObject { bool OnTouch(View v, MotionEvent e); }
        public interface IOnKeyListener : IJavaObject { bool OnKey(View v, Keycode keyCode, KeyEvent e); }

        public class LongClickEventArgs : EventArgs { public LongClickEventArgs(bool handled) { Handled = handled; } public bool Handled { get; set; } }
        public class TouchEventArgs : EventArgs { public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; } public bool Handled { get; set; } public MotionEvent Event { get; } }
        public class KeyEventArgs : EventArgs { public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; } public bool Handled { get; set; } public Keycode KeyCode { get; } public KeyEvent Event { get; } }
        public class FocusChangeEventArgs : EventArgs { public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; } public bool HasFocus { get; } }
        public class ScrollChangeEventArgs : EventArgs { public ScrollChangeEventArgs(int x, int y, int oldX, int oldY) { ScrollX = x; ScrollY = y; OldScrollX = oldX; OldScrollY = oldY; } public int ScrollX { get; } public int ScrollY { get; } public int OldScrollX { get; } public int OldScrollY { get; } }

        // Relays listener calls to the C# events, as Xamarin's event implementors do.
        sealed class Relay : Java.Lang.Object, IOnClickListener, IOnLongClickListener, IOnFocusChangeListener, IOnTouchListener, IOnKeyListener
        {
            readonly View view;
            public Relay(View view) { this.view = view; }
            public void OnClick(View v) => view.click?.Invoke(v, EventArgs.Empty);
            public bool OnLongClick(View v) { var a = new LongClickEventArgs(true); view.longClick?.Invoke(v, a); return a.Handled; }
            public void OnFocusChange(View v, bool hasFocus) => view.focusChange?.Invoke(v, new FocusChangeEventArgs(hasFocus));
            public bool OnTouch(View v, MotionEvent e) { var a = new TouchEventArgs(true, e); view.touch?.Invoke(v, a); return a.Handled; }
            public bool OnKey(View v, Keycode keyCode, KeyEvent e) { var a = new KeyEventArgs(true, keyCode, e); view.keyPress?.Invoke(v, a); return a.Handled; }
        }

        static readonly IBinder windowToken = new Binder();

        Context context;
        int id = NoId;
        ViewStates visibility;
        bool enabled = true, clickable, longClickable, focusable, focusableInTouchMode, selected, activated, focused;
        float alpha = 1f;
        Relay relay;
        EventHandler click;
        EventHandler<LongClickEventArgs> longClick;
        EventHandler<FocusChangeEventArgs> focusChange;
        EventHandler<TouchEventArgs> touch;
        EventHandler<KeyEventArgs> keyPress;
        IOnClickListener onClickListener;
        IOnLongClickListener onLongClickListener;
        IOnFocusChangeListener onFocusChangeListener;
        IOnTouchListener onTouchListener;
        IOnKeyListener onKeyListener;
        Dictionary<int, Java.Lang.Object> keyedTags;

        public View(Context context) { this.context = context; }
        public View(Context context, IAttributeSet attrs) : this(context, attrs, 0, 0) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            this.context = context;
            if (attrs == null) return;
            var a = attrs.AsMap();
            // The id comes from the inflater once the view is built, so a control that inflates children with its own id in its
            // constructor finds them and not itself.
            visibility = a.Value("visibility") switch { "gone" => ViewStates.Gone, "invisible" => ViewStates.Invisible, _ => ViewStates.Visible };
            if (a.Value("enabled") == "false") enabled = false;
            if (a.Value("clickable") == "true") clickable = true;
            if (a.Value("focusable") == "true") focusable = true;
            if (a.Value("alpha") is string al && float.TryParse(al, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var av)) alpha = av;
            if (a.Value("tag") is string tag) Tag = new Java.Lang.String(a.Text(tag));
            if (a.Value("contentDescription") is string cd) ContentDescription = a.Text(cd);
            if (a.Value("background") is string bg) background = a.Drawable(bg);
        }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context => context;
        public virtual Resources Resources => context?.Resources ?? Resources.Shared;
        public virtual int Id { get => id; set => id = value; }
        public virtual ViewStates Visibility { get => visibility; set => visibility = value; }
        public bool IsShown
        {
            get
            {
                // Android also gives false when the parent chain ends before reaching a window;
                // here a detached view that is visible all the way up counts as shown.
                for (View v = this; v != null; v = v.Parent as View) if (v.Visibility != ViewStates.Visible) return false;
                return true;
            }
        }
        public virtual bool Enabled { get => enabled; set => enabled = value; }
        public virtual bool Clickable { get => clickable; set => clickable = value; }
        public virtual bool LongClickable { get => longClickable; set => longClickable = value; }
        public virtual bool Focusable { get => focusable; set => focusable = value; }
        public virtual bool FocusableInTouchMode { get => focusableInTouchMode; set { focusableInTouchMode = value; if (value) focusable = true; } }
        public virtual bool Selected { get => selected; set => selected = value; }
        public virtual bool Activated { get => activated; set => activated = value; }
        public virtual bool Pressed { get; set; }
        public virtual bool IsFocused => focused;
        public virtual bool HasFocus => FindFocus() != null;
        public virtual Java.Lang.Object Tag { get; set; }
        public virtual float Alpha { get => alpha; set => alpha = value; }
        public virtual float TranslationX { get; set; }
        public virtual float TranslationY { get; set; }
        public virtual float TranslationZ { get; set; }
        public virtual float Rotation { get; set; }
        public virtual float ScaleX { get; set; } = 1f;
        public virtual float ScaleY { get; set; } = 1f;
        public virtual float Elevation { get; set; }
        public virtual int ScrollX { get; set; }
        public virtual int ScrollY { get; set; }
        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }
        public virtual IViewParent Parent { get; internal set; }
        public virtual string ContentDescription { get; set; }
        public virtual Java.Lang.ICharSequence ContentDescriptionFormatted { get => ContentDescription == null ? null : new Java.Lang.String(ContentDescription); set => ContentDescription = value?.ToString(); }
        public virtual string TooltipText { get; set; }
        public virtual TextAlignment TextAlignment { get; set; }
        public virtual ImportantForAutofill ImportantForAutofill { get; set; }
        public virtual int MinimumHeight { get; private set; }
        public virtual int MinimumWidth { get; private set; }
        public virtual int PaddingLeft { get; private set; }
        public virtual int PaddingTop { get; private set; }
        public virtual int PaddingRight { get; private set; }
        public virtual int PaddingBottom { get; private set; }
        public virtual GravityFlags ForegroundGravity { get; private set; }
        public Android.Views.Animations.Animation Animation { get; private set; }
        public IBinder WindowToken => windowToken;
        public View RootView { get { View v = this; while (v.Parent is View p) v = p; return v; } }
        public bool IsAttachedToWindow => RootView is ViewGroup g && g.IsWindowRoot;

        // No layout pass runs: a size is the layout parameter's, the parent's for match_parent, the screen's at the top.
        public virtual int Width => Measure(LayoutParameters?.Width ?? -1, true);
        public virtual int Height => Measure(LayoutParameters?.Height ?? -1, false);
        public int MeasuredWidth => Width;
        public int MeasuredHeight => Height;
        /// <summary>
        /// Android gives 0 before the first layout and measures wrap_content from the content; here
        /// wrap_content (-2) and any other negative spec give 0, and match_parent (-1) climbs to
        /// the nearest parent or the screen.
        /// </summary>
        int Measure(int spec, bool horizontal)
        {
            if (spec >= 0) return spec;
            if (spec == -1) return Parent is View p ? (horizontal ? p.Width : p.Height) : (horizontal ? Resources.DisplayMetrics.WidthPixels : Resources.DisplayMetrics.HeightPixels);
            return 0;
        }
        /// <summary>
        /// Always 0 here; in Android these are the view's position inside its parent after layout.
        /// </summary>
        public int Left => 0;
        public int Top => 0;
        public virtual int Right => Width;
        public virtual int Bottom => Height;

        // --- background ------------------------------------------------------------------------------
        Drawable background;
        public virtual Drawable Background { get => background; set => background = value; }
        public void SetBackgroundDrawable(Drawable d) => Background = d;
        public virtual void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public virtual void SetBackgroundResource(int resid) => Background = resid == 0 ? null : Resources.GetDrawable(resid);
        public virtual ColorStateList BackgroundTintList { get; set; }
        public virtual PorterDuff.Mode BackgroundTintMode { get; set; }

        // --- events and listeners ----------------------------------------------------------------------
        Relay Relays => relay ??= new Relay(this);

        public event EventHandler Click { add { click += value; SetOnClickListener(Relays); } remove { click -= value; } }
        public event EventHandler<LongClickEventArgs> LongClick { add { longClick += value; SetOnLongClickListener(Relays); } remove { longClick -= value; } }
        public event EventHandler<FocusChangeEventArgs> FocusChange { add { focusChange += value; OnFocusChangeListener = Relays; } remove { focusChange -= value; } }
        public event EventHandler<TouchEventArgs> Touch { add { touch += value; SetOnTouchListener(Relays); } remove { touch -= value; } }
        public event EventHandler<KeyEventArgs> KeyPress { add { keyPress += value; SetOnKeyListener(Relays); } remove { keyPress -= value; } }
        public event EventHandler<ScrollChangeEventArgs> ScrollChange;
        public event EventHandler<LayoutChangeEventArgs> LayoutChange { add { } remove { } }
        public class LayoutChangeEventArgs : EventArgs { }

        public virtual void SetOnClickListener(IOnClickListener l) { onClickListener = l; if (l != null) clickable = true; }
        public virtual void SetOnLongClickListener(IOnLongClickListener l) { onLongClickListener = l; if (l != null) longClickable = true; }
        public virtual void SetOnTouchListener(IOnTouchListener l) => onTouchListener = l;
        public virtual void SetOnKeyListener(IOnKeyListener l) => onKeyListener = l;
        public virtual IOnFocusChangeListener OnFocusChangeListener { get => onFocusChangeListener; set => onFocusChangeListener = value; }
        public bool HasOnClickListeners => onClickListener != null;
        public bool HasOnTouchListeners => onTouchListener != null;

        // Calls the click listener (the Click event); true when there was one.
        public virtual bool PerformClick()
        {
            if (onClickListener == null) return false;
            onClickListener.OnClick(this);
            return true;
        }
        public virtual bool PerformLongClick() => onLongClickListener != null && onLongClickListener.OnLongClick(this);
        public bool CallOnClick() => PerformClick();

        // A touch goes to the touch listener, then to OnTouchEvent; an Up on a clickable view clicks it.
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (onTouchListener != null && enabled && onTouchListener.OnTouch(this, e)) return true;
            return OnTouchEvent(e);
        }
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (!enabled) return clickable;
            // Android clicks only when a Down inside the view came first and the press was neither
            // cancelled nor turned into a long press; here any Up on a clickable, enabled view
            // performs the click.
            if (clickable && e.ActionMasked == MotionEventActions.Up) { PerformClick(); return true; }
            return clickable;
        }
        /// <summary>
        /// Android also falls back to OnKeyDown and OnKeyUp and skips the listener for a disabled
        /// view; here only the key listener is asked, enabled or not.
        /// </summary>
        public virtual bool DispatchKeyEvent(KeyEvent e) => onKeyListener != null && onKeyListener.OnKey(this, e.KeyCode, e);

        protected void RaiseScrollChange(int x, int y, int oldX, int oldY) => ScrollChange?.Invoke(this, new ScrollChangeEventArgs(x, y, oldX, oldY));

        // --- focus -----------------------------------------------------------------------------------
        public virtual bool RequestFocus()
        {
            if (focused) return true;
            RootView.FindFocus()?.ClearFocus();
            focused = true;
            onFocusChangeListener?.OnFocusChange(this, true);
            return true;
        }
        public bool RequestFocus(FocusSearchDirection direction) => RequestFocus();
        public bool RequestFocusFromTouch() => RequestFocus();
        public virtual void ClearFocus()
        {
            if (!focused) return;
            focused = false;
            onFocusChangeListener?.OnFocusChange(this, false);
        }
        public virtual View FindFocus() => focused ? this : null;

        // --- lookup ----------------------------------------------------------------------------------
        public View FindViewById(int id) => id == NoId ? null : FindViewTraversal(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public View FindViewWithTag(Java.Lang.Object tag) => FindViewWithTagTraversal(tag);
        internal virtual View FindViewTraversal(int id) => this.id == id ? this : null;
        internal virtual View FindViewWithTagTraversal(Java.Lang.Object tag) => tag != null && tag.Equals(Tag) ? this : null;
        public Java.Lang.Object GetTag(int key) => keyedTags != null && keyedTags.TryGetValue(key, out var v) ? v : null;
        public void SetTag(int key, Java.Lang.Object tag) => (keyedTags ??= new Dictionary<int, Java.Lang.Object>())[key] = tag;

        // --- the rest --------------------------------------------------------------------------------
        public virtual bool Post(Action action) { action(); return true; }
        public virtual bool Post(Java.Lang.IRunnable action) { action.Run(); return true; }
        public virtual bool PostDelayed(Action action, long delayMillis) { action(); return true; }
        public virtual bool PostDelayed(Java.Lang.IRunnable action, long delayMillis) { action.Run(); return true; }
        public bool RemoveCallbacks(Java.Lang.IRunnable action) => true;
        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);
        public void StartAnimation(Android.Views.Animations.Animation animation) { Animation = animation; animation?.RunAtOnce(); }
        public void ClearAnimation() => Animation = null;
        /// <summary>
        /// Android schedules a redraw or a layout pass here; these do nothing.
        /// </summary>
        public virtual void Invalidate() { }
        public virtual void RequestLayout() { }
        public virtual void ForceLayout() { }
        public virtual void BringToFront() => (Parent as ViewGroup)?.BringChildToFront(this);
        public void SetForegroundGravity(GravityFlags gravity) => ForegroundGravity = gravity;
        public void SetMinimumHeight(int minHeight) => MinimumHeight = minHeight;
        public void SetMinimumWidth(int minWidth) => MinimumWidth = minWidth;
        public virtual void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public virtual void SetPaddingRelative(int start, int top, int end, int bottom) => SetPadding(start, top, end, bottom);
        public virtual void ScrollTo(int x, int y) { int ox = ScrollX, oy = ScrollY; ScrollX = x; ScrollY = y; RaiseScrollChange(x, y, ox, oy); }
        public virtual void ScrollBy(int x, int y) => ScrollTo(ScrollX + x, ScrollY + y);
        /// <summary>
        /// Both always write 0, 0; Android writes the view's position on the screen or in the
        /// window.
        /// </summary>
        public void GetLocationOnScreen(int[] location) { location[0] = 0; location[1] = 0; }
        public void GetLocationInWindow(int[] location) { location[0] = 0; location[1] = 0; }
        /// <summary>
        /// Android's Measure and Layout call OnMeasure and OnLayout; these bodies call nothing.
        /// </summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) { }
        public void Layout(int l, int t, int r, int b) { }
        public bool PerformHapticFeedback(FeedbackConstants feedback) => true;
        public virtual void OnInitializeAccessibilityEvent(AccessibilityEvent e) { }
        public virtual void OnInitializeAccessibilityNodeInfo(AccessibilityNodeInfo info) { }
        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }
        // A view joins or leaves the window with the group it is added to or removed from, as on a device.
        internal virtual void DispatchWindowAttachment(bool attached) { if (attached) OnAttachedToWindow(); else OnDetachedFromWindow(); }
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        protected virtual void OnDraw(Canvas canvas) { }
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }
        // No layout pass runs, so a measured size is not kept.
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { }
        public static class MeasureSpec
        {
            public static int GetSize(int measureSpec) => measureSpec & 0x3fffffff;
        }
        protected virtual void OnFinishInflate() { }
        internal void FinishInflate() => OnFinishInflate();

        public override string ToString() => GetType().Name + (id == NoId ? "" : "#" + id.ToString("x"));
    }

    // The listener interface by its short name, as the app's code names it.
    public interface IOnFocusChangeListener : View.IOnFocusChangeListener { }

    public enum FeedbackConstants { LongPress = 0, VirtualKey = 1, KeyboardTap = 3, ContextClick = 6 }

    public interface IBinder : IJavaObject { }
    public class Binder : Java.Lang.Object, IBinder { }

    [Register("android/view/ViewGroup", DoNotGenerateAcw = true)]
    public abstract class ViewGroup : View, IViewParent, IViewManager
    {
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) { Width = source.Width; Height = source.Height; }
            public LayoutParams(Context c, IAttributeSet attrs)
            {
                var a = attrs.AsMap();
                // Android throws when layout_width or layout_height is missing; here a missing
                // value is read as wrap_content.
                Width = (int)Resources.Shared.ParseDimension(a.Value("layout_width") ?? "wrap_content");
                Height = (int)Resources.Shared.ParseDimension(a.Value("layout_height") ?? "wrap_content");
            }
            protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source)
            {
                if (source is MarginLayoutParams m) { LeftMargin = m.LeftMargin; TopMargin = m.TopMargin; RightMargin = m.RightMargin; BottomMargin = m.BottomMargin; }
            }
            public MarginLayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                var a = attrs.AsMap();
                int all = (int)Resources.Shared.ParseDimension(a.Value("layout_margin") ?? "0");
                // Left beats start here; in Android a defined start margin wins over the left one
                // in left-to-right layouts, and MarginStart is not simply the left margin.
                LeftMargin = Dim(a, "layout_marginLeft", Dim(a, "layout_marginStart", all));
                RightMargin = Dim(a, "layout_marginRight", Dim(a, "layout_marginEnd", all));
                TopMargin = Dim(a, "layout_marginTop", all);
                BottomMargin = Dim(a, "layout_marginBottom", all);
            }
            static int Dim(AttributeMap a, string name, int fallback) => a.Value(name) is string v ? (int)Resources.Shared.ParseDimension(v) : fallback;
            protected MarginLayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public int MarginStart { get => LeftMargin; set => LeftMargin = value; }
            public int MarginEnd { get => RightMargin; set => RightMargin = value; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }

        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        // True for the content root of an activity or dialog window.
        internal bool IsWindowRoot { get; set; }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public int IndexOfChild(View child) => children.IndexOf(child);
        public IReadOnlyList<View> Children => children;

        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());
        public virtual void AddView(View child, int width, int height) => AddView(child, -1, new LayoutParams(width, height));
        public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);
        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child == null) throw new Java.Lang.IllegalArgumentException("Cannot add a null child view to a ViewGroup");
            if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.LayoutParameters = @params;
            child.Parent = this;
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            OnViewAdded(child);
            if (IsAttachedToWindow) child.DispatchWindowAttachment(true);
        }
        public virtual void RemoveView(View view)
        {
            if (view == null || !children.Remove(view)) return;
            view.Parent = null;
            OnViewRemoved(view);
            if (IsAttachedToWindow) view.DispatchWindowAttachment(false);
        }
        internal override void DispatchWindowAttachment(bool attached)
        {
            base.DispatchWindowAttachment(attached);
            foreach (var child in children.ToList()) child.DispatchWindowAttachment(attached);
        }
        public virtual void RemoveViewAt(int index) => RemoveView(GetChildAt(index));
        public virtual void RemoveAllViews()
        {
            foreach (var v in children.ToList()) RemoveView(v);
        }
        public void RemoveAllViewsInLayout() => RemoveAllViews();
        public virtual void BringChildToFront(View child)
        {
            if (children.Remove(child)) children.Add(child);
        }
        public virtual void OnViewAdded(View child) { }
        public virtual void OnViewRemoved(View child) { }

        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        /// <summary>
        /// Android's ViewGroup returns plain LayoutParams here; this stub returns
        /// MarginLayoutParams, so margins are read for children of any group.
        /// </summary>
        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new MarginLayoutParams(Context, attrs);
        protected abstract void OnLayout(bool changed, int l, int t, int r, int b);
        public virtual bool ShouldDelayChildPressedState() => true;
        /// <summary>
        /// No ViewGroup here overrides DispatchTouchEvent, so a touch on a group is never handed to
        /// its children and this method is never called, unlike Android.
        /// </summary>
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        internal override View FindViewTraversal(int id)
        {
            if (Id == id) return this;
            foreach (var c in children)
            {
                var v = c.FindViewTraversal(id);
                if (v != null) return v;
            }
            return null;
        }
        internal override View FindViewWithTagTraversal(Java.Lang.Object tag)
        {
            var self = base.FindViewWithTagTraversal(tag);
            if (self != null) return self;
            foreach (var c in children)
            {
                var v = c.FindViewWithTagTraversal(tag);
                if (v != null) return v;
            }
            return null;
        }
        public override View FindFocus()
        {
            if (IsFocused) return this;
            foreach (var c in children)
            {
                var v = c.FindFocus();
                if (v != null) return v;
            }
            return null;
        }
        public override void ClearFocus()
        {
            base.ClearFocus();
            foreach (var c in children) c.ClearFocus();
        }
    }

    // Applies end values at once; a listener hears the start and the end straight away.
    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View view;
        internal ViewPropertyAnimator(View view) { this.view = view; }
        public long Duration { get; private set; } = 300;
        public ViewPropertyAnimator Alpha(float value) { view.Alpha = value; return this; }
        public ViewPropertyAnimator AlphaBy(float value) { view.Alpha += value; return this; }
        public ViewPropertyAnimator Rotation(float value) { view.Rotation = value; return this; }
        public ViewPropertyAnimator RotationBy(float value) { view.Rotation += value; return this; }
        public ViewPropertyAnimator TranslationX(float value) { view.TranslationX = value; return this; }
        public ViewPropertyAnimator TranslationY(float value) { view.TranslationY = value; return this; }
        public ViewPropertyAnimator TranslationYBy(float value) { view.TranslationY += value; return this; }
        public ViewPropertyAnimator ScaleX(float value) { view.ScaleX = value; return this; }
        public ViewPropertyAnimator ScaleY(float value) { view.ScaleY = value; return this; }
        public ViewPropertyAnimator SetDuration(long duration) { Duration = duration; return this; }
        public ViewPropertyAnimator SetStartDelay(long delay) => this;
        public ViewPropertyAnimator SetInterpolator(ITimeInterpolator interpolator) => this;
        public ViewPropertyAnimator SetListener(Animator.IAnimatorListener listener)
        {
            if (listener != null) { var a = new ValueAnimator(); listener.OnAnimationStart(a); listener.OnAnimationEnd(a); }
            return this;
        }
        /// <summary>
        /// Each action runs where it sits in the chain, so a property set later in the same chain
        /// is still unset when it runs; Android runs end actions after every chained change.
        /// </summary>
        public ViewPropertyAnimator WithEndAction(Action action) { action?.Invoke(); return this; }
        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable action) { action?.Run(); return this; }
        public ViewPropertyAnimator WithStartAction(Action action) { action?.Invoke(); return this; }
        public void Start() { }
        public void Cancel() { }
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() : base(null) { }
        public ContextThemeWrapper(Context baseContext, int themeResId) : base(baseContext) { ThemeResId = themeResId; }
        protected ContextThemeWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public int ThemeResId { get; private set; }
        public virtual void SetTheme(int resid) => ThemeResId = resid;
    }

    // --- windows and displays --------------------------------------------------------------------------

    public class Display : Java.Lang.Object
    {
        internal static readonly Display Default = new Display();
        public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;
        public int Width => Resources.Shared.DisplayMetrics.WidthPixels;
        public int Height => Resources.Shared.DisplayMetrics.HeightPixels;
        public void GetMetrics(DisplayMetrics outMetrics) => outMetrics.SetToDefaults();
        public void GetRealMetrics(DisplayMetrics outMetrics) => outMetrics.SetToDefaults();
        public void GetSize(Point outSize) { outSize.X = Width; outSize.Y = Height; }
    }

    public interface IWindowManager : IViewManager
    {
        Display DefaultDisplay { get; }
    }

    internal sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        internal static readonly WindowManagerImpl Instance = new WindowManagerImpl();
        public Display DefaultDisplay => Display.Default;
        /// <summary>
        /// Both do nothing here; Android's window manager adds and removes a window for the view.
        /// </summary>
        public void AddView(View view, ViewGroup.LayoutParams @params) { }
        public void RemoveView(View view) { }
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(-1, -1) { }
        public SoftInput SoftInputMode { get; set; }
        public WindowManagerFlags Flags { get; set; }
    }

    public class Window : Java.Lang.Object
    {
        internal Window(View decorView) { DecorView = decorView; }
        public View DecorView { get; }
        public SoftInput SoftInputMode => Attributes.SoftInputMode;
        public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();
        public Color StatusBarColor { get; private set; }
        public Color NavigationBarColor { get; private set; }
        public void SetSoftInputMode(SoftInput mode) => Attributes.SoftInputMode = mode;
        public void AddFlags(WindowManagerFlags flags) => Attributes.Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Attributes.Flags &= ~flags;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Attributes.Flags = (Attributes.Flags & ~mask) | (flags & mask);
        public void SetStatusBarColor(Color color) => StatusBarColor = color;
        public void SetNavigationBarColor(Color color) => NavigationBarColor = color;
        public void SetBackgroundDrawable(Drawable drawable) { }
        public void SetBackgroundDrawableResource(int resId) { }
        public void SetLayout(int width, int height) { }
        public View CurrentFocus => DecorView.FindFocus();
    }

    public class Surface : Java.Lang.Object
    {
        public Surface(SurfaceTexture surfaceTexture) { SurfaceTexture = surfaceTexture; }
        public SurfaceTexture SurfaceTexture { get; }
        public void Release() { }
    }

    public class TextureView : View
    {
        public interface ISurfaceTextureListener : IJavaObject
        {
            void OnSurfaceTextureAvailable(SurfaceTexture surface, int width, int height);
            bool OnSurfaceTextureDestroyed(SurfaceTexture surface);
            void OnSurfaceTextureSizeChanged(SurfaceTexture surface, int width, int height);
            void OnSurfaceTextureUpdated(SurfaceTexture surface);
        }
        public TextureView(Context context) : base(context) { }
        public TextureView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextureView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        protected TextureView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        // The host's screen gives it a surface at once.
        public bool IsAvailable => true;
        public SurfaceTexture SurfaceTexture { get; } = new SurfaceTexture(0);
        /// <summary>
        /// Never called here; Android calls its OnSurfaceTextureAvailable once the view is attached
        /// and its surface is ready.
        /// </summary>
        public ISurfaceTextureListener SurfaceTextureListener { get; set; }
        public Matrix Transform { get; private set; }
        public void SetTransform(Matrix transform) => Transform = transform;
    }

    public class SurfaceView : View
    {
        public SurfaceView(Context context) : base(context) { }
        public SurfaceView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    // --- gestures ----------------------------------------------------------------------------------

    public class GestureDetector : Java.Lang.Object
    {
        public interface IOnGestureListener : IJavaObject
        {
            bool OnDown(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            void OnLongPress(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnShowPress(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }
        public interface IOnDoubleTapListener : IJavaObject
        {
            bool OnDoubleTap(MotionEvent e);
            bool OnDoubleTapEvent(MotionEvent e);
            bool OnSingleTapConfirmed(MotionEvent e);
        }
        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener, IOnDoubleTapListener
        {
            public SimpleOnGestureListener() { }
            protected SimpleOnGestureListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
            public virtual void OnLongPress(MotionEvent e) { }
            public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
            public virtual void OnShowPress(MotionEvent e) { }
            public virtual bool OnSingleTapUp(MotionEvent e) => false;
            public virtual bool OnDoubleTap(MotionEvent e) => false;
            public virtual bool OnDoubleTapEvent(MotionEvent e) => false;
            public virtual bool OnSingleTapConfirmed(MotionEvent e) => false;
        }

        readonly IOnGestureListener listener;
        MotionEvent down;
        public GestureDetector(Context context, IOnGestureListener listener) { this.listener = listener; }
        public GestureDetector(IOnGestureListener listener) { this.listener = listener; }

        // Down, then Up: a tap; Down, then Up elsewhere: a fling with the travelled distance as velocity.
        public bool OnTouchEvent(MotionEvent e)
        {
            // Move and Cancel are ignored, and OnScroll, OnLongPress, OnShowPress and the
            // double-tap callbacks are never called here. Android flings only above a minimum
            // velocity in pixels per second; here a Down at (0,0) and an Up at (12,3) give OnFling
            // with 12 and 3, since 12 is not under 10.
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    down = e;
                    return listener.OnDown(e);
                case MotionEventActions.Up:
                    if (down == null) return false;
                    var start = down; down = null;
                    float dx = e.GetX() - start.GetX(), dy = e.GetY() - start.GetY();
                    if (Math.Abs(dx) < 10 && Math.Abs(dy) < 10) return listener.OnSingleTapUp(e);
                    return listener.OnFling(start, e, dx, dy);
            }
            return false;
        }
    }

    // --- menus -------------------------------------------------------------------------------------

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
        int GroupId { get; }
        int Order { get; }
        string Title { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsChecked { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetTitle(Java.Lang.ICharSequence title);
        IMenuItem SetTitle(int titleRes);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetChecked(bool @checked);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetIcon(Drawable icon);
    }

    public interface IMenu : IJavaObject
    {
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
        bool HasVisibleItems { get; }
        IMenuItem Add(string title);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        void RemoveItem(int id);
        void Clear();
    }

    public sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        internal MenuItem(int groupId, int itemId, int order, string title) { GroupId = groupId; ItemId = itemId; Order = order; Title = title; }
        public int ItemId { get; }
        public int GroupId { get; }
        public int Order { get; }
        public string Title { get; private set; }
        public Java.Lang.ICharSequence TitleFormatted { get; private set; }
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public bool IsChecked { get; private set; }
        public int IconResId { get; private set; }
        public IMenuItem SetTitle(string title) { Title = title; TitleFormatted = title == null ? null : new Java.Lang.String(title); return this; }
        public IMenuItem SetTitle(Java.Lang.ICharSequence title) { Title = title?.ToString(); TitleFormatted = title; return this; }
        public IMenuItem SetTitle(int titleRes) => SetTitle(Resources.Shared.GetString(titleRes));
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetChecked(bool @checked) { IsChecked = @checked; return this; }
        public IMenuItem SetIcon(int iconRes) { IconResId = iconRes; return this; }
        /// <summary>
        /// The drawable is ignored here; Android's item keeps it as its icon.
        /// </summary>
        public IMenuItem SetIcon(Drawable icon) => this;
        public override string ToString() => Title;
    }

    // A menu's items, kept in order of their Order value.
    public sealed class MenuBuilder : Java.Lang.Object, IMenu
    {
        readonly List<MenuItem> items = new List<MenuItem>();
        public IReadOnlyList<MenuItem> Items => items;
        public IMenuItem FindItem(int id) => items.FirstOrDefault(i => i.ItemId == id);
        public IMenuItem GetItem(int index) => items[index];
        public int Size() => items.Count;
        public bool HasVisibleItems => items.Any(i => i.IsVisible);
        public IMenuItem Add(string title) => Add(0, 0, 0, title);
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(groupId, itemId, order, null);
            item.SetTitle(title);
            int at = items.FindIndex(i => i.Order > order);
            if (at < 0) items.Add(item); else items.Insert(at, item);
            return item;
        }
        public void RemoveItem(int id) => items.RemoveAll(i => i.ItemId == id);
        public void Clear() => items.Clear();
    }

    // Reads <menu><item android:id android:title android:orderInCategory android:visible/></menu> files.
    public class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context) { Context = context; }
        public Context Context { get; }
        public void Inflate(int menuRes, IMenu menu)
        {
            var res = Resources.Shared;
            var path = res.GetFilePath(menuRes) ?? throw new Resources.NotFoundException("Resource ID #0x" + menuRes.ToString("x"));
            // Descendants also finds items in a nested menu and adds them to this menu; Android
            // puts them in a submenu and also reads icons, groups and checkable.
            foreach (var e in System.Xml.Linq.XDocument.Load(path).Root.Descendants().Where(d => d.Name.LocalName == "item"))
            {
                var a = new AttributeMap(e);
                var title = a.Value("title");
                var item = menu.Add(0, a.Reference("id") ?? 0, int.TryParse(a.Value("orderInCategory"), out var o) ? o : 0, title == null ? null : a.Text(title));
                if (a.Value("visible") == "false") item.SetVisible(false);
                if (a.Value("enabled") == "false") item.SetEnabled(false);
                if (a.Value("checked") == "true") item.SetChecked(true);
            }
        }
    }
}

namespace Android.Graphics
{
    public class Point : Java.Lang.Object
    {
        public Point() { }
        public Point(int x, int y) { X = x; Y = y; }
        public int X { get; set; }
        public int Y { get; set; }
    }
}

namespace Android.Views.Accessibility
{
    public class AccessibilityEvent : Java.Lang.Object { }
    public class AccessibilityNodeInfo : Java.Lang.Object { }
}

namespace Android.Views.Animations
{
    public interface IInterpolator : ITimeInterpolator { }
    public class LinearInterpolator : Java.Lang.Object, IInterpolator { public float GetInterpolation(float input) => input; }
    /// <summary>
    /// Android's version eases in and out with a cosine curve; this one returns its input
    /// unchanged, like the linear interpolator.
    /// </summary>
    public class AccelerateDecelerateInterpolator : Java.Lang.Object, IInterpolator { public float GetInterpolation(float input) => input; }

    // A view animation: nothing moves; StartAnimation on a view tells the listener it started and ended.
    public class Animation : Java.Lang.Object
    {
        public interface IAnimationListener : IJavaObject
        {
            void OnAnimationEnd(Animation animation);
            void OnAnimationRepeat(Animation animation);
            void OnAnimationStart(Animation animation);
        }
        public class AnimationEndEventArgs : EventArgs { public AnimationEndEventArgs(Animation a) { Animation = a; } public Animation Animation { get; } }
        public class AnimationStartEventArgs : EventArgs { public AnimationStartEventArgs(Animation a) { Animation = a; } public Animation Animation { get; } }

        public Animation() { }
        internal Animation(int resourceId) { ResourceId = resourceId; }
        public int ResourceId { get; }
        public long Duration { get; set; }
        public bool FillAfter { get; set; }
        public long StartOffset { get; set; }
        public int RepeatCount { get; set; }
        public IAnimationListener Listener { get; private set; }
        public void SetAnimationListener(IAnimationListener listener) => Listener = listener;
        public event EventHandler<AnimationStartEventArgs> AnimationStart;
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;
        public void Cancel() { }
        public void Reset() { }
        internal void RunAtOnce()
        {
            Listener?.OnAnimationStart(this);
            AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
            Listener?.OnAnimationEnd(this);
            AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
        }
    }

    public static class AnimationUtils
    {
        /// <summary>
        /// The resource is never read here, so any id gives an empty animation; Android parses the
        /// animation XML and throws for an id it cannot find.
        /// </summary>
        public static Animation LoadAnimation(Context context, int id) => new Animation(id);
    }
}

namespace Android.Views.InputMethods
{
    [Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
    [Flags] public enum ShowFlags { Implicit = 1, Forced = 2 }
    public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7 }

    // There is no keyboard: it only remembers whether it was asked to show.
    public class InputMethodManager : Java.Lang.Object
    {
        internal static readonly InputMethodManager Instance = new InputMethodManager();
        public bool IsSoftInputShown { get; private set; }
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) { IsSoftInputShown = false; return true; }
        public bool HideSoftInputFromWindow(IBinder windowToken, int flags) => HideSoftInputFromWindow(windowToken, (HideSoftInputFlags)flags);
        public bool ShowSoftInput(View view, ShowFlags flags) { IsSoftInputShown = true; return true; }
        public bool ShowSoftInput(View view, int flags) => ShowSoftInput(view, (ShowFlags)flags);
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => IsSoftInputShown = !IsSoftInputShown;
        public bool IsActive => true;
    }
}
