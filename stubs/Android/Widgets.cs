// Stand-in for the Android host's widgets (Android.Widget): each widget keeps its state (text, checked, progress, adapter, tabs) and raises its events when that state is changed.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }
    public enum ToastLength { Short = 0, Long = 1 }
    public enum LayoutRules
    {
        LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignBaseline = 4, AlignLeft = 5, AlignTop = 6, AlignRight = 7, AlignBottom = 8,
        AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14,
        CenterVertical = 15, StartOf = 16, EndOf = 17, AlignStart = 18, AlignEnd = 19, AlignParentStart = 20, AlignParentEnd = 21,
    }

    // --- text ------------------------------------------------------------------------------------------

    public class TextView : View
    {
        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }
        public interface IOnEditorActionListener : IJavaObject { bool OnEditorAction(TextView v, Android.Views.InputMethods.ImeAction actionId, KeyEvent e); }
        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, Android.Views.InputMethods.ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public Android.Views.InputMethods.ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        ICharSequence text = new Java.Lang.String("");
        ICharSequence hint;
        IInputFilter[] filters = new IInputFilter[0];
        readonly List<ITextWatcher> watchers = new List<ITextWatcher>();
        int selStart, selEnd;

        public TextView(Context context) : base(context) { Install(Wrap("")); }
        public TextView(Context context, IAttributeSet attrs) : this(context, attrs, 0, 0) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            var a = attrs.AsMap();
            Install(Wrap(a.Value("text") is string t ? a.Text(t) : ""));
            if (a.Value("hint") is string h) hint = new Java.Lang.String(a.Text(h));
            if (a.ColorValue(a.Value("textColor")) is Color c) currentTextColor = c.ToArgb();
        }
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected virtual bool IsEditable => false;
        ICharSequence Wrap(string s) => IsEditable ? new SpannableStringBuilder(s ?? "") : new Java.Lang.String(s ?? "");

        public virtual string Text { get => text.ToString(); set => SetText(value, BufferType.Normal); }
        public virtual ICharSequence TextFormatted { get => text; set => SetText(value, BufferType.Normal); }
        public virtual string Hint { get => hint?.ToString(); set => hint = value == null ? null : new Java.Lang.String(value); }
        public virtual ICharSequence HintFormatted { get => hint; set => hint = value; }
        public IEditable EditableText => text as IEditable;
        public int Length() => text.Length();
        public int SelectionStart => selStart;
        public int SelectionEnd => selEnd;
        public bool HasSelection => selStart != selEnd;

        public void SetText(string text, BufferType type) => SetText(text == null ? new Java.Lang.String("") : new Java.Lang.String(text), type);
        public void SetText(int resid) => SetText(Resources.GetText(resid), BufferType.Normal);
        public void SetText(int resid, BufferType type) => SetText(Resources.GetText(resid), type);
        public void SetText(char[] text, int start, int len) => SetText(new string(text, start, len), BufferType.Normal);
        public void SetText(ICharSequence value, BufferType type)
        {
            value ??= new Java.Lang.String("");
            foreach (var f in filters)
            {
                var o = f.FilterFormatted(value, 0, value.Length(), new SpannableString(""), 0, 0);
                if (o != null) value = o;
            }
            var old = text;
            int before = old.Length(), after = value.Length();
            NotifyBefore(old, 0, before, after);
            Install(IsEditable ? new SpannableStringBuilder(value) : type == BufferType.Spannable && !(value is ISpannable) ? new SpannableString(value) : value);
            NotifyAfter(0, before, after);
        }

        // Takes the text without telling anyone; an editable text reports its own edits from now on.
        void Install(ICharSequence value)
        {
            if (text is SpannableStringBuilder oldEditable) { oldEditable.Changed = null; oldEditable.Changing = null; }
            text = value;
            if (text is SpannableStringBuilder editable)
            {
                editable.SetFilters(filters);
                editable.Changing = (st, removed, inserted) => NotifyBefore(text, st, removed, inserted);
                editable.Changed = (st, removed, inserted) => { SetSelectionInternal(st + inserted, st + inserted); NotifyAfter(st, removed, inserted); };
            }
            selStart = selEnd = IsEditable ? value.Length() : 0;
        }

        void NotifyBefore(ICharSequence s, int start, int count, int after)
        {
            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(s, start, count, after));
            foreach (var w in watchers.ToList()) w.BeforeTextChanged(s, start, count, after);
        }
        void NotifyAfter(int start, int before, int after)
        {
            OnTextChanged(text, start, before, after);
            TextChanged?.Invoke(this, new TextChangedEventArgs(text, start, before, after));
            foreach (var w in watchers.ToList()) w.OnTextChanged(text, start, before, after);
            var editable = text as IEditable;
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
            foreach (var w in watchers.ToList()) w.AfterTextChanged(editable);
        }

        protected virtual void OnTextChanged(ICharSequence text, int start, int lengthBefore, int lengthAfter) { }
        protected virtual void OnSelectionChanged(int selStart, int selEnd) { }
        internal void SetSelectionInternal(int start, int end)
        {
            int len = text.Length();
            start = System.Math.Clamp(start, 0, len); end = System.Math.Clamp(end, 0, len);
            if (start == selStart && end == selEnd) return;
            selStart = start; selEnd = end;
            OnSelectionChanged(start, end);
        }

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;
        public void AddTextChangedListener(ITextWatcher watcher) => watchers.Add(watcher);
        public void RemoveTextChangedListener(ITextWatcher watcher) => watchers.Remove(watcher);
        IOnEditorActionListener editorActionListener;
        public void SetOnEditorActionListener(IOnEditorActionListener l) => editorActionListener = l;

        // What the keyboard's action key does (a host calls it for "done"/"send").
        public virtual void OnEditorAction(Android.Views.InputMethods.ImeAction actionCode)
        {
            if (editorActionListener != null && editorActionListener.OnEditorAction(this, actionCode, null)) return;
            EditorAction?.Invoke(this, new EditorActionEventArgs(true, actionCode, null));
        }

        int currentTextColor = unchecked((int)0xff000000);
        ColorStateList textColors;
        public int CurrentTextColor => currentTextColor;
        public ColorStateList TextColors => textColors ?? ColorStateList.ValueOf(new Color(currentTextColor));
        public virtual void SetTextColor(Color color) { currentTextColor = color.ToArgb(); textColors = null; }
        /// <summary>
        /// A null list is accepted here and keeps the current colour, while Android's TextView
        /// throws NullPointerException.
        /// </summary>
        public virtual void SetTextColor(ColorStateList colors) { textColors = colors; currentTextColor = colors?.DefaultColor ?? currentTextColor; }
        public ColorStateList HintTextColors { get; private set; }
        public void SetHintTextColor(Color color) => HintTextColors = ColorStateList.ValueOf(color);
        public void SetHintTextColor(ColorStateList colors) => HintTextColors = colors;
        public ColorStateList LinkTextColors { get; private set; }
        public void SetLinkTextColor(Color color) => LinkTextColors = ColorStateList.ValueOf(color);

        /// <summary>
        /// Fixed at 42 pixels, which is 14 times a density of 3. On Android the default size comes
        /// from the theme and the device's screen density.
        /// </summary>
        public virtual float TextSize { get; set; } = 14f * 3f;
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = TypedValue.ApplyDimension(unit, size, Resources.DisplayMetrics);
        public virtual Typeface Typeface { get; set; } = Typeface.Default;
        public void SetTypeface(Typeface tf) => Typeface = tf;
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = Typeface.Create(tf, style);
        public virtual GravityFlags Gravity { get; set; }
        public virtual InputTypes InputType { get; set; }
        public virtual IMovementMethod MovementMethod { get; set; }
        public virtual ITransformationMethod TransformationMethod { get; set; }
        public virtual TextUtils.TruncateAt Ellipsize { get; set; }
        public int MaxLines { get; private set; } = int.MaxValue;
        public int MinLines { get; private set; }
        public int MaxWidth { get; private set; } = int.MaxValue;
        /// <summary>
        /// Counts only the pieces split at '\n', so wrapping is not seen: a long single line gives
        /// 1. Android counts the laid-out lines, wrapped ones included, and gives 0 before layout.
        /// </summary>
        public int LineCount => text.ToString().Split('\n').Length;
        public int TextAppearance { get; private set; }
        public bool LinksClickable { get; set; } = true;
        public Android.Views.InputMethods.ImeAction ImeOptions { get; set; }
        public TextPaint Paint { get; } = new TextPaint();
        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        public void SetMinLines(int minLines) => MinLines = minLines;
        public void SetLines(int lines) { MaxLines = MinLines = lines; }
        public void SetSingleLine() => SetLines(1);
        public void SetSingleLine(bool singleLine) { if (singleLine) SetLines(1); else MaxLines = int.MaxValue; }
        public void SetMaxWidth(int maxPixels) => MaxWidth = maxPixels;
        public void SetFilters(IInputFilter[] filters) { this.filters = filters ?? new IInputFilter[0]; (text as SpannableStringBuilder)?.SetFilters(this.filters); }
        public IInputFilter[] GetFilters() => filters;
        /// <summary>
        /// Only the resource id is recorded here, while Android applies the style's text size,
        /// colour and typeface.
        /// </summary>
        public void SetTextAppearance(Context context, int resId) => TextAppearance = resId;
        public void SetTextAppearance(int resId) => TextAppearance = resId;
        /// <summary>
        /// This setter and the compound-drawable and line-spacing setters below do nothing in this
        /// stub. Android keeps the values and uses them to lay out and draw the text.
        /// </summary>
        public void SetHorizontallyScrolling(bool whether) { }
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { }
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) { }
        public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom) { }
        public void SetLineSpacing(float add, float mult) { }
        public void Append(string text) { if (EditableText is IEditable e) e.Append(text); else SetText(Text + text, BufferType.Normal); }

        public override string ToString() => base.ToString() + " \"" + Text + "\"";
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        protected override bool IsEditable => true;
        public void SetSelection(int index) => SetSelectionInternal(index, index);
        public void SetSelection(int start, int stop) => SetSelectionInternal(start, stop);
        public void SelectAll() => SetSelectionInternal(0, Length());
        public void ExtendSelection(int index) => SetSelectionInternal(SelectionStart, index);
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public interface ICheckable : IJavaObject { bool Checked { get; set; } void Toggle(); }

    public class CheckedTextView : TextView, ICheckable
    {
        public CheckedTextView(Context context) : base(context) { }
        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs) { Checked = attrs.AsMap().Value("checked") == "true"; }
        protected CheckedTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual bool Checked { get; set; }
        public virtual void Toggle() => Checked = !Checked;
        /// <summary>
        /// Ignored here, while Android draws the given drawable as the check mark.
        /// </summary>
        public void SetCheckMarkDrawable(int resId) { }
    }

    public abstract class CompoundButton : Button, ICheckable
    {
        public interface IOnCheckedChangeListener : IJavaObject { void OnCheckedChanged(CompoundButton buttonView, bool isChecked); }
        public class CheckedChangeEventArgs : EventArgs { public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; } public bool IsChecked { get; } }

        bool isChecked;
        IOnCheckedChangeListener listener;
        protected CompoundButton(Context context) : base(context) { }
        protected CompoundButton(Context context, IAttributeSet attrs) : this(context, attrs, 0, 0) { }
        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            if (attrs != null) isChecked = attrs.AsMap().Value("checked") == "true";
        }
        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public void SetOnCheckedChangeListener(IOnCheckedChangeListener l) => listener = l;
        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                listener?.OnCheckedChanged(this, value);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }
        public virtual void Toggle() => Checked = !Checked;
        public override bool PerformClick() { Toggle(); return base.PerformClick(); }
        public ColorStateList ButtonTintList { get; set; }
        public Drawable ButtonDrawable { get; private set; }
        public void SetButtonDrawable(int resId) => ButtonDrawable = resId == 0 ? null : Resources.GetDrawable(resId);
        public void SetButtonDrawable(Drawable d) => ButtonDrawable = d;
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected RadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        // A radio button is only turned on by a click; its group turns the others off.
        public override void Toggle() { if (!Checked) Checked = true; }
        public override bool Checked
        {
            get => base.Checked;
            set { base.Checked = value; if (value && Parent is RadioGroup g) g.OnChildChecked(this); }
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected Switch(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public ColorStateList ThumbTintList { get; set; }
        public ColorStateList TrackTintList { get; set; }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context) { }
        public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    // --- images ----------------------------------------------------------------------------------------

    public class ImageView : View
    {
        public sealed class ScaleType : Java.Lang.Object
        {
            ScaleType(string name) { Name = name; }
            public string Name { get; }
            public static ScaleType Center { get; } = new ScaleType("CENTER");
            public static ScaleType CenterCrop { get; } = new ScaleType("CENTER_CROP");
            public static ScaleType CenterInside { get; } = new ScaleType("CENTER_INSIDE");
            public static ScaleType FitCenter { get; } = new ScaleType("FIT_CENTER");
            public static ScaleType FitXy { get; } = new ScaleType("FIT_XY");
            public static ScaleType Matrix { get; } = new ScaleType("MATRIX");
            public override string ToString() => Name;
        }

        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : this(context, attrs, 0, 0) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            if (attrs == null) return;
            var a = attrs.AsMap();
            var src = a.Value("src") ?? a.Value("srcCompat");
            if (src != null) { drawable = a.Drawable(src); ImageResourceId = drawable?.ResourceId ?? 0; }
        }
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        Drawable drawable;
        public Drawable Drawable => drawable;
        // What was last shown: a resource id, a bitmap or a URI (the others are cleared).
        public int ImageResourceId { get; private set; }
        public Bitmap ImageBitmap { get; private set; }
        public Android.Net.Uri ImageUri { get; private set; }

        public virtual void SetImageResource(int resId) { ImageResourceId = resId; ImageBitmap = null; ImageUri = null; drawable = resId == 0 ? null : Resources.GetDrawable(resId); }
        public virtual void SetImageBitmap(Bitmap bm) { ImageBitmap = bm; ImageResourceId = 0; ImageUri = null; drawable = bm == null ? null : new BitmapDrawable(Resources, bm); }
        public virtual void SetImageDrawable(Drawable d) { drawable = d; ImageResourceId = d?.ResourceId ?? 0; ImageBitmap = (d as BitmapDrawable)?.Bitmap; ImageUri = null; }
        /// <summary>
        /// No image is loaded, so Drawable becomes null. Android decodes the URI's content and
        /// shows it, so its Drawable is set.
        /// </summary>
        public virtual void SetImageURI(Android.Net.Uri uri) { ImageUri = uri; ImageResourceId = 0; ImageBitmap = null; drawable = null; }

        public ColorFilter ColorFilter { get; private set; }
        public void SetColorFilter(Color color) => ColorFilter = new PorterDuffColorFilter(color, PorterDuff.Mode.SrcAtop);
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);
        public void SetColorFilter(ColorFilter cf) => ColorFilter = cf;
        public void ClearColorFilter() => ColorFilter = null;
        public ColorStateList ImageTintList { get; set; }
        public ScaleType CurrentScaleType { get; private set; } = ScaleType.FitCenter;
        public void SetScaleType(ScaleType scaleType) => CurrentScaleType = scaleType;
        public bool AdjustViewBounds { get; set; }
        public int ImageAlpha { get; set; } = 255;
        public void SetImageAlpha(int alpha) => ImageAlpha = alpha;
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { Clickable = true; }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Clickable = true; }
        protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    // --- progress --------------------------------------------------------------------------------------

    public class ProgressBar : View
    {
        int progress, max = 100;
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : this(context, attrs, 0, 0) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            if (attrs == null) return;
            var a = attrs.AsMap();
            if (int.TryParse(a.Value("max"), out var m)) max = m;
            if (int.TryParse(a.Value("progress"), out var p)) progress = p;
            Indeterminate = a.Value("indeterminate") == "true";
            if (a.Value("progressDrawable") is string pd) ProgressDrawable = a.Drawable(pd);
        }
        protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual int Max { get => max; set { max = value; if (progress > max) progress = max; } }
        public virtual int Progress { get => progress; set => SetProgress(value, false); }
        public virtual int SecondaryProgress { get; set; }
        public virtual bool Indeterminate { get; set; }
        public virtual Drawable ProgressDrawable { get; set; }
        public virtual Drawable IndeterminateDrawable { get; set; }
        public ColorStateList ProgressTintList { get; set; }
        public ColorStateList ProgressBackgroundTintList { get; set; }
        public ColorStateList IndeterminateTintList { get; set; }
        public void IncrementProgressBy(int diff) => Progress += diff;
        /// <summary>
        /// The animate flag is ignored and the change is immediate, while Android animates the bar
        /// when the flag is true.
        /// </summary>
        public void SetProgress(int value, bool animate) { value = System.Math.Clamp(value, 0, max); if (value == progress) return; progress = value; OnProgressRefresh(value, false); }
        internal virtual void OnProgressRefresh(int value, bool fromUser) { }
    }

    public abstract class AbsSeekBar : ProgressBar
    {
        protected AbsSeekBar(Context context) : base(context) { }
        protected AbsSeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsSeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Drawable Thumb { get; set; }
    }

    public class SeekBar : AbsSeekBar
    {
        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser) { SeekBar = seekBar; Progress = progress; FromUser = fromUser; }
            public SeekBar SeekBar { get; }
            public int Progress { get; }
            public bool FromUser { get; }
        }
        public class StartTrackingTouchEventArgs : EventArgs { public StartTrackingTouchEventArgs(SeekBar s) { SeekBar = s; } public SeekBar SeekBar { get; } }
        public class StopTrackingTouchEventArgs : EventArgs { public StopTrackingTouchEventArgs(SeekBar s) { SeekBar = s; } public SeekBar SeekBar { get; } }
        public SeekBar(Context context) : base(context) { }
        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        public event EventHandler<StartTrackingTouchEventArgs> StartTrackingTouch;
        public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch;
        internal override void OnProgressRefresh(int value, bool fromUser) => ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, value, fromUser));
        // What a finger drag does: tracking starts, the progress moves (from the user), tracking stops.
        public void DragTo(int progress)
        {
            StartTrackingTouch?.Invoke(this, new StartTrackingTouchEventArgs(this));
            int v = System.Math.Clamp(progress, 0, Max);
            if (v != Progress) { base.SetProgress(v, false); }
            StopTrackingTouch?.Invoke(this, new StopTrackingTouchEventArgs(this));
        }
    }

    // --- layouts ---------------------------------------------------------------------------------------

    public class FrameLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { Gravity = ParseGravity(attrs.AsMap().Value("layout_gravity")); }
            protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public GravityFlags Gravity { get; set; }
        }
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// Children are never measured or placed by this layout or by the others below with an
        /// empty OnLayout. Android positions them in this call.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        public Drawable Foreground { get; set; }

        internal static GravityFlags ParseGravity(string value)
        {
            if (string.IsNullOrEmpty(value)) return GravityFlags.NoGravity;
            GravityFlags g = 0;
            foreach (var part in value.Split('|'))
                g |= part.Trim() switch
                {
                    "center" => GravityFlags.Center, "center_vertical" => GravityFlags.CenterVertical, "center_horizontal" => GravityFlags.CenterHorizontal,
                    "left" => GravityFlags.Left, "right" => GravityFlags.Right, "top" => GravityFlags.Top, "bottom" => GravityFlags.Bottom,
                    "start" => GravityFlags.Start, "end" => GravityFlags.End, "fill" => GravityFlags.Fill, _ => 0,
                };
            return g;
        }
    }

    public class LinearLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(MarginLayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                var a = attrs.AsMap();
                Weight = float.TryParse(a.Value("layout_weight"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var w) ? w : 0;
                Gravity = FrameLayout.ParseGravity(a.Value("layout_gravity"));
            }
            protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; }
        }

        Orientation orientation;
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : this(context, attrs, 0, 0) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            if (attrs != null && attrs.AsMap().Value("orientation") == "vertical") orientation = Orientation.Vertical;
        }
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual Orientation Orientation { get => orientation; set => orientation = value; }
        public GravityFlags Gravity { get; private set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        public float WeightSum { get; set; }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => orientation == Orientation.Horizontal
            ? new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
            : new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
    }

    public class RadioGroup : LinearLayout
    {
        public class CheckedChangeEventArgs : EventArgs { public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; } public int CheckedId { get; } }
        public RadioGroup(Context context) : base(context) { }
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int CheckedRadioButtonId { get; private set; } = -1;
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        /// <summary>
        /// An id of -1 finds no button here, so nothing changes. Android treats Check(-1) as
        /// ClearCheck.
        /// </summary>
        public void Check(int id) { if (FindViewById(id) is RadioButton r) r.Checked = true; }
        /// <summary>
        /// CheckedChange is not raised here, while Android tells its listener with a checked id of
        /// -1.
        /// </summary>
        public void ClearCheck() { for (int i = 0; i < ChildCount; i++) if (GetChildAt(i) is RadioButton r) r.Checked = false; CheckedRadioButtonId = -1; }
        internal void OnChildChecked(RadioButton button)
        {
            for (int i = 0; i < ChildCount; i++) if (GetChildAt(i) is RadioButton r && r != button) r.Checked = false;
            CheckedRadioButtonId = button.Id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(button.Id));
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams
        {
            readonly Dictionary<LayoutRules, int> rules = new Dictionary<LayoutRules, int>();
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(MarginLayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
            protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public void AddRule(LayoutRules verb) => rules[verb] = -1;
            public void AddRule(LayoutRules verb, int subject) => rules[verb] = subject;
            public void RemoveRule(LayoutRules verb) => rules.Remove(verb);
            public int[] GetRules() => Enumerable.Range(0, 22).Select(i => rules.TryGetValue((LayoutRules)i, out var v) ? v : 0).ToArray();
            public int GetRule(LayoutRules verb) => rules.TryGetValue(verb, out var v) ? v : 0;
        }
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        public GravityFlags Gravity { get; private set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
    }

    public class TableLayout : LinearLayout
    {
        public TableLayout(Context context) : base(context) { Orientation = Orientation.Vertical; }
        public TableLayout(Context context, IAttributeSet attrs) : base(context, attrs) { Orientation = Orientation.Vertical; }
        protected TableLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class TableRow : LinearLayout
    {
        public TableRow(Context context) : base(context) { }
        public TableRow(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class GridLayout : ViewGroup
    {
        public GridLayout(Context context) : base(context) { }
        public GridLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
    }

    public class Space : View
    {
        public Space(Context context) : base(context) { }
        public Space(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// Scrolls to a fixed large offset rather than to the end of the content, and always
        /// returns true. Android scrolls to the child's edge and returns whether the focus moved.
        /// </summary>
        public bool FullScroll(FocusSearchDirection direction) { ScrollTo(0, direction == FocusSearchDirection.Up ? 0 : int.MaxValue / 2); return true; }
        /// <summary>
        /// Both smooth scrolls jump at once here, while Android animates the move.
        /// </summary>
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
        public void SmoothScrollBy(int dx, int dy) => ScrollBy(dx, dy);
        public bool FillViewport { get; set; }
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool FullScroll(FocusSearchDirection direction) { ScrollTo(direction == FocusSearchDirection.Left ? 0 : int.MaxValue / 2, 0); return true; }
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
    }

    public class VideoView : SurfaceView
    {
        public VideoView(Context context) : base(context) { }
        public VideoView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Android.Net.Uri VideoUri { get; private set; }
        public bool IsPlaying { get; private set; }
        public void SetVideoURI(Android.Net.Uri uri) => VideoUri = uri;
        public void SetVideoPath(string path) => VideoUri = Android.Net.Uri.Parse(path);
        /// <summary>
        /// Nothing is played: only IsPlaying changes. Android decodes and shows the video.
        /// </summary>
        public void Start() => IsPlaying = true;
        public void Pause() => IsPlaying = false;
        public void StopPlayback() => IsPlaying = false;
        /// <summary>
        /// Ignored here, while Android attaches the controller to the video.
        /// </summary>
        public void SetMediaController(MediaController controller) { }
    }

    public class MediaController : FrameLayout
    {
        public MediaController(Context context) : base(context) { }
        /// <summary>
        /// Ignored here, while Android places the controller over the anchor view.
        /// </summary>
        public void SetAnchorView(View view) { }
    }

    // --- adapters --------------------------------------------------------------------------------------

    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }
    public interface IListAdapter : IAdapter { }
    public interface ISpinnerAdapter : IAdapter { View GetDropDownView(int position, View convertView, ViewGroup parent); }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public event EventHandler DataSetChanged;
        public virtual void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object ?? (this[position] == null ? null : new Java.Lang.String(this[position].ToString()));
    }

    // Shows each item's text in the layout's text1 TextView (or its root TextView).
    public class ArrayAdapter : BaseAdapter
    {
        readonly Context context;
        readonly int resource;
        int dropDownResource;
        protected readonly List<object> items;

        public ArrayAdapter(Context context, int textViewResourceId, System.Collections.IList objects)
        {
            this.context = context; resource = dropDownResource = textViewResourceId;
            items = objects == null ? new List<object>() : objects.Cast<object>().ToList();
            source = objects;
        }
        protected ArrayAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        readonly System.Collections.IList source;

        public static ArrayAdapter CreateFromResource(Context context, int textArrayResId, int textViewResId) =>
            new ArrayAdapter(context, textViewResId, (context?.Resources ?? Resources.Shared).GetStringArray(textArrayResId));

        public Context Context => context;
        protected IList<object> Items => source != null ? source.Cast<object>().ToList() : items;
        public override int Count => Items.Count;
        public override Java.Lang.Object GetItem(int position) => Items[position] switch { null => null, Java.Lang.Object o => o, var v => new Java.Lang.String(v.ToString()) };
        public override long GetItemId(int position) => position;
        public void SetDropDownViewResource(int resource) => dropDownResource = resource;
        public override View GetView(int position, View convertView, ViewGroup parent) => Make(position, convertView, parent, resource);
        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => Make(position, convertView, parent, dropDownResource);

        View Make(int position, View convertView, ViewGroup parent, int layout)
        {
            var view = convertView ?? LayoutInflater.From(context ?? parent?.Context).Inflate(layout, parent, false);
            // With no field id, Android throws IllegalStateException when the row's root is not a
            // TextView. This stub instead falls back to a child with id text1, and if there is
            // none it returns the view with no text set.
            var text = view as TextView ?? view.FindViewById<TextView>(Android.Resource.Id.Text1);
            if (text != null) text.Text = Items[position]?.ToString();
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId, new List<T>()) { }
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, (System.Collections.IList)(objects as System.Collections.IList ?? objects.ToList())) { }
        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : base(context, textViewResourceId, objects) { }
        protected ArrayAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public new T GetItem(int position) => (T)Items[position];
    }

    public abstract class AdapterView : ViewGroup
    {
        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
        public class NothingSelectedEventArgs : EventArgs { public NothingSelectedEventArgs(AdapterView parent) { Parent = parent; } public AdapterView Parent { get; } }
        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public int SelectedItemPosition { get; private set; } = -1;
        protected void Select(int position, View view)
        {
            if (position == SelectedItemPosition) return;
            SelectedItemPosition = position;
            if (position < 0) NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this));
            else ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, position));
        }
        public bool PerformItemClick(View view, int position, long id) { ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id)); return ItemClick != null; }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract T Adapter { get; set; }
    }

    public class ListView : AdapterView<IListAdapter>
    {
        IListAdapter adapter;
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// A view is made for every item at once, with no recycling, and the adapter's data is not
        /// watched after this. Android's ListView makes views only for the visible rows and
        /// refreshes them when NotifyDataSetChanged is called.
        /// </summary>
        public override IListAdapter Adapter { get => adapter; set { adapter = value; Rebuild(); } }
        void Rebuild()
        {
            RemoveAllViews();
            if (adapter == null) return;
            for (int i = 0; i < adapter.Count; i++) AddView(adapter.GetView(i, null, this));
        }
    }

    // Shows its selected item; a host picks another with SetSelection.
    public class Spinner : AdapterView<ISpinnerAdapter>
    {
        ISpinnerAdapter adapter;
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public override ISpinnerAdapter Adapter
        {
            get => adapter;
            // Item 0 is selected and ItemSelected is raised inside this setter. Android also
            // starts at the first item but reports the selection later, after layout.
            set { adapter = value; SetSelection(adapter != null && adapter.Count > 0 ? 0 : -1); }
        }
        public Java.Lang.Object SelectedItem => adapter != null && SelectedItemPosition >= 0 && SelectedItemPosition < adapter.Count ? adapter.GetItem(SelectedItemPosition) : null;
        public View SelectedView => ChildCount > 0 ? GetChildAt(0) : null;
        public GravityFlags Gravity { get; private set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        public void SetSelection(int position) => SetSelection(position, false);
        /// <summary>
        /// The animate flag has no effect here.
        /// </summary>
        public void SetSelection(int position, bool animate)
        {
            RemoveAllViews();
            View view = null;
            if (adapter != null && position >= 0 && position < adapter.Count) { view = adapter.GetView(position, null, this); AddView(view); }
            Select(position, view);
        }
    }

    // --- tabs ------------------------------------------------------------------------------------------

    public class TabWidget : LinearLayout
    {
        public TabWidget(Context context) : base(context) { }
        public TabWidget(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected TabWidget(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int TabCount => ChildCount;
        public View GetChildTabViewAt(int index) => GetChildAt(index);
        public bool StripEnabled { get; set; }
        public void SetCurrentTab(int index) { for (int i = 0; i < ChildCount; i++) GetChildAt(i).Selected = i == index; }
        /// <summary>
        /// Both divider setters do nothing here, while Android draws the divider between the tab
        /// indicators.
        /// </summary>
        public void SetDividerDrawable(int resId) { }
        public void SetDividerDrawable(Drawable d) { }
    }

    // Tabs with indicators in its TabWidget (android:id/tabs) and content in its FrameLayout (android:id/tabcontent).
    public class TabHost : FrameLayout
    {
        public interface IOnTabChangeListener : IJavaObject { void OnTabChanged(string tabId); }
        public interface ITabContentFactory : IJavaObject { View CreateTabContent(string tag); }
        public class TabChangedEventArgs : EventArgs { public TabChangedEventArgs(string tabId) { TabId = tabId; } public string TabId { get; } }

        public class TabSpec : Java.Lang.Object
        {
            internal TabSpec(TabHost host, string tag) { this.host = host; Tag = tag; }
            readonly TabHost host;
            public string Tag { get; }
            public View Indicator { get; private set; }
            public string Label { get; private set; }
            internal Func<View> ContentMaker { get; private set; }
            public TabSpec SetIndicator(View view) { Indicator = view; return this; }
            public TabSpec SetIndicator(string label) { Label = label; return this; }
            /// <summary>
            /// The icon is dropped here, while Android shows it beside the label.
            /// </summary>
            public TabSpec SetIndicator(string label, Drawable icon) { Label = label; return this; }
            public TabSpec SetContent(int viewId) { ContentMaker = () => host.FindViewById(viewId); return this; }
            public TabSpec SetContent(ITabContentFactory factory) { ContentMaker = () => factory.CreateTabContent(Tag); return this; }
            /// <summary>
            /// The intent is dropped, so the tab has no content. Android starts the intent's
            /// activity and shows its window in the tab.
            /// </summary>
            public TabSpec SetContent(Intent intent) { ContentMaker = null; return this; }
        }

        readonly List<TabSpec> tabs = new List<TabSpec>();
        IOnTabChangeListener listener;
        public TabHost(Context context) : base(context) { }
        public TabHost(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected TabHost(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public TabWidget TabWidget { get; private set; }
        public FrameLayout TabContentView { get; private set; }
        public int CurrentTab { get; private set; } = -1;
        public string CurrentTabTag => CurrentTab >= 0 ? tabs[CurrentTab].Tag : null;
        public View CurrentTabView => CurrentTab >= 0 ? TabWidget?.GetChildTabViewAt(CurrentTab) : null;
        public View CurrentView { get; private set; }
        public IReadOnlyList<TabSpec> Tabs => tabs;
        public event EventHandler<TabChangedEventArgs> TabChanged;

        public void Setup()
        {
            TabWidget = FindViewById<TabWidget>(Android.Resource.Id.Tabs) ?? throw new Java.Lang.RuntimeException("Your TabHost must have a TabWidget whose id attribute is 'android.R.id.tabs'");
            TabContentView = FindViewById<FrameLayout>(Android.Resource.Id.TabContent) ?? throw new Java.Lang.RuntimeException("Your TabHost must have a FrameLayout whose id attribute is 'android.R.id.tabcontent'");
        }
        public TabSpec NewTabSpec(string tag) => new TabSpec(this, tag);
        public void SetOnTabChangedListener(IOnTabChangeListener l) => listener = l;

        public void AddTab(TabSpec spec)
        {
            // Setup is called here when needed, while Android requires it to be called first.
            // Android also throws IllegalArgumentException for a spec with no indicator or no
            // content; here a spec with no label gets an indicator with empty text.
            if (TabWidget == null) Setup();
            var indicator = spec.Indicator ?? new TextView(Context) { Text = spec.Label };
            int index = tabs.Count;
            indicator.Click += (s, e) => CurrentTab2(index);
            TabWidget.AddView(indicator);
            tabs.Add(spec);
            if (CurrentTab == -1) CurrentTab2(0);
        }
        public void ClearAllTabs() { TabWidget?.RemoveAllViews(); TabContentView?.RemoveAllViews(); tabs.Clear(); CurrentTab = -1; }
        public void SetCurrentTab(int index) => CurrentTab2(index);
        public void SetCurrentTabByTag(string tag) { int i = tabs.FindIndex(t => t.Tag == tag); if (i >= 0) CurrentTab2(i); }

        void CurrentTab2(int index)
        {
            if (index < 0 || index >= tabs.Count || index == CurrentTab) return;
            if (CurrentView != null && CurrentView.Parent == TabContentView) CurrentView.Visibility = ViewStates.Gone;
            CurrentTab = index;
            TabWidget.SetCurrentTab(index);
            var content = tabs[index].ContentMaker?.Invoke();
            if (content != null)
            {
                if (content.Parent == null) TabContentView.AddView(content, new ViewGroup.LayoutParams(-1, -1));
                content.Visibility = ViewStates.Visible;
            }
            CurrentView = content;
            listener?.OnTabChanged(tabs[index].Tag);
            TabChanged?.Invoke(this, new TabChangedEventArgs(tabs[index].Tag));
        }
    }

    // --- toasts and popups -----------------------------------------------------------------------------

    // Show prints one line "[toast] text" to the console.
    public class Toast : Java.Lang.Object
    {
        Toast(Context context, string text, ToastLength duration) { Context = context; Text = text; Duration = duration; }
        public Context Context { get; }
        public string Text { get; private set; }
        public ToastLength Duration { get; set; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context, text, duration);
        public static Toast MakeText(Context context, ICharSequence text, ToastLength duration) => new Toast(context, text?.ToString(), duration);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context, (context?.Resources ?? Resources.Shared).GetString(resId), duration);
        public void SetText(string text) => Text = text;
        /// <summary>
        /// Gravity and offsets are ignored, since nothing is drawn on screen.
        /// </summary>
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }
        public void Show()
        {
            Console.Out.WriteLine("[toast] " + Text);
            Android.App.ActivityHost.OnShown(this);
        }
        /// <summary>
        /// Does nothing, as Show only prints. Android hides a toast that is showing.
        /// </summary>
        public void Cancel() { }
    }

    public class PopupWindow : Java.Lang.Object
    {
        public PopupWindow() { }
        /// <summary>
        /// Width and height are dropped in this stub, while Android keeps them as the popup's size.
        /// </summary>
        public PopupWindow(View contentView, int width, int height) { ContentView = contentView; }
        /// <summary>
        /// The focusable flag is dropped as well, while Android sets Focusable from it.
        /// </summary>
        public PopupWindow(View contentView, int width, int height, bool focusable) { ContentView = contentView; }
        public View ContentView { get; set; }
        public bool IsShowing { get; private set; }
        public bool Focusable { get; set; }
        public bool OutsideTouchable { get; set; }
        public event EventHandler DismissEvent;
        public void ShowAsDropDown(View anchor) { IsShowing = true; Android.App.ActivityHost.OnShown(this); }
        /// <summary>
        /// The offsets are dropped, while Android shifts the popup by them.
        /// </summary>
        public void ShowAsDropDown(View anchor, int xoff, int yoff) => ShowAsDropDown(anchor);
        /// <summary>
        /// Gravity and the x, y position are dropped, and the popup is treated as shown under
        /// parent. Android places it at that spot in the window.
        /// </summary>
        public void ShowAtLocation(View parent, GravityFlags gravity, int x, int y) => ShowAsDropDown(parent);
        public void Dismiss() { if (!IsShowing) return; IsShowing = false; DismissEvent?.Invoke(this, EventArgs.Empty); }
        /// <summary>
        /// Ignored here, while Android draws the popup on the given background.
        /// </summary>
        public void SetBackgroundDrawable(Drawable background) { }
    }

    // What both popup menus (framework and AppCompat) do: Show prints the items; a host picks one with Choose.
    public abstract class PopupMenuBase : Java.Lang.Object
    {
        protected PopupMenuBase(Context context, View anchor) { Context = context; Anchor = anchor; }
        public Context Context { get; }
        public View Anchor { get; }
        public GravityFlags Gravity { get; set; }
        public MenuBuilder Menu { get; } = new MenuBuilder();
        public MenuInflater MenuInflater => new MenuInflater(Context);
        public bool IsShowing { get; private set; }
        public void Inflate(int menuRes) => MenuInflater.Inflate(menuRes, Menu);
        public void Show()
        {
            IsShowing = true;
            Console.Out.WriteLine("[menu] " + string.Join(" | ", Menu.Items.Where(i => i.IsVisible).Select((i, n) => n + "=" + i.Title)));
            Android.App.ActivityHost.OnShown(this);
        }
        public void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            RaiseDismiss();
        }
        // Picks the visible item number index (0 and up), as a tap on it would.
        public bool Choose(int index)
        {
            var item = Menu.Items.Where(i => i.IsVisible).ElementAtOrDefault(index);
            if (item == null) return false;
            bool handled = RaiseItemClick(item);
            Dismiss();
            return handled;
        }
        protected abstract bool RaiseItemClick(IMenuItem item);
        protected abstract void RaiseDismiss();
    }

    public class PopupMenu : PopupMenuBase
    {
        public class MenuItemClickEventArgs : EventArgs { public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; } public bool Handled { get; set; } public IMenuItem Item { get; } }
        public class DismissEventArgs : EventArgs { public DismissEventArgs(PopupMenu menu) { Menu = menu; } public PopupMenu Menu { get; } }
        public PopupMenu(Context context, View anchor) : base(context, anchor) { }
        public PopupMenu(Context context, View anchor, GravityFlags gravity) : base(context, anchor) { Gravity = gravity; }
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public event EventHandler<DismissEventArgs> DismissEvent;
        protected override bool RaiseItemClick(IMenuItem item) { var a = new MenuItemClickEventArgs(true, item); MenuItemClick?.Invoke(this, a); return a.Handled; }
        protected override void RaiseDismiss() => DismissEvent?.Invoke(this, new DismissEventArgs(this));
    }
}
