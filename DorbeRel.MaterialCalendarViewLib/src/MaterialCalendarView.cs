/*
 * Wraps a Java calendar ViewGroup so that managed code can construct it and read or change its
 * settings through JNI. Each property calls its Java getter or setter by name and signature
 * through the shared _members table, and wraps any returned Java object as a managed peer. For
 * each overridable Java method, a static handler lazily builds and caches a delegate to an n_
 * callback. When Java calls that method on an instance, the callback finds the managed peer and
 * runs the virtual property, so an override in a managed subclass answers. The constructors create
 * a Java object only when the runtime has not already attached one to this peer.
 */
using System;

using Android.Runtime;
using Android.Views;
using Java.Interop;
using Android.Widget;
using Android.OS;

namespace DorbeRel.MaterialCalendarViewLib
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='MaterialCalendarView']"
    [Register ("com/dorberel/materialcalendarview/MaterialCalendarView", DoNotGenerateAcw=true)]
    public partial class MaterialCalendarView : global::Android.Views.ViewGroup
    {
        /// <summary>
        /// Each Register attribute ties a constant to the Java static field of the same name. These
        /// ints go to Java methods unchanged, so each value must stay equal to its Java
        /// counterpart.
        /// </summary>
        [Register ("DEFAULT_TILE_SIZE_DP")]
        public const int DefaultTileSizeDp = (int) 44;
        /// <summary>
        /// Horizontal is 1 and Vertical is 0. Like the other constants, they are plain ints with no
        /// managed enum checking.
        /// </summary>
        [Register ("HORIZONTAL")]
        public const int Horizontal = (int) 1;
        [Register ("INVALID_TILE_DIMENSION")]
        public const int InvalidTileDimension = (int) -10;
        /// <summary>
        /// The selection modes are None 0, Single 1, Multiple 2 and Range 3. Because they are bare
        /// ints, any int compiles where one is expected.
        /// </summary>
        [Register ("SELECTION_MODE_MULTIPLE")]
        public const int SelectionModeMultiple = (int) 2;
        [Register ("SELECTION_MODE_NONE")]
        public const int SelectionModeNone = (int) 0;
        [Register ("SELECTION_MODE_RANGE")]
        public const int SelectionModeRange = (int) 3;
        [Register ("SELECTION_MODE_SINGLE")]
        public const int SelectionModeSingle = (int) 1;
        /// <summary>
        /// ShowNone is 0, ShowDefaults is 4 and ShowAll is 7. They share the int type with the
        /// selection modes, so the compiler cannot tell the two groups apart.
        /// </summary>
        [Register ("SHOW_ALL")]
        public const int ShowAll = (int) 7;
        [Register ("SHOW_DEFAULTS")]
        public const int ShowDefaults = (int) 4;
        [Register ("SHOW_NONE")]
        public const int ShowNone = (int) 0;
        [Register ("VERTICAL")]
        public const int Vertical = (int) 0;
        /// <summary>
        /// Casts the ShowOtherDatesFlags enum to its underlying int and calls the int overload of
        /// the same name. This lets callers pass typed flags, but it also means each enum member
        /// must carry the same int the Java side expects.
        /// </summary>
        public static bool ShowDecoratedDisabled(ShowOtherDatesFlags showOtherDates) => ShowDecoratedDisabled((int)showOtherDates);
        /// <summary>
        /// Same cast-and-forward as ShowDecoratedDisabled, for the other-months test.
        /// </summary>
        public static bool ShowOtherMonths(ShowOtherDatesFlags showOtherDates) => ShowOtherMonths((int)showOtherDates);
        /// <summary>
        /// Same cast-and-forward, for the out-of-range test.
        /// </summary>
        public static bool ShowOutOfRange(ShowOtherDatesFlags showOtherDates) => ShowOutOfRange((int)showOtherDates);
        /// <summary>
        /// Adapts a managed Action&lt;View&gt; to the Java click-listener interface by wrapping it
        /// in MyViewOnClickListener and passing that wrapper to the listener overload. Each call
        /// creates a fresh wrapper. A null action is still wrapped, so the overload receives a
        /// non-null listener object.
        /// </summary>
        public void SetOnTitleClickListener(Action<View> listener) {
            SetOnTitleClickListener(new MyViewOnClickListener(listener));
        }
        /// <summary>
        /// Hides the inherited class_ref with this class's own JNI class handle. The handle comes
        /// from the member table built for the Java class named in the Register attribute.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }
        /// <summary>
        /// Returning this class's member table makes every InstanceMethods call below resolve its
        /// method id against the calendar's Java class rather than the base ViewGroup's.
        /// </summary>
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }
        /// <summary>
        /// ThresholdClass and ThresholdType report this binding's Java class and managed type to
        /// the Java.Lang.Object base. The runtime compares them with the instance's actual type to
        /// tell a plain wrapper apart from a managed subclass.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }
        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }
        /// <summary>
        /// The runtime uses this constructor to wrap a Java object that already exists, such as one
        /// returned from a Java call. It creates no Java object. transfer says whether the peer
        /// takes over the given JNI reference or leaves it with the caller.
        /// </summary>
        protected MaterialCalendarView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        /// <summary>
        /// Creates a new Java calendar for this peer. The base call passes IntPtr.Zero, so no
        /// reference is attached before the body runs.
        /// </summary>
        [Register (".ctor", "(Landroid/content/Context;)V", "")]
        public unsafe MaterialCalendarView (global::Android.Content.Context context)
            : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A nonzero Handle means the runtime already attached a Java instance, as when Java
            // itself created the object and activated this managed peer. Returning here keeps one
            // Java object per peer instead of creating a second one.
            if (Handle != IntPtr.Zero)
                return;

            try {
                // The argument array lives on the stack for this call only. It holds raw JNI
                // handles, which the garbage collector does not track.
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // A null context is sent to Java as a null reference instead of failing in managed
                // code.
                __args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                // StartCreateInstance receives GetType(), so a managed subclass gets the Java
                // class registered for that subclass, not the base calendar class. SetHandle runs
                // between Start and Finish so the peer owns its handle before FinishCreateInstance
                // completes the Java constructor call.
                var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;)V", GetType (), __args);
                // TransferLocalRef hands the local reference to the peer, which keeps its own
                // reference and releases the local one. After this, every property call on the
                // peer targets the new Java object.
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;)V", this, __args);
            } finally {
                // The argument array holds only the context's raw handle, which the collector
                // cannot see. KeepAlive in the finally block keeps the managed wrapper reachable
                // until the JNI call has returned, even if that call throws.
                global::System.GC.KeepAlive (context);
            }
        }

        /// <summary>
        /// This two-argument form is the constructor Android layout inflation uses when the
        /// calendar is declared in XML; attrs carries the XML attributes. It follows the same steps
        /// as the one-argument constructor.
        /// </summary>
        [Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
        public unsafe MaterialCalendarView (global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs)
            : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Same early return as the one-argument constructor, for a peer the runtime has
            // already attached.
            if (Handle != IntPtr.Zero)
                return;

            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                // attrs is marshalled like context: null becomes a null JNI reference.
                __args [1] = new JniArgumentValue ((attrs == null) ? IntPtr.Zero : ((global::Java.Lang.Object) attrs).Handle);
                var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", GetType (), __args);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", this, __args);
            } finally {
                // Both wrappers must stay reachable until Java has read their handles, so each
                // gets its own KeepAlive.
                global::System.GC.KeepAlive (context);
                global::System.GC.KeepAlive (attrs);
            }
        }

#pragma warning disable 0169
        /// <summary>
        /// Caches the delegate that Java reaches for getArrowColor. It stays null until the handler
        /// is first requested and is never reset here.
        /// </summary>
        static Delegate cb_getArrowColor;
#pragma warning restore 0169

        /// <summary>
        /// The getter's Register attribute names this method as its third argument. The runtime
        /// calls it when registering native methods for a managed subclass that overrides
        /// ArrowColor.
        /// </summary>
        static Delegate GetGetArrowColorHandler ()
        {
            // There is no lock, so concurrent first calls may each build a delegate; the last
            // write is kept. JNINativeWrapper.CreateDelegate wraps the callback so that a managed
            // exception goes to the runtime's exception handling instead of unwinding through Java
            // frames.
            if (cb_getArrowColor == null)
                cb_getArrowColor = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetArrowColor);
            return cb_getArrowColor;
        }

        /// <summary>
        /// Java enters here with native__this as its reference to the calendar. DoNotTransfer is
        /// used because that reference belongs to the JNI call frame and must not be released by
        /// the wrapper. GetObject returns the existing peer, so a subclass override of ArrowColor
        /// is what runs.
        /// </summary>
        static int n_GetArrowColor (IntPtr jnienv, IntPtr native__this)
        {
            global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The int goes back to Java unchanged as a JNI int.
            return __this.ArrowColor;
        }

#pragma warning disable 0169
        /// <summary>
        /// Caches the delegate for setArrowColor; it is filled lazily like cb_getArrowColor.
        /// </summary>
        static Delegate cb_setArrowColor_I;
#pragma warning restore 0169

        static Delegate GetSetArrowColor_IHandler ()
        {
            if (cb_setArrowColor_I == null)
                cb_setArrowColor_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetArrowColor_I);
            return cb_setArrowColor_I;
        }

        /// <summary>
        /// p0 is the int Java passed, assigned through the virtual setter so an override sees it.
        /// </summary>
        static void n_SetArrowColor_I (IntPtr jnienv, IntPtr native__this, int p0)
        {
            global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.ArrowColor = p0;
        }

        /// <summary>
        /// For a plain wrapper, InvokeVirtual makes an ordinary virtual call. For a managed
        /// subclass it calls the calendar's own Java method non-virtually, so base.ArrowColor
        /// inside an override reaches the Java implementation instead of looping back through
        /// n_GetArrowColor.
        /// </summary>
        public virtual unsafe int ArrowColor {
            [Register ("getArrowColor", "()I", "GetGetArrowColorHandler")]
            get {
                // The member table resolves and caches method ids by this "name.signature" key, so
                // the key must match the Java method exactly. For example, "getArrowColor.()I"
                // means getArrowColor, taking no arguments and returning int.
                const string __id = "getArrowColor.()I";
                // null is passed for the arguments because the Java method takes none.
                return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
            }
            [Register ("setArrowColor", "(I)V", "GetSetArrowColor_IHandler")]
            set {
                const string __id = "setArrowColor.(I)V";
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // The int is passed by value, so no KeepAlive is needed: there is no object handle
                // to protect.
                __args [0] = new JniArgumentValue (value);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            }
        }

#pragma warning disable 0169
        static Delegate cb_getCalendarContentDescription;
#pragma warning restore 0169

        /// <summary>
        /// Lazily builds and caches the callback delegate for getCalendarContentDescription, using
        /// the same pattern as the arrow-color handler.
        /// </summary>
        static Delegate GetGetCalendarContentDescriptionHandler ()
        {
            if (cb_getCalendarContentDescription == null)
                cb_getCalendarContentDescription = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCalendarContentDescription);
            return cb_getCalendarContentDescription;
        }

        static IntPtr n_GetCalendarContentDescription (IntPtr jnienv, IntPtr native__this)
        {
            global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // CharSequence.ToLocalJniHandle gives Java a new local reference that Java then owns.
            // A null description is returned as a null reference.
            return global::Android.Runtime.CharSequence.ToLocalJniHandle (__this.CalendarContentDescriptionFormatted);
        }

        /// <summary>
        /// Returns the Java CharSequence as ICharSequence with its formatting intact.
        /// CalendarContentDescription offers the plain string form.
        /// </summary>
        public virtual unsafe global::Java.Lang.ICharSequence CalendarContentDescriptionFormatted {
            [Register ("getCalendarContentDescription", "()Ljava/lang/CharSequence;", "GetGetCalendarContentDescriptionHandler")]
            get {
                const string __id = "getCalendarContentDescription.()Ljava/lang/CharSequence;";
                // TransferLocalRef lets the wrapper take over the local reference returned by the
                // call. If Java returns null, the handle is zero and GetObject yields null.
                return global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// If Java returns null, this returns null. Otherwise ToString copies the text into a
        /// managed string, dropping any span formatting.
        /// </summary>
        public string CalendarContentDescription {
            get {
                // Each read of CalendarContentDescriptionFormatted is a separate JNI call, so a
                // non-null description costs two Java calls and two wrappers.
                if (CalendarContentDescriptionFormatted == null)
                    return null;
                return CalendarContentDescriptionFormatted.ToString ();
            }
        }

#pragma warning disable 0169
        static Delegate cb_getCalendarMode;
#pragma warning restore 0169

        static Delegate GetGetCalendarModeHandler ()
        {
            if (cb_getCalendarMode == null)
                cb_getCalendarMode = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCalendarMode);
            return cb_getCalendarMode;
        }

        static IntPtr n_GetCalendarMode (IntPtr jnienv, IntPtr native__this)
        {
            global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // JNIEnv.ToLocalJniHandle creates a fresh local reference to the peer's Java object
            // for Java to own. A null mode becomes a zero handle.
            return JNIEnv.ToLocalJniHandle (__this.CalendarMode);
        }

        /// <summary>
        /// CalendarMode is a bound Java object type here, not an int or enum. This binding exposes
        /// it read-only and wraps the returned reference as a peer.
        /// </summary>
        public virtual unsafe global::DorbeRel.MaterialCalendarViewLib.CalendarMode CalendarMode {
            [Register ("getCalendarMode", "()Lcom/dorberel/materialcalendarview/CalendarMode;", "GetGetCalendarModeHandler")]
            get {
                const string __id = "getCalendarMode.()Lcom/dorberel/materialcalendarview/CalendarMode;";
                return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarMode> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

#pragma warning disable 0169
        static Delegate cb_getCurrentDate;
#pragma warning restore 0169

        static Delegate GetGetCurrentDateHandler ()
        {
            if (cb_getCurrentDate == null)
                cb_getCurrentDate = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCurrentDate);
            return cb_getCurrentDate;
        }

        static IntPtr n_GetCurrentDate (IntPtr jnienv, IntPtr native__this)
        {
            global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // A new local reference is handed to Java; the managed CalendarDay peer keeps its own
            // reference.
            return JNIEnv.ToLocalJniHandle (__this.CurrentDate);
        }

#pragma warning disable 0169
        static Delegate cb_setCurrentDate_Lcom_dorberel_materialcalendarview_CalendarDay_;
#pragma warning restore 0169

        static Delegate GetSetCurrentDate_Lcom_dorberel_materialcalendarview_CalendarDay_Handler ()
        {
            if (cb_setCurrentDate_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
                cb_setCurrentDate_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetCurrentDate_Lcom_dorberel_materialcalendarview_CalendarDay_);
            return cb_setCurrentDate_Lcom_dorberel_materialcalendarview_CalendarDay_;
        }

        static void n_SetCurrentDate_Lcom_dorberel_materialcalendarview_CalendarDay_ (IntPtr jnienv, IntPtr native__this, IntPtr native_day)
        {
            global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The day reference belongs to Java's call frame, so it is wrapped with DoNotTransfer.
            // A null day from Java arrives as null here.
            global::DorbeRel.MaterialCalendarViewLib.CalendarDay day = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_day, JniHandleOwnership.DoNotTransfer);
            __this.CurrentDate = day;
        }

        /// <summary>
        /// Reading returns a managed peer for the Java CalendarDay, or null when Java returns null.
        /// </summary>
        public virtual unsafe global::DorbeRel.MaterialCalendarViewLib.CalendarDay CurrentDate {
            [Register ("getCurrentDate", "()Lcom/dorberel/materialcalendarview/CalendarDay;", "GetGetCurrentDateHandler")]
            get {
                const string __id = "getCurrentDate.()Lcom/dorberel/materialcalendarview/CalendarDay;";
                return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register ("setCurrentDate", "(Lcom/dorberel/materialcalendarview/CalendarDay;)V", "GetSetCurrentDate_Lcom_dorberel_materialcalendarview_CalendarDay_Handler")]
            set {
                const string __id = "setCurrentDate.(Lcom/dorberel/materialcalendarview/CalendarDay;)V";
                // try/finally makes KeepAlive run even when the Java setter throws.
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    // A null value is sent to Java as a null reference; whatever Java does with it
                    // is decided on the Java side.
                    __args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
                    _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
                } finally {
                    // Keeps the CalendarDay wrapper reachable until Java has read its handle from
                    // the argument array.
                    global::System.GC.KeepAlive (value);
                }
            }
        }

#pragma warning disable 0169
        static Delegate cb_isDynamicHeightEnabled;
#pragma warning restore 0169

        static Delegate GetIsDynamicHeightEnabledHandler ()
        {
            if (cb_isDynamicHeightEnabled == null)
                cb_isDynamicHeightEnabled = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsDynamicHeightEnabled);
            return cb_isDynamicHeightEnabled;
        }

        static bool n_IsDynamicHeightEnabled (IntPtr jnienv, IntPtr native__this)
        {
            global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The bool returns to Java as a JNI boolean through the virtual property.
            return __this.DynamicHeightEnabled;
        }

#pragma warning disable 0169
        static Delegate cb_setDynamicHeightEnabled_Z;
#pragma warning restore 0169

        static Delegate GetSetDynamicHeightEnabled_ZHandler ()
        {
            if (cb_setDynamicHeightEnabled_Z == null)
                cb_setDynamicHeightEnabled_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetDynamicHeightEnabled_Z);
            return cb_setDynamicHeightEnabled_Z;
        }

        static void n_SetDynamicHeightEnabled_Z (IntPtr jnienv, IntPtr native__this, bool p0)
        {
            global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.DynamicHeightEnabled = p0;
        }

        /// <summary>
        /// Uses the same virtual versus non-virtual dispatch as ArrowColor, with a bool marshalled
        /// as a JNI boolean in both directions.
        /// </summary>
        public virtual unsafe bool DynamicHeightEnabled {
            [Register ("isDynamicHeightEnabled", "()Z", "GetIsDynamicHeightEnabledHandler")]
            get {
                const string __id = "isDynamicHeightEnabled.()Z";
                return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
            }
            [Register ("setDynamicHeightEnabled", "(Z)V", "GetSetDynamicHeightEnabled_ZHandler")]
            set {
                const string __id = "setDynamicHeightEnabled.(Z)V";
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // The bool is stored directly in the argument slot; no object handle is involved.
                __args [0] = new JniArgumentValue (value);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            }
        }

#pragma warning disable 0169
        static Delegate cb_getFirstDayOfWeek;
#pragma warning restore 0169

        static Delegate GetGetFirstDayOfWeekHandler ()
        {
            if (cb_getFirstDayOfWeek == null)
                cb_getFirstDayOfWeek = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetFirstDayOfWeek);
            return cb_getFirstDayOfWeek;
        }

        static int n_GetFirstDayOfWeek (IntPtr jnienv, IntPtr native__this)
        {
            global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.FirstDayOfWeek;
        }

        /// <summary>
        /// This binding exposes FirstDayOfWeek read-only, and the int is returned exactly as the
        /// Java side gives it.
        /// </summary>
        public virtual unsafe int FirstDayOfWeek {
            [Register ("getFirstDayOfWeek", "()I", "GetGetFirstDayOfWeekHandler")]
            get {
                const string __id = "getFirstDayOfWeek.()I";
                return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
            }
        }

#pragma warning disable 0169
        static Delegate cb_isShowWeekDays;
#pragma warning restore 0169

        static Delegate GetIsShowWeekDaysHandler ()
        {
            if (cb_isShowWeekDays == null)
                cb_isShowWeekDays = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsShowWeekDays);
            return cb_isShowWeekDays;
        }

        static bool n_IsShowWeekDays (IntPtr jnienv, IntPtr native__this)
        {
            global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.IsShowWeekDays;
        }

        /// <summary>
        /// Read-only flag read from Java; a managed override also answers Java calls routed through
        /// n_IsShowWeekDays.
        /// </summary>
        public virtual unsafe bool IsShowWeekDays {
            [Register ("isShowWeekDays", "()Z", "GetIsShowWeekDaysHandler")]
            get {
                const string __id = "isShowWeekDays.()Z";
                return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
            }
        }

#pragma warning disable 0169
        static Delegate cb_getLeftArrowMask;
#pragma warning restore 0169

        static Delegate GetGetLeftArrowMaskHandler ()
        {
            if (cb_getLeftArrowMask == null)
                cb_getLeftArrowMask = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetLeftArrowMask);
            return cb_getLeftArrowMask;
        }

        static IntPtr n_GetLeftArrowMask (IntPtr jnienv, IntPtr native__this)
        {
            global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Java receives a new local reference to the Drawable's Java object, or a zero handle
            // if the mask is null.
            return JNIEnv.ToLocalJniHandle (__this.LeftArrowMask);
        }

#pragma warning disable 0169
        static Delegate cb_setLeftArrowMask_Landroid_graphics_drawable_Drawable_;
#pragma warning restore 0169

        static Delegate GetSetLeftArrowMask_Landroid_graphics_drawable_Drawable_Handler ()
        {
            if (cb_setLeftArrowMask_Landroid_graphics_drawable_Drawable_ == null)
                cb_setLeftArrowMask_Landroid_graphics_drawable_Drawable_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetLeftArrowMask_Landroid_graphics_drawable_Drawable_);
            return cb_setLeftArrowMask_Landroid_graphics_drawable_Drawable_;
        }

        static void n_SetLeftArrowMask_Landroid_graphics_drawable_Drawable_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Wrapped without taking ownership. GetObject returns the existing managed Drawable
            // peer if one is already registered for that Java object.
            global::Android.Graphics.Drawables.Drawable p0 = global::Java.Lang.Object.GetObject<global::Android.Graphics.Drawables.Drawable> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.LeftArrowMask = p0;
        }

        /// <summary>
        /// Exposes the Java drawable used for the left arrow as a managed Drawable; the get and set
        /// calls follow the same pattern as CurrentDate.
        /// </summary>
        public virtual unsafe global::Android.Graphics.Drawables.Drawable LeftArrowMask {
            [Register ("getLeftArrowMask", "()Landroid/graphics/drawable/Drawable;", "GetGetLeftArrowMaskHandler")]
            get {
                const string __id = "getLeftArrowMask.()Landroid/graphics/drawable/Drawable;";
                return global::Java.Lang.Object.GetObject<global::Android.Graphics.Drawables.Drawable> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register ("setLeftArrowMask", "(Landroid/graphics/drawable/Drawable;)V", "GetSetLeftArrowMask_Landroid_graphics_drawable_Drawable_Handler")]
            set {
                const string __id = "setLeftArrowMask.(Landroid/graphics/drawable/Drawable;)V";
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    // A null drawable is passed to Java as a null reference.
                    __args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
                    _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
                } finally {
                    // Keeps the Drawable wrapper alive until the JNI call that reads its handle
                    // has finished.
                    global::System.GC.KeepAlive (value);
                }
            }
        }

#pragma warning disable 0169
        static Delegate cb_getMaximumDate;
#pragma warning restore 0169

        static Delegate GetGetMaximumDateHandler ()
        {
            if (cb_getMaximumDate == null)
                cb_getMaximumDate = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetMaximumDate);
            return cb_getMaximumDate;
        }

        static IntPtr n_GetMaximumDate (IntPtr jnienv, IntPtr native__this)
        {
            global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.MaximumDate);
        }

        /// <summary>
        /// Read-only here. The result is a managed CalendarDay peer, or null when Java returns
        /// null.
        /// </summary>
        public virtual unsafe global::DorbeRel.MaterialCalendarViewLib.CalendarDay MaximumDate {
            [Register ("getMaximumDate", "()Lcom/dorberel/materialcalendarview/CalendarDay;", "GetGetMaximumDateHandler")]
            get {
                const string __id = "getMaximumDate.()Lcom/dorberel/materialcalendarview/CalendarDay;";
                return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

#pragma warning disable 0169
        static Delegate cb_getMinimumDate;
#pragma warning restore 0169

        static Delegate GetGetMinimumDateHandler ()
        {
            if (cb_getMinimumDate == null)
                cb_getMinimumDate = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetMinimumDate);
            return cb_getMinimumDate;
        }

        static IntPtr n_GetMinimumDate (IntPtr jnienv, IntPtr native__this)
        {
            global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.MinimumDate);
        }

        /// <summary>
        /// Read-only counterpart of MaximumDate for the lower limit, with the same null handling.
        /// </summary>
        public virtual unsafe global::DorbeRel.MaterialCalendarViewLib.CalendarDay MinimumDate {
            [Register ("getMinimumDate", "()Lcom/dorberel/materialcalendarview/CalendarDay;", "GetGetMinimumDateHandler")]
            get {
                const string __id = "getMinimumDate.()Lcom/dorberel/materialcalendarview/CalendarDay;";
                return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

#pragma warning disable 0169
        static Delegate cb_isPagingEnabled;
#pragma warning restore 0169

        static Delegate GetIsPagingEnabledHandler ()
        {
            if (cb_isPagingEnabled == null)
                cb_isPagingEnabled = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsPagingEnabled);
            return cb_isPagingEnabled;
        }

        /// <summary>
        /// Java's isPagingEnabled calls land here and read the virtual PagingEnabled property of
        /// the resolved peer.
        /// </summary>
        static bool n_IsPagingEnabled (IntPtr jnienv, IntPtr native__this)
        {
            global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.PagingEnabled;
        }

#pragma warning disable 0169
        static Delegate cb_setPagingEnabled_Z;
#pragma warning restore 0169

        static Delegate GetSetPagingEnabled_ZHandler ()
        {
            if (cb_setPagingEnabled_Z == null)
                cb_setPagingEnabled_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetPagingEnabled_Z);
            return cb_setPagingEnabled_Z;
        }

        /// <summary>
        /// Java's setPagingEnabled calls land here and pass the JNI boolean on to the virtual
        /// PagingEnabled setter.
        /// </summary>
        static void n_SetPagingEnabled_Z (IntPtr jnienv, IntPtr native__this, bool p0)
        {
            global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PagingEnabled = p0;
        }

#pragma warning disable 0169, 0414, 0649
        static Delegate cb_getRightArrowMask;
        static Delegate cb_setRightArrowMask_Landroid_graphics_drawable_Drawable_;
        static Delegate cb_getSelectedDate;
        static Delegate cb_setSelectedDate_Lcom_dorberel_materialcalendarview_CalendarDay_;
        static Delegate cb_getSelectedDates;
        static Delegate cb_getSelectionColor;
        static Delegate cb_setSelectionColor_I;
        static Delegate cb_getSelectionMode;
        static Delegate cb_setSelectionMode_I;
        static Delegate cb_getShowOtherDates;
        static Delegate cb_setShowOtherDates_I;
        static Delegate cb_getTileHeight;
        static Delegate cb_setTileHeight_I;
        static Delegate cb_getTileSize;
        static Delegate cb_setTileSize_I;
        static Delegate cb_getTileWidth;
        static Delegate cb_setTileWidth_I;
        static Delegate cb_getTitleAnimationOrientation;
        static Delegate cb_setTitleAnimationOrientation_I;
        static Delegate cb_getTopbarVisible;
        static Delegate cb_setTopbarVisible_Z;
        static Delegate cb_addDecorator_Lcom_dorberel_materialcalendarview_DayViewDecorator_;
        static Delegate cb_addDecorators_arrayLcom_dorberel_materialcalendarview_DayViewDecorator_;
        static Delegate cb_addDecorators_Ljava_util_Collection_;
        static Delegate cb_allowClickDaysOutsideCurrentMonth;
        static Delegate cb_canGoBack;
        static Delegate cb_canGoForward;
        static Delegate cb_clearSelection;
        static Delegate cb_dispatchOnDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_Z;
        static Delegate cb_dispatchOnMonthChanged_Lcom_dorberel_materialcalendarview_CalendarDay_;
        static Delegate cb_dispatchOnRangeSelected_Lcom_dorberel_materialcalendarview_CalendarDay_Lcom_dorberel_materialcalendarview_CalendarDay_;
        static Delegate cb_goToNext;
        static Delegate cb_goToPrevious;
        static Delegate cb_invalidateDecorators;
        static Delegate cb_newState;
        static Delegate cb_onDateClicked_Lcom_dorberel_materialcalendarview_CalendarDay_Z;
        static Delegate cb_onDateUnselected_Lcom_dorberel_materialcalendarview_CalendarDay_;
        static Delegate cb_onLayout_ZIIII;
        static Delegate cb_removeDecorator_Lcom_dorberel_materialcalendarview_DayViewDecorator_;
        static Delegate cb_removeDecorators;
        static Delegate cb_selectRange_Lcom_dorberel_materialcalendarview_CalendarDay_Lcom_dorberel_materialcalendarview_CalendarDay_;
        static Delegate cb_setAllowClickDaysOutsideCurrentMonth_Z;
        static Delegate cb_setContentDescriptionArrowFuture_Ljava_lang_CharSequence_;
        static Delegate cb_setContentDescriptionArrowPast_Ljava_lang_CharSequence_;
        static Delegate cb_setContentDescriptionCalendar_Ljava_lang_CharSequence_;
        static Delegate cb_setCurrentDate_Lcom_dorberel_materialcalendarview_CalendarDay_Z;
        static Delegate cb_setCurrentDate_Ljava_util_Calendar_;
        static Delegate cb_setCurrentDate_J;
        static Delegate cb_setDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_Z;
        static Delegate cb_setDateSelected_Ljava_util_Calendar_Z;
        static Delegate cb_setDateSelected_JZ;
        static Delegate cb_setDateTextAppearance_I;
        static Delegate cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_;
        static Delegate cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_;
        static Delegate cb_setHeaderTextAppearance_I;
        static Delegate cb_setOnDateChangedListener_Lcom_dorberel_materialcalendarview_OnDateSelectedListener_;
        static Delegate cb_setOnDateLongClickListener_Lcom_dorberel_materialcalendarview_OnDateLongClickListener_;
        static Delegate cb_setOnMonthChangedListener_Lcom_dorberel_materialcalendarview_OnMonthChangedListener_;
        static Delegate cb_setOnRangeSelectedListener_Lcom_dorberel_materialcalendarview_OnRangeSelectedListener_;
        static Delegate cb_setOnTitleClickListener_Landroid_view_View_OnClickListener_;
        static Delegate cb_setSelectedDate_Ljava_util_Calendar_;
        static Delegate cb_setSelectedDate_J;
        static Delegate cb_setTileHeightDp_I;
        static Delegate cb_setTileSizeDp_I;
        static Delegate cb_setTileWidthDp_I;
        static Delegate cb_setTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_;
        static Delegate cb_setTitleMonths_I;
        static Delegate cb_setTitleMonths_arrayLjava_lang_CharSequence_;
        static Delegate cb_setWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_;
        static Delegate cb_setWeekDayLabels_I;
        static Delegate cb_setWeekDayLabels_arrayLjava_lang_CharSequence_;
        static Delegate cb_setWeekDayTextAppearance_I;
        static Delegate cb_state;

        /// <summary>
        /// A WeakReference does not keep its target alive, so an object stored in one of these
        /// fields can be collected once nothing else refers to it.
        /// </summary>
        WeakReference weak_implementor_SetOnDateChangedListener;
        WeakReference weak_implementor_SetOnDateLongClickListener;
        WeakReference weak_implementor_SetOnMonthChangedListener;
        WeakReference weak_implementor_SetOnRangeSelectedListener;
#pragma warning restore 0169, 0414, 0649
    }
}
