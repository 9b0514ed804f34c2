/*
 * Wraps a Java calendar pager adapter so managed code can call it, and lets managed subclasses
 * override its virtual methods. Each Java method has three pieces that work together. A public or
 * protected member calls into Java through the shared `_members` table. A static `n_` callback is
 * the entry point Java uses when it dispatches to a managed override. A lazily built delegate is
 * cached in a `cb_` field and handed out by the `Get...Handler` method named in the member's
 * `Register` attribute. On every crossing, object arguments are converted between managed wrappers
 * and raw JNI handles, and null becomes a zero handle.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;
using DorbeRel.MaterialCalendarViewLib.Format;
using Math = System.Math;
using Object = Java.Lang.Object;

namespace DorbeRel.MaterialCalendarViewLib
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']"
    [global::Android.Runtime.Register("com/dorberel/materialcalendarview/CalendarPagerAdapter", DoNotGenerateAcw = true)]
    [global::Java.Interop.JavaTypeParameters(new string[] { "V extends com.dorberel.materialcalendarview.CalendarPagerView" })]
    public abstract unsafe class CalendarPagerAdapter : global::AndroidX.ViewPager.Widget.PagerAdapter
    {
        // Single per-type cache of JNI class, field and method lookups. Every call below resolves
        // its Java member through this table by a "name.signature" key, so each key must exactly
        // match the Java declaration or the lookup fails at run time.
        internal static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers("com/dorberel/materialcalendarview/CalendarPagerAdapter", typeof(CalendarPagerAdapter));

        // Metadata.xml XPath field reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/field[@name='mcv']"
        [Register("mcv")]
        protected global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView Mcv
        {
            // Reads the Java field directly rather than calling a getter, so nothing on the Java
            // side runs on access.
            get
            {
                // `GetObjectValue` yields a fresh local reference, and `TransferLocalRef` hands it
                // to the wrapper to release. A null Java field gives a zero handle, which maps to
                // a null result.
                return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView>(_members.InstanceFields.GetObjectValue("mcv.Lcom/dorberel/materialcalendarview/MaterialCalendarView;", this).Handle, JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                // `ToLocalJniHandle` creates a new local JNI reference for the value, or a zero
                // handle when the value is null. That reference has to be released explicitly.
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    // Stores the reference into the Java field. Java keeps its own hold on the
                    // object once it is assigned, so the temporary local reference is no longer
                    // needed afterwards.
                    _members.InstanceFields.SetValue("mcv.Lcom/dorberel/materialcalendarview/MaterialCalendarView;", this, new JniObjectReference(native_value));
                }
                finally
                {
                    // Runs even if `SetValue` throws. This keeps the local reference table from
                    // growing by one entry on each failed assignment.
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        // Hides the base class's `class_ref` so code inside this type gets the JNI class handle
        // for this Java class, not the parent's.
        internal static new IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        // Gives the base Java object machinery this type's member table, so its own JNI calls
        // resolve against this class.
        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        // Reports this class's JNI handle to the base object machinery as the boundary class of
        // this wrapper type.
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        // Managed counterpart of `ThresholdClass`. Both must describe the same type.
        protected override global::System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        // Used by the runtime to wrap a Java instance that already exists. `transfer` says whether
        // the wrapper takes over the given reference or leaves it with the caller.
        protected CalendarPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        // Cache for the delegate that lets Java call a managed override of `getCount`. It stays
        // null until the handler is first requested.
        static Delegate cb_getCount;

        // Java calls this with the raw `this` handle. `DoNotTransfer` leaves that reference with
        // Java while the managed peer is looked up, and reading `Count` then dispatches to any
        // managed override.
        static int n_GetCount(IntPtr jnienv, IntPtr native__this)
        {
            return CalendarPagerAdapter.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).Count;
        }

        // Builds the delegate once and reuses it. `JNINativeWrapper.CreateDelegate` wraps the
        // callback so managed exceptions are handled at the JNI boundary instead of escaping into
        // Java.
        static Delegate GetGetCountHandler()
        {
            if (cb_getCount == null)
                cb_getCount = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, int>)n_GetCount);
            return cb_getCount;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='getCount' and count(parameter)=0]"
        public override int Count
        {
            // The third argument names the handler method above. This is how the runtime finds the
            // callback when a managed subclass overrides this getter.
            [Register("getCount", "()I", "GetGetCountHandler")]
            get
            {
                // Calls Java's `getCount` with no arguments. Java returns the page count the pager
                // will use.
                return _members.InstanceMethods.InvokeVirtualInt32Method("getCount.()I", this, null);
            }

        }

        // Delegate cache for the `getDateTextAppearance` callback. Built on first use like the
        // others.
        static Delegate cb_getDateTextAppearance;

        static int n_GetDateTextAppearance(IntPtr jnienv, IntPtr native__this)
        {
            // Reading the protected virtual property here lets a managed subclass supply its own
            // value back to Java.
            return CalendarPagerAdapter.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).DateTextAppearance;
        }

        static Delegate GetGetDateTextAppearanceHandler()
        {
            // The delegate type `Func<IntPtr, IntPtr, int>` must match `n_GetDateTextAppearance`
            // exactly. A mismatch fails when the delegate is created.
            if (cb_getDateTextAppearance == null)
                cb_getDateTextAppearance = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, int>)n_GetDateTextAppearance);
            return cb_getDateTextAppearance;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='getDateTextAppearance' and count(parameter)=0]"
        protected virtual int DateTextAppearance
        {
            [Register("getDateTextAppearance", "()I", "GetGetDateTextAppearanceHandler")]
            get
            {
                // Returns the int that Java's `getDateTextAppearance` produces, without
                // interpreting it.
                return _members.InstanceMethods.InvokeVirtualInt32Method("getDateTextAppearance.()I", this, null);
            }

        }

        // Delegate cache for the list-returning `getSelectedDates` callback.
        static Delegate cb_getSelectedDates;

        static IntPtr n_GetSelectedDates(IntPtr jnienv, IntPtr native__this)
        {
            // A managed override returns an `IList`. `JavaList.ToLocalJniHandle` turns it into a
            // local `java.util.List` reference, which is passed back to Java as the return value.
            return JavaList<DorbeRel.MaterialCalendarViewLib.CalendarDay>.ToLocalJniHandle(CalendarPagerAdapter.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).SelectedDates);
        }

        static Delegate GetGetSelectedDatesHandler()
        {
            // The return type is `IntPtr` because the result crosses back to Java as a raw handle.
            if (cb_getSelectedDates == null)
                cb_getSelectedDates = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_GetSelectedDates);
            return cb_getSelectedDates;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='getSelectedDates' and count(parameter)=0]"
        public virtual global::System.Collections.Generic.IList<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> SelectedDates
        {
            [Register("getSelectedDates", "()Ljava/util/List;", "GetGetSelectedDatesHandler")]
            get
            {
                // Wraps the returned Java list in a `JavaList`, taking over the local reference. A
                // null Java list yields a null result.
                return global::Android.Runtime.JavaList<global::DorbeRel.MaterialCalendarViewLib.CalendarDay>.FromJniHandle(_members.InstanceMethods.InvokeVirtualObjectMethod("getSelectedDates.()Ljava/util/List;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Delegate cache for the `getShowOtherDates` callback. The setter has its own cache below.
        static Delegate cb_getShowOtherDates;

        static int n_GetShowOtherDates(IntPtr jnienv, IntPtr native__this)
        {
            // Routes Java's getter call to the managed property, so an override of the getter is
            // seen by Java too.
            return CalendarPagerAdapter.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).ShowOtherDates;
        }

        // Separate cache for the setter callback. The getter and setter are registered and
        // overridden independently.
        static Delegate cb_setShowOtherDates_I;

        static void n_SetShowOtherDates_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            // Java's int argument arrives as `p0` and is assigned through the managed setter,
            // which may be overridden.
            CalendarPagerAdapter.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).ShowOtherDates = p0;
        }

        static Delegate GetGetShowOtherDatesHandler()
        {
            // Built only when a subclass override needs the getter callback. Plain use of the
            // property never touches this cache.
            if (cb_getShowOtherDates == null)
                cb_getShowOtherDates = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, int>)n_GetShowOtherDates);
            return cb_getShowOtherDates;
        }

        static Delegate GetSetShowOtherDates_IHandler()
        {
            // Uses an `Action` because `setShowOtherDates` returns void in Java.
            if (cb_setShowOtherDates_I == null)
                cb_setShowOtherDates_I = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int>)n_SetShowOtherDates_I);
            return cb_setShowOtherDates_I;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='getShowOtherDates' and count(parameter)=0]"
        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='setShowOtherDates' and count(parameter)=1 and parameter[1][@type='int']]"
        public virtual unsafe int ShowOtherDates
        {
            [Register("getShowOtherDates", "()I", "GetGetShowOtherDatesHandler")]
            get
            {
                // Returns Java's current value as an int, matching the `()I` signature.
                return _members.InstanceMethods.InvokeVirtualInt32Method("getShowOtherDates.()I", this, null);
            }

            [Register("setShowOtherDates", "(I)V", "GetSetShowOtherDates_IHandler")]
            set
            {
                // The key combines the method name and its JNI signature `(I)V`. Both parts must
                // match the Java method for the lookup to succeed.
                const string __id = "setShowOtherDates.(I)V";
                // One argument slot on the stack. The buffer lives only for this call, so no heap
                // allocation or cleanup is needed.
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // Primitive values are passed by value, so no JNI reference is created here and
                // none needs releasing.
                __args[0] = new JniArgumentValue(value);
                // Sends the new value to Java. Any validation or rejection happens on the Java
                // side.
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
        }

        // Delegate cache for the boolean getter `isShowWeekDays`.
        static Delegate cb_isShowWeekDays;

        static bool n_IsShowWeekDays(IntPtr jnienv, IntPtr native__this)
        {
            // Returns the managed property's value to Java, so an override of the getter decides
            // the answer Java sees.
            return CalendarPagerAdapter.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).ShowWeekDays;
        }

        static Delegate cb_setShowWeekDays_Z;

        // Java's boolean argument is applied through the managed setter.
        static void n_SetShowWeekDays_Z(IntPtr jnienv, IntPtr native__this, bool p0)
        {
            CalendarPagerAdapter.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).ShowWeekDays = p0;
        }

        // Lazily creates and caches the getter delegate. Later calls return the same instance.
        static Delegate GetIsShowWeekDaysHandler()
        {
            if (cb_isShowWeekDays == null)
                cb_isShowWeekDays = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, bool>)n_IsShowWeekDays);
            return cb_isShowWeekDays;
        }

        static Delegate GetSetShowWeekDays_ZHandler()
        {
            if (cb_setShowWeekDays_Z == null)
                cb_setShowWeekDays_Z = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, bool>)n_SetShowWeekDays_Z);
            return cb_setShowWeekDays_Z;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='isShowWeekDays' and count(parameter)=0]"
        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='setShowWeekDays' and count(parameter)=1 and parameter[1][@type='boolean']]"
        public virtual unsafe bool ShowWeekDays
        {
            [Register("isShowWeekDays", "()Z", "GetIsShowWeekDaysHandler")]
            get
            {
                // `()Z` is the JNI signature of a no-argument method returning boolean.
                return _members.InstanceMethods.InvokeVirtualBooleanMethod("isShowWeekDays.()Z", this, null);
            }

            [Register("setShowWeekDays", "(Z)V", "GetSetShowWeekDays_ZHandler")]
            set
            {
                // `(Z)V` means one boolean parameter and a void return. It has to stay in step
                // with the argument written below.
                const string __id = "setShowWeekDays.(Z)V";
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(value);
                // Passes the boolean to Java's setter as the only argument.
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
        }

        // Delegate cache for `getWeekDayTextAppearance`.
        static Delegate cb_getWeekDayTextAppearance;

        static int n_GetWeekDayTextAppearance(IntPtr jnienv, IntPtr native__this)
        {
            return CalendarPagerAdapter.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).WeekDayTextAppearance;
        }

        static Delegate GetGetWeekDayTextAppearanceHandler()
        {
            if (cb_getWeekDayTextAppearance == null)
                cb_getWeekDayTextAppearance = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, int>)n_GetWeekDayTextAppearance);
            return cb_getWeekDayTextAppearance;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='getWeekDayTextAppearance' and count(parameter)=0]"
        protected virtual int WeekDayTextAppearance
        {
            [Register("getWeekDayTextAppearance", "()I", "GetGetWeekDayTextAppearanceHandler")]
            get
            {
                // Protected like `DateTextAppearance`, so only subclasses read it. Java supplies
                // the value.
                return _members.InstanceMethods.InvokeVirtualInt32Method("getWeekDayTextAppearance.()I", this, null);
            }

        }

        // Delegate cache for `clearSelections`. No arguments cross the boundary.
        static Delegate cb_clearSelections;

        static void n_ClearSelections(IntPtr jnienv, IntPtr native__this)
        {
            // Forwards to the managed virtual method, so a managed override runs when Java calls
            // `clearSelections` on this object.
            CalendarPagerAdapter.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).ClearSelections();
        }

        static Delegate GetClearSelectionsHandler()
        {
            // `Action<IntPtr, IntPtr>` covers just the JNI environment and `this`, because the
            // Java method takes nothing.
            if (cb_clearSelections == null)
                cb_clearSelections = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr>)n_ClearSelections);
            return cb_clearSelections;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='clearSelections' and count(parameter)=0]"
        [Register("clearSelections", "()V", "GetClearSelectionsHandler")]
        public virtual void ClearSelections()
        {
            // Passes null as the argument pointer because the method has no parameters. The
            // selection state itself lives in Java.
            _members.InstanceMethods.InvokeVirtualVoidMethod("clearSelections.()V", this, null);
        }

        // Delegate cache for `getIndexForDay`, the first callback here that takes an object
        // argument.
        static Delegate cb_getIndexForDay_Lcom_dorberel_materialcalendarview_CalendarDay_;

        static int n_GetIndexForDay_Lcom_dorberel_materialcalendarview_CalendarDay_(IntPtr jnienv, IntPtr native__this, IntPtr native_day)
        {
            // Resolves the managed peer for Java's `this` without taking over the reference.
            CalendarPagerAdapter __this = global::Java.Lang.Object.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The day reference is borrowed from Java for this call only, hence `DoNotTransfer`. A
            // zero handle becomes a null day.
            global::DorbeRel.MaterialCalendarViewLib.CalendarDay day = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay>(native_day, JniHandleOwnership.DoNotTransfer);
            // Calls the virtual method, so a subclass can compute its own index and return it to
            // Java.
            int __ret = __this.GetIndexForDay(day);
            return __ret;
        }

        static Delegate GetGetIndexForDay_Lcom_dorberel_materialcalendarview_CalendarDay_Handler()
        {
            // The delegate has three handle parameters (environment, `this`, day) and an int
            // result, matching the callback.
            if (cb_getIndexForDay_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
                cb_getIndexForDay_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr, int>)n_GetIndexForDay_Lcom_dorberel_materialcalendarview_CalendarDay_);
            return cb_getIndexForDay_Lcom_dorberel_materialcalendarview_CalendarDay_;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='getIndexForDay' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.CalendarDay']]"
        [Register("getIndexForDay", "(Lcom/dorberel/materialcalendarview/CalendarDay;)I", "GetGetIndexForDay_Lcom_dorberel_materialcalendarview_CalendarDay_Handler")]
        public virtual unsafe int GetIndexForDay(global::DorbeRel.MaterialCalendarViewLib.CalendarDay day)
        {
            // The signature encodes the `CalendarDay` parameter by its Java class name and the int
            // result.
            const string __id = "getIndexForDay.(Lcom/dorberel/materialcalendarview/CalendarDay;)I";
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            // Passes the day's existing handle without creating a new reference, so nothing needs
            // deleting afterwards. A null day reaches Java as null.
            __args[0] = new JniArgumentValue((day == null) ? IntPtr.Zero : ((global::Java.Lang.Object)day).Handle);
            // Java computes the page index for the given day. This wrapper does nothing to the
            // number it gets back.
            return _members.InstanceMethods.InvokeVirtualInt32Method(__id, this, __args);
        }

        // Delegate cache for `getItem`, which returns an object to Java.
        static Delegate cb_getItem_I;

        static IntPtr n_GetItem_I(IntPtr jnienv, IntPtr native__this, int position)
        {
            // A new local reference is created from the managed result and returned as Java's
            // return value. A null day becomes a zero handle.
            return JNIEnv.ToLocalJniHandle(global::Java.Lang.Object.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).GetItem(position));
        }

        static Delegate GetGetItem_IHandler()
        {
            // `Func<IntPtr, IntPtr, int, IntPtr>`: the environment, `this`, the position, and the
            // returned day handle.
            if (cb_getItem_I == null)
                cb_getItem_I = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, int, IntPtr>)n_GetItem_I);
            return cb_getItem_I;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='getItem' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register("getItem", "(I)Lcom/dorberel/materialcalendarview/CalendarDay;", "GetGetItem_IHandler")]
        public virtual unsafe global::DorbeRel.MaterialCalendarViewLib.CalendarDay GetItem(int position)
        {
            // The signature `(I)L...CalendarDay;` takes an int position and returns a
            // `CalendarDay`.
            const string __id = "getItem.(I)Lcom/dorberel/materialcalendarview/CalendarDay;";
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(position);
            // The returned local reference is handed to the wrapper. If Java returns null for the
            // position, the result is null.
            return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay>(_members.InstanceMethods.InvokeVirtualObjectMethod(__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
        }

        // Delegate cache for `invalidateDecorators`.
        static Delegate cb_invalidateDecorators;

        static void n_InvalidateDecorators(IntPtr jnienv, IntPtr native__this)
        {
            // Lets Java reach a managed override of `invalidateDecorators`.
            CalendarPagerAdapter.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).InvalidateDecorators();
        }

        static Delegate GetInvalidateDecoratorsHandler()
        {
            if (cb_invalidateDecorators == null)
                cb_invalidateDecorators = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr>)n_InvalidateDecorators);
            return cb_invalidateDecorators;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='invalidateDecorators' and count(parameter)=0]"
        [Register("invalidateDecorators", "()V", "GetInvalidateDecoratorsHandler")]
        public virtual void InvalidateDecorators()
        {
            // No arguments. Java decides what gets invalidated and redrawn.
            _members.InstanceMethods.InvokeVirtualVoidMethod("invalidateDecorators.()V", this, null);
        }

        // Delegate cache for the abstract `isInstanceOfView`. Java needs this callback to reach
        // the subclass implementation.
        static Delegate cb_isInstanceOfView_Ljava_lang_Object_;

        static bool n_IsInstanceOfView_Ljava_lang_Object_(IntPtr jnienv, IntPtr native__this, IntPtr native__object)
        {
            CalendarPagerAdapter __this = global::Java.Lang.Object.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The argument is typed only as `java.lang.Object`, so it is wrapped as the general
            // Java object type and left for the implementation to inspect.
            global::Java.Lang.Object @object = global::Java.Lang.Object.GetObject<global::Java.Lang.Object>(native__object, JniHandleOwnership.DoNotTransfer);
            // Always lands in a subclass, because this class provides no body for
            // `IsInstanceOfView`.
            bool __ret = __this.IsInstanceOfView(@object);
            return __ret;
        }

        static Delegate GetIsInstanceOfView_Ljava_lang_Object_Handler()
        {
            if (cb_isInstanceOfView_Ljava_lang_Object_ == null)
                cb_isInstanceOfView_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr, bool>)n_IsInstanceOfView_Ljava_lang_Object_);
            return cb_isInstanceOfView_Ljava_lang_Object_;
        }

        // Abstract: every concrete subclass must implement this check. Java calls it through the
        // registered handler, and there is no Java fallback on the managed side.
        [Register("isInstanceOfView", "(Ljava/lang/Object;)Z", "GetIsInstanceOfView_Ljava_lang_Object_Handler")]
        protected abstract bool IsInstanceOfView(global::Java.Lang.Object @object);

        // Delegate cache for `isViewFromObject`, which takes two object arguments.
        static Delegate cb_isViewFromObject_Landroid_view_View_Ljava_lang_Object_;

        static bool n_IsViewFromObject_Landroid_view_View_Ljava_lang_Object_(IntPtr jnienv, IntPtr native__this, IntPtr native_view, IntPtr native__object)
        {
            CalendarPagerAdapter __this = global::Java.Lang.Object.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The view and the object are both borrowed references, so neither is released by this
            // callback.
            global::Android.Views.View view = global::Java.Lang.Object.GetObject<global::Android.Views.View>(native_view, JniHandleOwnership.DoNotTransfer);
            global::Java.Lang.Object @object = global::Java.Lang.Object.GetObject<global::Java.Lang.Object>(native__object, JniHandleOwnership.DoNotTransfer);
            // Dispatches to the managed override when one exists. Otherwise it reaches the wrapper
            // below, which calls back into Java.
            bool __ret = __this.IsViewFromObject(view, @object);
            return __ret;
        }

        static Delegate GetIsViewFromObject_Landroid_view_View_Ljava_lang_Object_Handler()
        {
            if (cb_isViewFromObject_Landroid_view_View_Ljava_lang_Object_ == null)
                cb_isViewFromObject_Landroid_view_View_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr, IntPtr, bool>)n_IsViewFromObject_Landroid_view_View_Ljava_lang_Object_);
            return cb_isViewFromObject_Landroid_view_View_Ljava_lang_Object_;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='isViewFromObject' and count(parameter)=2 and parameter[1][@type='android.view.View'] and parameter[2][@type='java.lang.Object']]"
        [Register("isViewFromObject", "(Landroid/view/View;Ljava/lang/Object;)Z", "GetIsViewFromObject_Landroid_view_View_Ljava_lang_Object_Handler")]
        public override unsafe bool IsViewFromObject(global::Android.Views.View view, global::Java.Lang.Object @object)
        {
            // The signature lists the parameter types in order: a `View`, then an `Object`.
            const string __id = "isViewFromObject.(Landroid/view/View;Ljava/lang/Object;)Z";
            JniArgumentValue* __args = stackalloc JniArgumentValue[2];
            // Slot 0 must be the view, in the order the signature gives. A null view is sent as a
            // zero handle.
            __args[0] = new JniArgumentValue((view == null) ? IntPtr.Zero : ((global::Java.Lang.Object)view).Handle);
            // Slot 1 carries the page object. It is null-mapped the same way as the view.
            __args[1] = new JniArgumentValue((@object == null) ? IntPtr.Zero : ((global::Java.Lang.Object)@object).Handle);
            // Java compares the view and the object and returns the boolean.
            return _members.InstanceMethods.InvokeVirtualBooleanMethod(__id, this, __args);
        }

        // Delegate cache for `setDateSelected`, which mixes an object argument and a boolean.
        static Delegate cb_setDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_Z;

        static void n_SetDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_Z(IntPtr jnienv, IntPtr native__this, IntPtr native_day, bool selected)
        {
            CalendarPagerAdapter __this = global::Java.Lang.Object.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Wraps the day handle Java passed in. Java keeps ownership of the reference.
            global::DorbeRel.MaterialCalendarViewLib.CalendarDay day = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay>(native_day, JniHandleOwnership.DoNotTransfer);
            // Both values go to the managed virtual method in their original order, so an override
            // receives exactly what Java sent.
            __this.SetDateSelected(day, selected);
        }

        static Delegate GetSetDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_ZHandler()
        {
            if (cb_setDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_Z == null)
                cb_setDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_Z = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr, bool>)n_SetDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_Z);
            return cb_setDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_Z;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='setDateSelected' and count(parameter)=2 and parameter[1][@type='com.dorberel.materialcalendarview.CalendarDay'] and parameter[2][@type='boolean']]"
        [Register("setDateSelected", "(Lcom/dorberel/materialcalendarview/CalendarDay;Z)V", "GetSetDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_ZHandler")]
        public virtual unsafe void SetDateSelected(global::DorbeRel.MaterialCalendarViewLib.CalendarDay day, bool selected)
        {
            // `(L...CalendarDay;Z)V` takes a day and a boolean and returns nothing.
            const string __id = "setDateSelected.(Lcom/dorberel/materialcalendarview/CalendarDay;Z)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue[2];
            // Borrows the day's handle directly, with null mapped to zero. No reference is
            // created, so there is no cleanup step.
            __args[0] = new JniArgumentValue((day == null) ? IntPtr.Zero : ((global::Java.Lang.Object)day).Handle);
            // The boolean fills the second slot, matching the `Z` in the signature.
            __args[1] = new JniArgumentValue(selected);
            _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
        }

        // Delegate cache for `setDateTextAppearance`.
        static Delegate cb_setDateTextAppearance_I;

        static void n_SetDateTextAppearance_I(IntPtr jnienv, IntPtr native__this, int taId)
        {
            // `taId` is forwarded unchanged to the managed override.
            CalendarPagerAdapter.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).SetDateTextAppearance(taId);
        }

        static Delegate GetSetDateTextAppearance_IHandler()
        {
            if (cb_setDateTextAppearance_I == null)
                cb_setDateTextAppearance_I = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int>)n_SetDateTextAppearance_I);
            return cb_setDateTextAppearance_I;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='setDateTextAppearance' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register("setDateTextAppearance", "(I)V", "GetSetDateTextAppearance_IHandler")]
        public virtual unsafe void SetDateTextAppearance(int taId)
        {
            // Key for the int-taking `setDateTextAppearance`.
            const string __id = "setDateTextAppearance.(I)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            // Passes the int by value. What it identifies is interpreted only on the Java side.
            __args[0] = new JniArgumentValue(taId);
            _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
        }

        // Delegate cache for `setDayFormatter`, whose argument is an interface type.
        static Delegate cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_;

        static void n_SetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_(IntPtr jnienv, IntPtr native__this, IntPtr native_formatter)
        {
            CalendarPagerAdapter __this = global::Java.Lang.Object.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Wraps the handle as `IDayFormatter`, the managed interface for Java's
            // `DayFormatter`. A zero handle gives null.
            global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter formatter = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter>(native_formatter, JniHandleOwnership.DoNotTransfer);
            __this.SetDayFormatter(formatter);
        }

        static Delegate GetSetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler()
        {
            if (cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_ == null)
                cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_SetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_);
            return cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='setDayFormatter' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.format.DayFormatter']]"
        [Register("setDayFormatter", "(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V", "GetSetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler")]
        public virtual unsafe void SetDayFormatter(global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter formatter)
        {
            // The parameter is named by its Java interface `format/DayFormatter`, not by the
            // managed `IDayFormatter` name.
            const string __id = "setDayFormatter.(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            // Casts the interface to `Java.Lang.Object` to reach its handle. This means the
            // formatter must be a Java-backed object.
            __args[0] = new JniArgumentValue((formatter == null) ? IntPtr.Zero : ((global::Java.Lang.Object)formatter).Handle);
            _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
        }

        // Delegate cache for `setDayFormatterContentDescription`. It takes the same formatter type
        // as `setDayFormatter` but is a separate Java method.
        static Delegate cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_;

        static void n_SetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_(IntPtr jnienv, IntPtr native__this, IntPtr native_formatter)
        {
            CalendarPagerAdapter __this = global::Java.Lang.Object.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter formatter = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter>(native_formatter, JniHandleOwnership.DoNotTransfer);
            // Reaches a managed override with the wrapped formatter.
            __this.SetDayFormatterContentDescription(formatter);
        }

        static Delegate GetSetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler()
        {
            if (cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_ == null)
                cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_SetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_);
            return cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='setDayFormatterContentDescription' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.format.DayFormatter']]"
        [Register("setDayFormatterContentDescription", "(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V", "GetSetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler")]
        public virtual unsafe void SetDayFormatterContentDescription(global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter formatter)
        {
            // Same parameter type as `setDayFormatter`, but a different Java method name and
            // therefore a different lookup key.
            const string __id = "setDayFormatterContentDescription.(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue((formatter == null) ? IntPtr.Zero : ((global::Java.Lang.Object)formatter).Handle);
            _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
        }

        // Delegate cache for `setDecorators`, whose argument is a Java list.
        static Delegate cb_setDecorators_Ljava_util_List_;

        static void n_SetDecorators_Ljava_util_List_(IntPtr jnienv, IntPtr native__this, IntPtr native_decorators)
        {
            CalendarPagerAdapter __this = global::Java.Lang.Object.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Wraps the incoming `java.util.List` as a managed list of decorators without taking
            // over Java's reference.
            global::System.Collections.Generic.IList<IDayViewDecorator> decorators = global::Android.Runtime.JavaList<IDayViewDecorator>.FromJniHandle(native_decorators, JniHandleOwnership.DoNotTransfer);
            __this.SetDecorators(decorators);
        }

        static Delegate GetSetDecorators_Ljava_util_List_Handler()
        {
            if (cb_setDecorators_Ljava_util_List_ == null)
                cb_setDecorators_Ljava_util_List_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_SetDecorators_Ljava_util_List_);
            return cb_setDecorators_Ljava_util_List_;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='setDecorators' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;com.dorberel.materialcalendarview.DayViewDecorator&gt;']]"
        [Register("setDecorators", "(Ljava/util/List;)V", "GetSetDecorators_Ljava_util_List_Handler")]
        public virtual unsafe void SetDecorators(global::System.Collections.Generic.IList<global::DorbeRel.MaterialCalendarViewLib.IDayViewDecorator> decorators)
        {
            // Unlike the single-object arguments, a managed list has no ready handle.
            // `ToLocalJniHandle` builds a new local `java.util.List` reference from it, or a zero
            // handle when the argument is null.
            IntPtr native_decorators = global::Android.Runtime.JavaList<global::DorbeRel.MaterialCalendarViewLib.IDayViewDecorator>.ToLocalJniHandle(decorators);
            // The `try` ensures the local reference created above is released whether or not the
            // Java call succeeds.
            try
            {
                const string __id = "setDecorators.(Ljava/util/List;)V";
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_decorators);
                // Java receives the list reference. Whatever Java keeps from it is outside the
                // scope of the local reference freed below.
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
            finally
            {
                // Releases the local reference made from `decorators`. Without this, each call
                // would leave one reference behind until the thread returns to Java.
                global::Android.Runtime.JNIEnv.DeleteLocalRef(native_decorators);
            }
        }

        // Delegate cache for `setRangeDates`, which takes two days.
        static Delegate cb_setRangeDates_Lcom_dorberel_materialcalendarview_CalendarDay_Lcom_dorberel_materialcalendarview_CalendarDay_;

        static void n_SetRangeDates_Lcom_dorberel_materialcalendarview_CalendarDay_Lcom_dorberel_materialcalendarview_CalendarDay_(IntPtr jnienv, IntPtr native__this, IntPtr native_min, IntPtr native_max)
        {
            CalendarPagerAdapter __this = global::Java.Lang.Object.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Both bounds are wrapped from borrowed references. Either can be null if Java passed
            // null.
            global::DorbeRel.MaterialCalendarViewLib.CalendarDay min = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay>(native_min, JniHandleOwnership.DoNotTransfer);
            global::DorbeRel.MaterialCalendarViewLib.CalendarDay max = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay>(native_max, JniHandleOwnership.DoNotTransfer);
            // The order is minimum first, then maximum. Swapping the arguments would invert the
            // bounds given to an override.
            __this.SetRangeDates(min, max);
        }

        static Delegate GetSetRangeDates_Lcom_dorberel_materialcalendarview_CalendarDay_Lcom_dorberel_materialcalendarview_CalendarDay_Handler()
        {
            if (cb_setRangeDates_Lcom_dorberel_materialcalendarview_CalendarDay_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
                cb_setRangeDates_Lcom_dorberel_materialcalendarview_CalendarDay_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr, IntPtr>)n_SetRangeDates_Lcom_dorberel_materialcalendarview_CalendarDay_Lcom_dorberel_materialcalendarview_CalendarDay_);
            return cb_setRangeDates_Lcom_dorberel_materialcalendarview_CalendarDay_Lcom_dorberel_materialcalendarview_CalendarDay_;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='setRangeDates' and count(parameter)=2 and parameter[1][@type='com.dorberel.materialcalendarview.CalendarDay'] and parameter[2][@type='com.dorberel.materialcalendarview.CalendarDay']]"
        [Register("setRangeDates", "(Lcom/dorberel/materialcalendarview/CalendarDay;Lcom/dorberel/materialcalendarview/CalendarDay;)V", "GetSetRangeDates_Lcom_dorberel_materialcalendarview_CalendarDay_Lcom_dorberel_materialcalendarview_CalendarDay_Handler")]
        public virtual unsafe void SetRangeDates(global::DorbeRel.MaterialCalendarViewLib.CalendarDay min, global::DorbeRel.MaterialCalendarViewLib.CalendarDay max)
        {
            // Two `CalendarDay` parameters, so the signature repeats the class name twice.
            const string __id = "setRangeDates.(Lcom/dorberel/materialcalendarview/CalendarDay;Lcom/dorberel/materialcalendarview/CalendarDay;)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue[2];
            // The first slot is `min`, null-mapped to zero.
            __args[0] = new JniArgumentValue((min == null) ? IntPtr.Zero : ((global::Java.Lang.Object)min).Handle);
            // The second slot is `max`. Java receives both handles in the same order as the
            // signature.
            __args[1] = new JniArgumentValue((max == null) ? IntPtr.Zero : ((global::Java.Lang.Object)max).Handle);
            _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
        }

        // Delegate cache for `setSelectionColor`.
        static Delegate cb_setSelectionColor_I;

        static void n_SetSelectionColor_I(IntPtr jnienv, IntPtr native__this, int color)
        {
            // The int color is passed to a managed override as is.
            CalendarPagerAdapter.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).SetSelectionColor(color);
        }

        static Delegate GetSetSelectionColor_IHandler()
        {
            if (cb_setSelectionColor_I == null)
                cb_setSelectionColor_I = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int>)n_SetSelectionColor_I);
            return cb_setSelectionColor_I;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='setSelectionColor' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register("setSelectionColor", "(I)V", "GetSetSelectionColor_IHandler")]
        public virtual unsafe void SetSelectionColor(int color)
        {
            // Key for `setSelectionColor`, which takes one int.
            const string __id = "setSelectionColor.(I)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(color);
            _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
        }

        // Delegate cache for `setSelectionEnabled`.
        static Delegate cb_setSelectionEnabled_Z;

        static void n_SetSelectionEnabled_Z(IntPtr jnienv, IntPtr native__this, bool enabled)
        {
            // Passes Java's boolean through to the managed virtual method.
            CalendarPagerAdapter.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).SetSelectionEnabled(enabled);
        }

        static Delegate GetSetSelectionEnabled_ZHandler()
        {
            if (cb_setSelectionEnabled_Z == null)
                cb_setSelectionEnabled_Z = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, bool>)n_SetSelectionEnabled_Z);
            return cb_setSelectionEnabled_Z;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='setSelectionEnabled' and count(parameter)=1 and parameter[1][@type='boolean']]"
        [Register("setSelectionEnabled", "(Z)V", "GetSetSelectionEnabled_ZHandler")]
        public virtual unsafe void SetSelectionEnabled(bool enabled)
        {
            // `(Z)V` means one boolean parameter and a void return.
            const string __id = "setSelectionEnabled.(Z)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            // The only argument. Java applies the change to selection behaviour.
            __args[0] = new JniArgumentValue(enabled);
            _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
        }

        // Delegate cache for `setTitleFormatter`.
        static Delegate cb_setTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_;

        static void n_SetTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_(IntPtr jnienv, IntPtr native__this, IntPtr native_titleFormatter)
        {
            CalendarPagerAdapter __this = global::Java.Lang.Object.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Wraps the handle as the managed `ITitleFormatter` interface. A zero handle becomes
            // null.
            global::DorbeRel.MaterialCalendarViewLib.Format.ITitleFormatter titleFormatter = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.ITitleFormatter>(native_titleFormatter, JniHandleOwnership.DoNotTransfer);
            __this.SetTitleFormatter(titleFormatter);
        }

        static Delegate GetSetTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_Handler()
        {
            if (cb_setTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_ == null)
                cb_setTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_SetTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_);
            return cb_setTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='setTitleFormatter' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.format.TitleFormatter']]"
        [Register("setTitleFormatter", "(Lcom/dorberel/materialcalendarview/format/TitleFormatter;)V", "GetSetTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_Handler")]
        public virtual unsafe void SetTitleFormatter(global::DorbeRel.MaterialCalendarViewLib.Format.ITitleFormatter titleFormatter)
        {
            // The parameter is named by the Java interface `format/TitleFormatter`.
            const string __id = "setTitleFormatter.(Lcom/dorberel/materialcalendarview/format/TitleFormatter;)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            // Reaches the formatter's handle through `Java.Lang.Object`, sending null as a zero
            // handle.
            __args[0] = new JniArgumentValue((titleFormatter == null) ? IntPtr.Zero : ((global::Java.Lang.Object)titleFormatter).Handle);
            _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
        }

        // Delegate cache for `setWeekDayFormatter`.
        static Delegate cb_setWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_;

        static void n_SetWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_(IntPtr jnienv, IntPtr native__this, IntPtr native_formatter)
        {
            CalendarPagerAdapter __this = global::Java.Lang.Object.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::DorbeRel.MaterialCalendarViewLib.Format.IWeekDayFormatter formatter = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.IWeekDayFormatter>(native_formatter, JniHandleOwnership.DoNotTransfer);
            // Sends the wrapped formatter to the managed method, where an override can intercept
            // it.
            __this.SetWeekDayFormatter(formatter);
        }

        static Delegate GetSetWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_Handler()
        {
            if (cb_setWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_ == null)
                cb_setWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_SetWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_);
            return cb_setWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='setWeekDayFormatter' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.format.WeekDayFormatter']]"
        [Register("setWeekDayFormatter", "(Lcom/dorberel/materialcalendarview/format/WeekDayFormatter;)V", "GetSetWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_Handler")]
        public virtual unsafe void SetWeekDayFormatter(global::DorbeRel.MaterialCalendarViewLib.Format.IWeekDayFormatter formatter)
        {
            // Key for the `WeekDayFormatter` overload of the formatter setters.
            const string __id = "setWeekDayFormatter.(Lcom/dorberel/materialcalendarview/format/WeekDayFormatter;)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue((formatter == null) ? IntPtr.Zero : ((global::Java.Lang.Object)formatter).Handle);
            _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
        }

        // Delegate cache for `setWeekDayTextAppearance`. It pairs with the protected
        // `WeekDayTextAppearance` getter above.
        static Delegate cb_setWeekDayTextAppearance_I;

        static void n_SetWeekDayTextAppearance_I(IntPtr jnienv, IntPtr native__this, int taId)
        {
            // Forwards Java's int to the managed override.
            CalendarPagerAdapter.GetObject<CalendarPagerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).SetWeekDayTextAppearance(taId);
        }

        static Delegate GetSetWeekDayTextAppearance_IHandler()
        {
            if (cb_setWeekDayTextAppearance_I == null)
                cb_setWeekDayTextAppearance_I = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int>)n_SetWeekDayTextAppearance_I);
            return cb_setWeekDayTextAppearance_I;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerAdapter']/method[@name='setWeekDayTextAppearance' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register("setWeekDayTextAppearance", "(I)V", "GetSetWeekDayTextAppearance_IHandler")]
        public virtual unsafe void SetWeekDayTextAppearance(int taId)
        {
            // Key for the int-taking `setWeekDayTextAppearance`. Its value can be read back
            // through `WeekDayTextAppearance`.
            const string __id = "setWeekDayTextAppearance.(I)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(taId);
            // The last Java call in this class. Like the other setters, it passes one primitive
            // and needs no reference cleanup.
            _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
        }
}
}
