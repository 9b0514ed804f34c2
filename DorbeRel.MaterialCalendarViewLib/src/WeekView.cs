/*
 * Wraps one native week-row page view so managed code can construct it and call its methods, and
 * so Java can call back into managed overrides of those same methods. Each managed member fills a
 * stack-allocated JNI argument array, passing every reference argument as its raw handle (a null
 * argument becomes a Java null), and invokes the Java method through the shared _members table
 * using a "name.signature" key. Calls from Java go the other way: each Java method has a lazily
 * cached static delegate and an n_ static method. The n_ method recovers the managed WeekView from
 * the Java this pointer and calls the matching virtual member, so a managed subclass override
 * runs. Argument objects are kept alive until each native call returns. The instance must hold a
 * Java handle, which either constructor sets, before any member is used.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace DorbeRel.MaterialCalendarViewLib {
	/// <summary>
	/// DoNotGenerateAcw=true tells the build not to emit a Java callable wrapper, because the Java
	/// class named here already exists in the bound library.
	/// </summary>
	[global::Android.Runtime.Register ("com/dorberel/materialcalendarview/WeekView", DoNotGenerateAcw=true)]
	public class WeekView : global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView {
		/// <summary>
		/// Shared by every instance and by all static callbacks. It resolves and caches JNI method
		/// IDs from the "name.signature" strings used below, and it records WeekView as the managed
		/// peer type for the Java class.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorberel/materialcalendarview/WeekView", typeof (WeekView));

		/// <summary>
		/// Gives the raw JNI class reference taken from _members. Its lifetime belongs to _members,
		/// so callers must not delete it.
		/// </summary>
		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Exposes the same shared member table to the base classes, so inherited binding code
		/// resolves methods against this Java class and not the parent's.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Returns the same class reference as class_ref; the runtime compares it with the
		/// instance's actual Java class when deciding how to dispatch.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Pairs with ThresholdClass; it is the managed type recorded in _members, which is
		/// WeekView itself.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists; transfer states whether
		/// this wrapper takes over, copies or merely borrows the given reference.
		/// </summary>
		protected WeekView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {
		}

		/// <summary>
		/// Creates the Java peer by calling the Java constructor whose signature is in __id. The
		/// arguments are the parent calendar view, the first day shown, the first day of the week
		/// as an int, and whether weekday labels are shown.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Lcom/dorberel/materialcalendarview/MaterialCalendarView;Lcom/dorberel/materialcalendarview/CalendarDay;IZ)V", "")]
		public unsafe WeekView (global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView view, global::DorbeRel.MaterialCalendarViewLib.CalendarDay firstViewDay, int firstDayOfWeek, bool showWeekDays) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) {
			const string __id = "(Lcom/dorberel/materialcalendarview/MaterialCalendarView;Lcom/dorberel/materialcalendarview/CalendarDay;IZ)V";
			// The base call leaves Handle at zero. A non-zero handle here means a Java peer is
			// already attached to this object, and creating a second Java object would orphan one
			// of them.
			if (Handle != IntPtr.Zero)
				return;
			// The four slots follow the order of the JNI signature: object, object, int, boolean.
			// Reordering them would hand wrong types to the Java constructor.
			JniArgumentValue* __args = stackalloc JniArgumentValue [4];
			__args [0] = new JniArgumentValue ((view == null) ? IntPtr.Zero : ((global::Java.Lang.Object) view).Handle);
			__args [1] = new JniArgumentValue ((firstViewDay == null) ? IntPtr.Zero : firstViewDay.Handle);
			__args [2] = new JniArgumentValue (firstDayOfWeek);
			__args [3] = new JniArgumentValue (showWeekDays);
			// Passing GetType() rather than typeof(WeekView) lets a managed subclass be created as
			// its own Java class, so its overrides can be reached from Java.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
			// The handle must be attached before FinishCreateInstance runs. TransferLocalRef makes
			// this object the owner of the new reference, so it is not leaked.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			// Runs the Java constructor body on the allocated object, now that the managed peer is
			// linked to it.
			_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			// Only raw handles went into __args. Keeping view and firstViewDay reachable until
			// this point stops the collector from freeing their Java objects in the middle of the
			// call.
			global::System.GC.KeepAlive (view);
			global::System.GC.KeepAlive (firstViewDay);
		}

		/// <summary>
		/// Created on first use and then reused for the life of the process. The cached delegate is
		/// what the runtime registers as the native implementation of getRows.
		/// </summary>
		static Delegate cb_getRows;
		/// <summary>
		/// The Register attribute on Rows names this method, which is how the runtime finds the
		/// callback when a subclass overrides Rows.
		/// </summary>
		static Delegate GetGetRowsHandler () {
			if (cb_getRows == null)
				cb_getRows = JNINativeWrapper.CreateDelegate ((Delegate) new Func<IntPtr, IntPtr, int> (n_GetRows));
			return cb_getRows;
		}

		/// <summary>
		/// Entered from Java. DoNotTransfer is used because the this reference belongs to the JNI
		/// call frame and must not be freed by the wrapper.
		/// </summary>
		static int n_GetRows (IntPtr jnienv, IntPtr native__this) {
			var __this = global::Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Rows;
		}

		/// <summary>
		/// The number of rows this page lays out, as reported by the Java getRows method.
		/// </summary>
		protected override unsafe int Rows {
			[global::Android.Runtime.Register ("getRows", "()I", "GetGetRowsHandler")]
			get {
				const string __id = "getRows.()I";
				// Passes null for the arguments because getRows takes none.
				return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
			}
		}

		/// <summary>
		/// The cached delegate for buildDayViews; it has no return value, so an Action is used here
		/// rather than a Func.
		/// </summary>
		static Delegate cb_buildDayViews_Ljava_util_Collection_Ljava_util_Calendar_;
		static Delegate GetBuildDayViews_Ljava_util_Collection_Ljava_util_Calendar_Handler () {
			if (cb_buildDayViews_Ljava_util_Collection_Ljava_util_Calendar_ == null)
				cb_buildDayViews_Ljava_util_Collection_Ljava_util_Calendar_ = JNINativeWrapper.CreateDelegate ((Delegate) new Action<IntPtr, IntPtr, IntPtr, IntPtr> (n_BuildDayViews_Ljava_util_Collection_Ljava_util_Calendar_));
			return cb_buildDayViews_Ljava_util_Collection_Ljava_util_Calendar_;
		}

		/// <summary>
		/// Wraps both Java arguments as managed objects before calling the virtual BuildDayViews,
		/// so a managed override works with an ICollection and a Java.Util.Calendar.
		/// </summary>
		static void n_BuildDayViews_Ljava_util_Collection_Ljava_util_Calendar_ (IntPtr jnienv, IntPtr native__this, IntPtr native_dayViews, IntPtr native_calendar) {
			var __this = global::Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The collection handle is borrowed from the caller (DoNotTransfer), so the wrapper
			// never frees the Java collection passed in by the native view.
			var dayViews = global::Android.Runtime.JavaCollection<global::DorbeRel.MaterialCalendarViewLib.DayView>.FromJniHandle (native_dayViews, JniHandleOwnership.DoNotTransfer);
			var calendar = global::Java.Lang.Object.GetObject<global::Java.Util.Calendar> (native_calendar, JniHandleOwnership.DoNotTransfer);
			__this.BuildDayViews (dayViews, calendar);
		}

		/// <summary>
		/// Asks the native view to create the day cells for this page, starting from calendar, and
		/// to add them to dayViews.
		/// </summary>
		[global::Android.Runtime.Register ("buildDayViews", "(Ljava/util/Collection;Ljava/util/Calendar;)V", "GetBuildDayViews_Ljava_util_Collection_Ljava_util_Calendar_Handler")]
		protected override unsafe void BuildDayViews (ICollection<global::DorbeRel.MaterialCalendarViewLib.DayView> dayViews, global::Java.Util.Calendar calendar) {
			const string __id = "buildDayViews.(Ljava/util/Collection;Ljava/util/Calendar;)V";
			// The managed collection is turned into a local JNI reference that belongs to this
			// method. That is why it sits outside the try block and is deleted in finally.
			IntPtr native_dayViews = global::Android.Runtime.JavaCollection<global::DorbeRel.MaterialCalendarViewLib.DayView>.ToLocalJniHandle (dayViews);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_dayViews);
				__args [1] = new JniArgumentValue ((calendar == null) ? IntPtr.Zero : ((global::Java.Lang.Object) calendar).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Releases the local reference even when the Java call throws. Without this,
				// repeated rebuilds would use up the local reference table.
				JNIEnv.DeleteLocalRef (native_dayViews);
				global::System.GC.KeepAlive (dayViews);
				global::System.GC.KeepAlive (calendar);
			}
		}

		/// <summary>
		/// The cached delegate for generateLayoutParams; its Func returns the result as a JNI
		/// handle.
		/// </summary>
		static Delegate cb_generateLayoutParams_Landroid_util_AttributeSet_;
		static Delegate GetGenerateLayoutParams_Landroid_util_AttributeSet_Handler () {
			if (cb_generateLayoutParams_Landroid_util_AttributeSet_ == null)
				cb_generateLayoutParams_Landroid_util_AttributeSet_ = JNINativeWrapper.CreateDelegate ((Delegate) new Func<IntPtr, IntPtr, IntPtr, IntPtr> (n_GenerateLayoutParams_Landroid_util_AttributeSet_));
			return cb_generateLayoutParams_Landroid_util_AttributeSet_;
		}

		/// <summary>
		/// The managed result has to go back to Java as a handle, not as a managed object.
		/// </summary>
		static IntPtr n_GenerateLayoutParams_Landroid_util_AttributeSet_ (IntPtr jnienv, IntPtr native__this, IntPtr native_attrs) {
			var __this = global::Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var attrs = global::Java.Lang.Object.GetObject<global::Android.Util.IAttributeSet> (native_attrs, JniHandleOwnership.DoNotTransfer);
			// Converts the returned LayoutParams into a new local reference for the Java caller,
			// who takes ownership of it.
			return JNIEnv.ToLocalJniHandle (__this.GenerateLayoutParams (attrs));
		}

		/// <summary>
		/// Builds layout parameters for a child from XML attributes. Both attrs and the result are
		/// nullable, and a null attrs is passed to Java as null.
		/// </summary>
		[global::Android.Runtime.Register ("generateLayoutParams", "(Landroid/util/AttributeSet;)Lcom/dorberel/materialcalendarview/CalendarPagerView$LayoutParams;", "GetGenerateLayoutParams_Landroid_util_AttributeSet_Handler")]
		public virtual unsafe global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView.LayoutParams? GenerateLayoutParams (global::Android.Util.IAttributeSet? attrs) {
			const string __id = "generateLayoutParams.(Landroid/util/AttributeSet;)Lcom/dorberel/materialcalendarview/CalendarPagerView$LayoutParams;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((attrs == null) ? IntPtr.Zero : ((global::Java.Lang.Object) attrs).Handle);
				// The call returns a local reference to the new Java LayoutParams object.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// TransferLocalRef lets the managed wrapper take over the returned local
				// reference, so this method does not delete it and it is not released twice.
				return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView.LayoutParams> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (attrs);
			}
		}

		/// <summary>
		/// The cached delegate for isDayEnabled; its Func yields the boolean straight back to Java.
		/// </summary>
		static Delegate cb_isDayEnabled_Lcom_dorberel_materialcalendarview_CalendarDay_;
		static Delegate GetIsDayEnabled_Lcom_dorberel_materialcalendarview_CalendarDay_Handler () {
			if (cb_isDayEnabled_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
				cb_isDayEnabled_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate ((Delegate) new Func<IntPtr, IntPtr, IntPtr, bool> (n_IsDayEnabled_Lcom_dorberel_materialcalendarview_CalendarDay_));
			return cb_isDayEnabled_Lcom_dorberel_materialcalendarview_CalendarDay_;
		}

		/// <summary>
		/// Converts day to its managed CalendarDay, then returns the virtual result unchanged.
		/// </summary>
		static bool n_IsDayEnabled_Lcom_dorberel_materialcalendarview_CalendarDay_ (IntPtr jnienv, IntPtr native__this, IntPtr native_day) {
			var __this = global::Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var day = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_day, JniHandleOwnership.DoNotTransfer);
			return __this.IsDayEnabled (day);
		}

		/// <summary>
		/// Asks the native view whether the given day can be selected. The boolean comes back
		/// unchanged from Java.
		/// </summary>
		[global::Android.Runtime.Register ("isDayEnabled", "(Lcom/dorberel/materialcalendarview/CalendarDay;)Z", "GetIsDayEnabled_Lcom_dorberel_materialcalendarview_CalendarDay_Handler")]
		protected override unsafe bool IsDayEnabled (global::DorbeRel.MaterialCalendarViewLib.CalendarDay day) {
			const string __id = "isDayEnabled.(Lcom/dorberel/materialcalendarview/CalendarDay;)Z";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// CalendarDay is a bound Java type, so its Handle is used directly without a cast
				// to Java.Lang.Object.
				__args [0] = new JniArgumentValue ((day == null) ? IntPtr.Zero : day.Handle);
				return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (day);
			}
		}

		/// <summary>
		/// The cached delegate for onClick, reached when the native view dispatches a click to this
		/// page.
		/// </summary>
		static Delegate cb_onClick_Landroid_view_View_;
		static Delegate GetOnClick_Landroid_view_View_Handler () {
			if (cb_onClick_Landroid_view_View_ == null)
				cb_onClick_Landroid_view_View_ = JNINativeWrapper.CreateDelegate ((Delegate) new Action<IntPtr, IntPtr, IntPtr> (n_OnClick_Landroid_view_View_));
			return cb_onClick_Landroid_view_View_;
		}

		/// <summary>
		/// v is the clicked child view. Here it is borrowed from the caller rather than owned.
		/// </summary>
		static void n_OnClick_Landroid_view_View_ (IntPtr jnienv, IntPtr native__this, IntPtr native_v) {
			var __this = global::Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var v = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_v, JniHandleOwnership.DoNotTransfer);
			__this.OnClick (v);
		}

		/// <summary>
		/// Passes a click on a child view to the native handler. A null v is sent as a Java null.
		/// </summary>
		[global::Android.Runtime.Register ("onClick", "(Landroid/view/View;)V", "GetOnClick_Landroid_view_View_Handler")]
		public override unsafe void OnClick (global::Android.Views.View v) {
			const string __id = "onClick.(Landroid/view/View;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((v == null) ? IntPtr.Zero : ((global::Java.Lang.Object) v).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (v);
			}
		}

		/// <summary>
		/// The cached delegate for onInitializeAccessibilityEvent.
		/// </summary>
		static Delegate cb_onInitializeAccessibilityEvent_Landroid_view_accessibility_AccessibilityEvent_;
		static Delegate GetOnInitializeAccessibilityEvent_Landroid_view_accessibility_AccessibilityEvent_Handler () {
			if (cb_onInitializeAccessibilityEvent_Landroid_view_accessibility_AccessibilityEvent_ == null)
				cb_onInitializeAccessibilityEvent_Landroid_view_accessibility_AccessibilityEvent_ = JNINativeWrapper.CreateDelegate ((Delegate) new Action<IntPtr, IntPtr, IntPtr> (n_OnInitializeAccessibilityEvent_Landroid_view_accessibility_AccessibilityEvent_));
			return cb_onInitializeAccessibilityEvent_Landroid_view_accessibility_AccessibilityEvent_;
		}

		static void n_OnInitializeAccessibilityEvent_Landroid_view_accessibility_AccessibilityEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native__event) {
			var __this = global::Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var @event = global::Java.Lang.Object.GetObject<global::Android.Views.Accessibility.AccessibilityEvent> (native__event, JniHandleOwnership.DoNotTransfer);
			__this.OnInitializeAccessibilityEvent (@event);
		}

		/// <summary>
		/// Lets the native view fill in the accessibility event for this page. The event object is
		/// only borrowed for the duration of the call.
		/// </summary>
		[global::Android.Runtime.Register ("onInitializeAccessibilityEvent", "(Landroid/view/accessibility/AccessibilityEvent;)V", "GetOnInitializeAccessibilityEvent_Landroid_view_accessibility_AccessibilityEvent_Handler")]
		public override unsafe void OnInitializeAccessibilityEvent (global::Android.Views.Accessibility.AccessibilityEvent @event) {
			const string __id = "onInitializeAccessibilityEvent.(Landroid/view/accessibility/AccessibilityEvent;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((@event == null) ? IntPtr.Zero : ((global::Java.Lang.Object) @event).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (@event);
			}
		}

		/// <summary>
		/// The cached delegate for onInitializeAccessibilityNodeInfo.
		/// </summary>
		static Delegate cb_onInitializeAccessibilityNodeInfo_Landroid_view_accessibility_AccessibilityNodeInfo_;
		static Delegate GetOnInitializeAccessibilityNodeInfo_Landroid_view_accessibility_AccessibilityNodeInfo_Handler () {
			if (cb_onInitializeAccessibilityNodeInfo_Landroid_view_accessibility_AccessibilityNodeInfo_ == null)
				cb_onInitializeAccessibilityNodeInfo_Landroid_view_accessibility_AccessibilityNodeInfo_ = JNINativeWrapper.CreateDelegate ((Delegate) new Action<IntPtr, IntPtr, IntPtr> (n_OnInitializeAccessibilityNodeInfo_Landroid_view_accessibility_AccessibilityNodeInfo_));
			return cb_onInitializeAccessibilityNodeInfo_Landroid_view_accessibility_AccessibilityNodeInfo_;
		}

		/// <summary>
		/// Wraps info without taking ownership, then runs the virtual member.
		/// </summary>
		static void n_OnInitializeAccessibilityNodeInfo_Landroid_view_accessibility_AccessibilityNodeInfo_ (IntPtr jnienv, IntPtr native__this, IntPtr native_info) {
			var __this = global::Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var info = global::Java.Lang.Object.GetObject<global::Android.Views.Accessibility.AccessibilityNodeInfo> (native_info, JniHandleOwnership.DoNotTransfer);
			__this.OnInitializeAccessibilityNodeInfo (info);
		}

		/// <summary>
		/// Lets the native view fill in the accessibility node info for this page.
		/// </summary>
		[global::Android.Runtime.Register ("onInitializeAccessibilityNodeInfo", "(Landroid/view/accessibility/AccessibilityNodeInfo;)V", "GetOnInitializeAccessibilityNodeInfo_Landroid_view_accessibility_AccessibilityNodeInfo_Handler")]
		public override unsafe void OnInitializeAccessibilityNodeInfo (global::Android.Views.Accessibility.AccessibilityNodeInfo info) {
			const string __id = "onInitializeAccessibilityNodeInfo.(Landroid/view/accessibility/AccessibilityNodeInfo;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((info == null) ? IntPtr.Zero : ((global::Java.Lang.Object) info).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (info);
			}
		}

		/// <summary>
		/// The cached delegate for onLongClick. It returns a boolean so Java learns whether the
		/// long click was handled.
		/// </summary>
		static Delegate cb_onLongClick_Landroid_view_View_;
		static Delegate GetOnLongClick_Landroid_view_View_Handler () {
			if (cb_onLongClick_Landroid_view_View_ == null)
				cb_onLongClick_Landroid_view_View_ = JNINativeWrapper.CreateDelegate ((Delegate) new Func<IntPtr, IntPtr, IntPtr, bool> (n_OnLongClick_Landroid_view_View_));
			return cb_onLongClick_Landroid_view_View_;
		}

		/// <summary>
		/// The managed result goes straight back to Java as the handled flag.
		/// </summary>
		static bool n_OnLongClick_Landroid_view_View_ (IntPtr jnienv, IntPtr native__this, IntPtr native_v) {
			var __this = global::Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var v = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_v, JniHandleOwnership.DoNotTransfer);
			return __this.OnLongClick (v);
		}

		/// <summary>
		/// Sends a long click on v to the native handler and returns whether it consumed the event.
		/// </summary>
		[global::Android.Runtime.Register ("onLongClick", "(Landroid/view/View;)Z", "GetOnLongClick_Landroid_view_View_Handler")]
		public override unsafe bool OnLongClick (global::Android.Views.View v) {
			const string __id = "onLongClick.(Landroid/view/View;)Z";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((v == null) ? IntPtr.Zero : ((global::Java.Lang.Object) v).Handle);
				return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (v);
			}
		}

		/// <summary>
		/// The cached delegate for setDateTextAppearance. Its int argument goes over JNI by value.
		/// </summary>
		static Delegate cb_setDateTextAppearance_I;
		static Delegate GetSetDateTextAppearance_IHandler () {
			if (cb_setDateTextAppearance_I == null)
				cb_setDateTextAppearance_I = JNINativeWrapper.CreateDelegate ((Delegate) new Action<IntPtr, IntPtr, int> (n_SetDateTextAppearance_I));
			return cb_setDateTextAppearance_I;
		}

		/// <summary>
		/// taId comes straight through as an int, so no wrapper object is created for it.
		/// </summary>
		static void n_SetDateTextAppearance_I (IntPtr jnienv, IntPtr native__this, int taId) {
			var __this = global::Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetDateTextAppearance (taId);
		}

		/// <summary>
		/// Applies a text appearance to the date cells. taId is passed unchanged; this code does
		/// not check it.
		/// </summary>
		[global::Android.Runtime.Register ("setDateTextAppearance", "(I)V", "GetSetDateTextAppearance_IHandler")]
		public override unsafe void SetDateTextAppearance (int taId) {
			const string __id = "setDateTextAppearance.(I)V";
			// There is no try/finally here because only a value type is passed and no managed
			// object needs to be kept alive.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (taId);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// The cached delegate for setDayFormatter.
		/// </summary>
		static Delegate cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_;
		static Delegate GetSetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler () {
			if (cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_ == null)
				cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_ = JNINativeWrapper.CreateDelegate ((Delegate) new Action<IntPtr, IntPtr, IntPtr> (n_SetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_));
			return cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_;
		}

		static void n_SetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_ (IntPtr jnienv, IntPtr native__this, IntPtr native_formatter) {
			var __this = global::Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java formatter is wrapped as the managed IDayFormatter interface before the
			// virtual member runs.
			var formatter = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter> (native_formatter, JniHandleOwnership.DoNotTransfer);
			__this.SetDayFormatter (formatter);
		}

		/// <summary>
		/// Hands the formatter for day labels to the native view. The interface is cast to
		/// Java.Lang.Object to reach its handle, so the implementation must be a Java-backed
		/// object.
		/// </summary>
		[global::Android.Runtime.Register ("setDayFormatter", "(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V", "GetSetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler")]
		public override unsafe void SetDayFormatter (global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter formatter) {
			const string __id = "setDayFormatter.(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((formatter == null) ? IntPtr.Zero : ((global::Java.Lang.Object) formatter).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (formatter);
			}
		}

		/// <summary>
		/// The cached delegate for setDayFormatterContentDescription.
		/// </summary>
		static Delegate cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_;
		static Delegate GetSetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler () {
			if (cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_ == null)
				cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_ = JNINativeWrapper.CreateDelegate ((Delegate) new Action<IntPtr, IntPtr, IntPtr> (n_SetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_));
			return cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_;
		}

		/// <summary>
		/// Has the same shape as the setDayFormatter callback, but routes to the
		/// content-description setter.
		/// </summary>
		static void n_SetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_ (IntPtr jnienv, IntPtr native__this, IntPtr native_formatter) {
			var __this = global::Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var formatter = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter> (native_formatter, JniHandleOwnership.DoNotTransfer);
			__this.SetDayFormatterContentDescription (formatter);
		}

		/// <summary>
		/// Sets the formatter that the native view uses for the content descriptions of day cells,
		/// separate from the visible day labels.
		/// </summary>
		[global::Android.Runtime.Register ("setDayFormatterContentDescription", "(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V", "GetSetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler")]
		public override unsafe void SetDayFormatterContentDescription (global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter formatter) {
			const string __id = "setDayFormatterContentDescription.(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((formatter == null) ? IntPtr.Zero : ((global::Java.Lang.Object) formatter).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (formatter);
			}
		}

		/// <summary>
		/// The cached delegate for setMaximumDate.
		/// </summary>
		static Delegate cb_setMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_;
		static Delegate GetSetMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_Handler () {
			if (cb_setMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
				cb_setMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate ((Delegate) new Action<IntPtr, IntPtr, IntPtr> (n_SetMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_));
			return cb_setMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_;
		}

		/// <summary>
		/// maxDate is borrowed from the Java caller and wrapped as a CalendarDay.
		/// </summary>
		static void n_SetMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_ (IntPtr jnienv, IntPtr native__this, IntPtr native_maxDate) {
			var __this = global::Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var maxDate = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_maxDate, JniHandleOwnership.DoNotTransfer);
			__this.SetMaximumDate (maxDate);
		}

		/// <summary>
		/// Sets the latest date on this page. A null maxDate is passed to Java as null.
		/// </summary>
		[global::Android.Runtime.Register ("setMaximumDate", "(Lcom/dorberel/materialcalendarview/CalendarDay;)V", "GetSetMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_Handler")]
		public override unsafe void SetMaximumDate (global::DorbeRel.MaterialCalendarViewLib.CalendarDay maxDate) {
			const string __id = "setMaximumDate.(Lcom/dorberel/materialcalendarview/CalendarDay;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((maxDate == null) ? IntPtr.Zero : maxDate.Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (maxDate);
			}
		}

		/// <summary>
		/// The cached delegate for setMinimumDate.
		/// </summary>
		static Delegate cb_setMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_;
		static Delegate GetSetMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_Handler () {
			if (cb_setMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
				cb_setMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate ((Delegate) new Action<IntPtr, IntPtr, IntPtr> (n_SetMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_));
			return cb_setMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_;
		}

		/// <summary>
		/// minDate is borrowed from the Java caller and wrapped as a CalendarDay.
		/// </summary>
		static void n_SetMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_ (IntPtr jnienv, IntPtr native__this, IntPtr native_minDate) {
			var __this = global::Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var minDate = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_minDate, JniHandleOwnership.DoNotTransfer);
			__this.SetMinimumDate (minDate);
		}

		/// <summary>
		/// Sets the earliest date on this page; it mirrors SetMaximumDate.
		/// </summary>
		[global::Android.Runtime.Register ("setMinimumDate", "(Lcom/dorberel/materialcalendarview/CalendarDay;)V", "GetSetMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_Handler")]
		public override unsafe void SetMinimumDate (global::DorbeRel.MaterialCalendarViewLib.CalendarDay minDate) {
			const string __id = "setMinimumDate.(Lcom/dorberel/materialcalendarview/CalendarDay;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((minDate == null) ? IntPtr.Zero : minDate.Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (minDate);
			}
		}

		/// <summary>
		/// The cached delegate for setSelectionColor.
		/// </summary>
		static Delegate cb_setSelectionColor_I;
		static Delegate GetSetSelectionColor_IHandler () {
			if (cb_setSelectionColor_I == null)
				cb_setSelectionColor_I = JNINativeWrapper.CreateDelegate ((Delegate) new Action<IntPtr, IntPtr, int> (n_SetSelectionColor_I));
			return cb_setSelectionColor_I;
		}

		/// <summary>
		/// The color int arrives by value and is forwarded unchanged.
		/// </summary>
		static void n_SetSelectionColor_I (IntPtr jnienv, IntPtr native__this, int color) {
			var __this = global::Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetSelectionColor (color);
		}

		/// <summary>
		/// Sends a colour value to the native view. The int is not checked or converted on the
		/// managed side.
		/// </summary>
		[global::Android.Runtime.Register ("setSelectionColor", "(I)V", "GetSetSelectionColor_IHandler")]
		public override unsafe void SetSelectionColor (int color) {
			const string __id = "setSelectionColor.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (color);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// The cached delegate for setSelectionEnabled; JNI booleans marshal to bool here.
		/// </summary>
		static Delegate cb_setSelectionEnabled_Z;
		static Delegate GetSetSelectionEnabled_ZHandler () {
			if (cb_setSelectionEnabled_Z == null)
				cb_setSelectionEnabled_Z = JNINativeWrapper.CreateDelegate ((Delegate) new Action<IntPtr, IntPtr, bool> (n_SetSelectionEnabled_Z));
			return cb_setSelectionEnabled_Z;
		}

		/// <summary>
		/// The enabled flag goes straight to the virtual member.
		/// </summary>
		static void n_SetSelectionEnabled_Z (IntPtr jnienv, IntPtr native__this, bool enabled) {
			var __this = global::Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetSelectionEnabled (enabled);
		}

		/// <summary>
		/// Turns day selection on or off in the native view. No object arguments means there is no
		/// keep-alive step.
		/// </summary>
		[global::Android.Runtime.Register ("setSelectionEnabled", "(Z)V", "GetSetSelectionEnabled_ZHandler")]
		public override unsafe void SetSelectionEnabled (bool enabled) {
			const string __id = "setSelectionEnabled.(Z)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (enabled);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// The cached delegate for setShowOtherDates.
		/// </summary>
		static Delegate cb_setShowOtherDates_I;
		static Delegate GetSetShowOtherDates_IHandler () {
			if (cb_setShowOtherDates_I == null)
				cb_setShowOtherDates_I = JNINativeWrapper.CreateDelegate ((Delegate) new Action<IntPtr, IntPtr, int> (n_SetShowOtherDates_I));
			return cb_setShowOtherDates_I;
		}

		/// <summary>
		/// showOtherDates is an int, passed on as received.
		/// </summary>
		static void n_SetShowOtherDates_I (IntPtr jnienv, IntPtr native__this, int showOtherDates) {
			var __this = global::Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetShowOtherDates (showOtherDates);
		}

		/// <summary>
		/// Forwards the int unchanged. Its meaning is settled on the Java side, and no range check
		/// happens here.
		/// </summary>
		[global::Android.Runtime.Register ("setShowOtherDates", "(I)V", "GetSetShowOtherDates_IHandler")]
		public override unsafe void SetShowOtherDates (int showOtherDates) {
			const string __id = "setShowOtherDates.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (showOtherDates);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// The cached delegate for setWeekDayFormatter.
		/// </summary>
		static Delegate cb_setWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_;
		static Delegate GetSetWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_Handler () {
			if (cb_setWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_ == null)
				cb_setWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_ = JNINativeWrapper.CreateDelegate ((Delegate) new Action<IntPtr, IntPtr, IntPtr> (n_SetWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_));
			return cb_setWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_;
		}

		/// <summary>
		/// Wraps the Java formatter as the managed IWeekDayFormatter interface.
		/// </summary>
		static void n_SetWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_ (IntPtr jnienv, IntPtr native__this, IntPtr native_formatter) {
			var __this = global::Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var formatter = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.IWeekDayFormatter> (native_formatter, JniHandleOwnership.DoNotTransfer);
			__this.SetWeekDayFormatter (formatter);
		}

		/// <summary>
		/// Hands the weekday-label formatter to the native view. As with SetDayFormatter, the
		/// implementation must be a Java-backed object, because its handle is read through a cast.
		/// </summary>
		[global::Android.Runtime.Register ("setWeekDayFormatter", "(Lcom/dorberel/materialcalendarview/format/WeekDayFormatter;)V", "GetSetWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_Handler")]
		public override unsafe void SetWeekDayFormatter (global::DorbeRel.MaterialCalendarViewLib.Format.IWeekDayFormatter formatter) {
			const string __id = "setWeekDayFormatter.(Lcom/dorberel/materialcalendarview/format/WeekDayFormatter;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((formatter == null) ? IntPtr.Zero : ((global::Java.Lang.Object) formatter).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (formatter);
			}
		}

		/// <summary>
		/// The cached delegate for setWeekDayTextAppearance.
		/// </summary>
		static Delegate cb_setWeekDayTextAppearance_I;
		static Delegate GetSetWeekDayTextAppearance_IHandler () {
			if (cb_setWeekDayTextAppearance_I == null)
				cb_setWeekDayTextAppearance_I = JNINativeWrapper.CreateDelegate ((Delegate) new Action<IntPtr, IntPtr, int> (n_SetWeekDayTextAppearance_I));
			return cb_setWeekDayTextAppearance_I;
		}

		/// <summary>
		/// resourceId is forwarded as a plain int.
		/// </summary>
		static void n_SetWeekDayTextAppearance_I (IntPtr jnienv, IntPtr native__this, int resourceId) {
			var __this = global::Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetWeekDayTextAppearance (resourceId);
		}

		/// <summary>
		/// Applies a text appearance resource to the weekday labels. It is the weekday counterpart
		/// of SetDateTextAppearance.
		/// </summary>
		[global::Android.Runtime.Register ("setWeekDayTextAppearance", "(I)V", "GetSetWeekDayTextAppearance_IHandler")]
		public override unsafe void SetWeekDayTextAppearance (int resourceId) {
			const string __id = "setWeekDayTextAppearance.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (resourceId);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// The cached delegate for shouldDelayChildPressedState, which has no arguments.
		/// </summary>
		static Delegate cb_shouldDelayChildPressedState;
		static Delegate GetShouldDelayChildPressedStateHandler () {
			if (cb_shouldDelayChildPressedState == null)
				cb_shouldDelayChildPressedState = JNINativeWrapper.CreateDelegate ((Delegate) new Func<IntPtr, IntPtr, bool> (n_ShouldDelayChildPressedState));
			return cb_shouldDelayChildPressedState;
		}

		/// <summary>
		/// The managed result is returned directly to Java.
		/// </summary>
		static bool n_ShouldDelayChildPressedState (IntPtr jnienv, IntPtr native__this) {
			var __this = global::Java.Lang.Object.GetObject<WeekView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ShouldDelayChildPressedState ();
		}

		/// <summary>
		/// Reports whether pressed-state feedback for child views should be delayed, for example
		/// while a scroll gesture might be starting.
		/// </summary>
		[global::Android.Runtime.Register ("shouldDelayChildPressedState", "()Z", "GetShouldDelayChildPressedStateHandler")]
		public override unsafe bool ShouldDelayChildPressedState () {
			const string __id = "shouldDelayChildPressedState.()Z";
			// Null is passed for the arguments because the Java method takes none.
			return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
		}
	}
}
