/*
 * Bridges four Java listener interfaces of a calendar widget to .NET in both directions:
 * long-press on a date, date selection, month change and range selection. Each interface gets
 * three classes. An invoker wraps a Java object that already implements the listener, so managed
 * code can call it through JNI. An implementor's Java instance forwards callbacks to a managed
 * EventHandler field. An EventArgs class carries the callback arguments to that handler. Calls
 * from Java enter through a static n_ method that resolves the managed peers of the handles, while
 * calls from managed code pack arguments into a JValue array and call a cached method ID.
 */
using Android.Runtime;
using Java.Interop;
using System;
using System.Collections.Generic;

namespace DorbeRel.MaterialCalendarViewLib {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='OnDateLongClickListener']"
	[Register ("com/dorberel/materialcalendarview/OnDateLongClickListener", DoNotGenerateAcw=true)]
	internal class IOnDateLongClickListenerInvoker : Java.Lang.Object, IOnDateLongClickListener {
		/// <summary>
		/// Handle of the Java interface type itself, read from _members. Validate tests instances
		/// against it, unlike class_ref, which is the concrete class of one wrapped object.
		/// </summary>
		static IntPtr java_class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Exposes the shared member cache so the Java.Interop runtime resolves members against the
		/// interface type described by _members.
		/// </summary>
		public override Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Gives the base class the concrete runtime class of the wrapped object, which is why this
		/// returns class_ref rather than the interface handle.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}
		
		/// <summary>
		/// The managed type paired with the Java type in _members, that is, this invoker class.
		/// </summary>
		protected override Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Global reference to the wrapped object's class. It is set once in the constructor and
		/// zeroed in Dispose, and it stays valid across JNI calls, unlike the local reference it is
		/// made from.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the managed peer for a handle, typed as the interface. The transfer value
		/// decides whether the caller's reference is consumed or left for the caller to release.
		/// </summary>
		public static IOnDateLongClickListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IOnDateLongClickListener> (handle, transfer);
		}
		
		/// <summary>
		/// Runs inside the base constructor call, before the handle is taken over. A handle to an
		/// object that does not implement the Java listener therefore fails at once with an
		/// InvalidCastException naming both types. Without this check it would become a wrapper
		/// whose first method call fails.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.dorberel.materialcalendarview.OnDateLongClickListener"));
			return handle;
		}

		/// <summary>
		/// Releases the class reference once. Zeroing the field means a second Dispose skips
		/// DeleteGlobalRef instead of deleting the same reference twice. The base call then
		/// releases the object handle itself.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IOnDateLongClickListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is only valid in the current native
			// frame. It is promoted to a global reference for later calls, and the local one is
			// deleted at once so it does not occupy the local reference table.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Cached delegate for the entry point from Java. It is built on the first request and then
		/// reused, so every registration shares one wrapper.
		/// </summary>
		static Delegate cb_onDateLongClick_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_;
#pragma warning disable 0169
		/// <summary>
		/// Lazily wraps the static n_ method with JNINativeWrapper so it can serve as a native
		/// callback. The cast fixes its shape: environment, receiver and two object handles.
		/// </summary>
		static Delegate GetOnDateLongClick_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_Handler ()
		{
			if (cb_onDateLongClick_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
				cb_onDateLongClick_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnDateLongClick_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_);
			return cb_onDateLongClick_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_;
		}

		/// <summary>
		/// Runs when Java calls onDateLongClick on a registered object. The receiver handle is
		/// resolved to its managed peer, and each argument handle to its MaterialCalendarView or
		/// CalendarDay peer. All use DoNotTransfer because the references belong to the Java caller
		/// and must not be released here. A null Java argument arrives as a zero handle and is
		/// passed on as null.
		/// </summary>
		static void n_OnDateLongClick_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_ (IntPtr jnienv, IntPtr native__this, IntPtr native_widget, IntPtr native_date)
		{
			// The null-forgiving operator asserts that the receiver has a managed peer, since it
			// is the object Java is calling on.
			IOnDateLongClickListener __this = global::Java.Lang.Object.GetObject<IOnDateLongClickListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView? widget = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (native_widget, JniHandleOwnership.DoNotTransfer);
			global::DorbeRel.MaterialCalendarViewLib.CalendarDay? date = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_date, JniHandleOwnership.DoNotTransfer);
			__this.OnDateLongClick (widget, date);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID of onDateLongClick on class_ref, zero until the first call. It is held per
		/// instance because it is looked up on this object's own class.
		/// </summary>
		private IntPtr id_onDateLongClick_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_;
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='OnDateLongClickListener']/method[@name='onDateLongClick' and count(parameter)=2 and parameter[1][@type='com.dorberel.materialcalendarview.MaterialCalendarView'] and parameter[2][@type='com.dorberel.materialcalendarview.CalendarDay']]"
		public unsafe void OnDateLongClick (global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView? widget, global::DorbeRel.MaterialCalendarViewLib.CalendarDay? date)
		{
			// On the first call only, the method is resolved by name and JNI signature: two object
			// parameters, void return. The ID is then reused.
			if (id_onDateLongClick_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_ == IntPtr.Zero)
				id_onDateLongClick_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNIEnv.GetMethodID (class_ref, "onDateLongClick", "(Lcom/dorberel/materialcalendarview/MaterialCalendarView;Lcom/dorberel/materialcalendarview/CalendarDay;)V");
			// The argument array lives on the stack for this call only. Its length must match the
			// two parameters in the signature.
			JValue* __args = stackalloc JValue [2];
			// A null managed argument is passed as a zero handle, which JNI reads as Java null.
			// Otherwise the peer's existing handle is passed, so no reference is created here that
			// would need deleting.
			__args [0] = new JValue (widget == null ? IntPtr.Zero : ((global::Java.Lang.Object) widget).Handle);
			__args [1] = new JValue (date == null ? IntPtr.Zero : ((global::Java.Lang.Object) date).Handle);
			// Calls the wrapped Java listener directly, so a managed caller reaches the Java
			// implementation.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onDateLongClick_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_, __args);
		}

		/// <summary>
		/// Pairs the Java interface name with this invoker type; java_class_ref, JniPeerMembers and
		/// ThresholdType all read from it. Being static and readonly, it is one lookup cache shared
		/// by every instance.
		/// </summary>
		internal static readonly JniPeerMembers _members = new JniPeerMembers ("com/dorberel/materialcalendarview/OnDateLongClickListener", typeof (IOnDateLongClickListenerInvoker));
	}

	/// <summary>
	/// Read-only carrier for one long-press callback: the widget that raised it and the pressed
	/// day, both set only by the constructor. Either value can be null when Java passed null,
	/// because the implementor forwards the nullable callback arguments unchanged.
	/// </summary>
	public class DateLongClickEventArgs : global::System.EventArgs {

		public DateLongClickEventArgs (global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView widget, global::DorbeRel.MaterialCalendarViewLib.CalendarDay date)
		{
			this.widget = widget;
			this.date = date;
		}

		global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView widget;
		public global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView Widget {
			get { return widget; }
		}

		global::DorbeRel.MaterialCalendarViewLib.CalendarDay date;
		public global::DorbeRel.MaterialCalendarViewLib.CalendarDay Date {
			get { return date; }
		}

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='OnDateLongClickListener']"
	[global::Android.Runtime.Register ("mono/com/dorberel/materialcalendarview/OnDateLongClickListenerImplementor")]
	internal sealed class IOnDateLongClickListenerImplementor : global::Java.Lang.Object, IOnDateLongClickListener {

		/// <summary>
		/// Object given to every handler as its sender. It is fixed at construction.
		/// </summary>
		object sender;

		/// <summary>
		/// Multicast field that combines all subscribed handlers. It is null when none are
		/// attached, which both OnDateLongClick and __IsEmpty test.
		/// </summary>
		public EventHandler<DateLongClickEventArgs> Handler;

		/// <summary>
		/// StartCreateInstance creates the Java object of the mono-prefixed class using its
		/// no-argument constructor signature. TransferLocalRef hands that local reference to the
		/// base class, which then owns it. FinishCreateInstance completes construction once this
		/// managed object is bound to the handle, and only then is sender stored.
		/// </summary>
		public IOnDateLongClickListenerImplementor (object sender) : base (
			global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/dorberel/materialcalendarview/OnDateLongClickListenerImplementor", "()V"),
			JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		/// <summary>
		/// Called from Java through the registered callback. Copying Handler into a local first
		/// means that a handler removed on another thread between the null test and the call cannot
		/// cause a NullReferenceException. With no handlers, no event args object is allocated.
		/// </summary>
		public void OnDateLongClick (global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView? widget, global::DorbeRel.MaterialCalendarViewLib.CalendarDay? date)
		{
			var __h = Handler;
			if (__h != null)
				__h (sender, new global::DorbeRel.MaterialCalendarViewLib.DateLongClickEventArgs (widget, date));
		}
		/// <summary>
		/// True when no handler is attached, so a callback through this listener would have no
		/// effect.
		/// </summary>
		internal static bool __IsEmpty (IOnDateLongClickListenerImplementor value)
		{
			return value.Handler == null;
		}
	}

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='OnDateSelectedListener']"
	[Register ("com/dorberel/materialcalendarview/OnDateSelectedListener", DoNotGenerateAcw=true)]
	internal class IOnDateSelectedListenerInvoker : Java.Lang.Object, IOnDateSelectedListener {
		/// <summary>
		/// Interface type handle used by Validate, resolved through the shared _members of the
		/// selection invoker.
		/// </summary>
		static IntPtr java_class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Concrete class of the wrapped selection listener, as opposed to the interface handle
		/// above.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}
		
		protected override Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Global class reference owned by this invoker. It is made in the constructor and released
		/// exactly once in Dispose.
		/// </summary>
		IntPtr class_ref;

		public static IOnDateSelectedListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IOnDateSelectedListener> (handle, transfer);
		}
		
		/// <summary>
		/// Rejects handles whose object does not implement OnDateSelectedListener before the base
		/// class adopts them, with an InvalidCastException naming both types.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.dorberel.materialcalendarview.OnDateSelectedListener"));
			return handle;
		}

		/// <summary>
		/// Same order as the other invokers: delete the class reference if present, zero it so a
		/// repeat call skips the delete, then let the base release the object handle.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IOnDateSelectedListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The local class reference is promoted to a global one and freed right away, leaving
			// class_ref valid beyond this native frame.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Shared delegate for the Java entry point. Unlike the long-click one, its shape ends in a
		/// bool for the JNI Z parameter.
		/// </summary>
		static Delegate cb_onDateSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_Z;
#pragma warning disable 0169
		/// <summary>
		/// Builds the wrapper delegate on the first request, typed with a trailing bool so the Java
		/// boolean arrives as a managed bool.
		/// </summary>
		static Delegate GetOnDateSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_ZHandler ()
		{
			if (cb_onDateSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_Z == null)
				cb_onDateSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_OnDateSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_Z);
			return cb_onDateSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_Z;
		}

		/// <summary>
		/// Java's onDateSelected lands here. Object handles are mapped to peers without taking
		/// ownership, and the selected flag is a plain value with no handle to resolve. For
		/// example, a Java call with a non-null day and true reaches OnDateSelected as the
		/// CalendarDay peer and true.
		/// </summary>
		static void n_OnDateSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_widget, IntPtr native_date, bool selected)
		{
			IOnDateSelectedListener __this = global::Java.Lang.Object.GetObject<IOnDateSelectedListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView? widget = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (native_widget, JniHandleOwnership.DoNotTransfer);
			global::DorbeRel.MaterialCalendarViewLib.CalendarDay? date = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_date, JniHandleOwnership.DoNotTransfer);
			__this.OnDateSelected (widget, date, selected);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance ID of onDateSelected on this object's class. A zero value means it has not
		/// been resolved yet.
		/// </summary>
		private IntPtr id_onDateSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_Z;
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='OnDateSelectedListener']/method[@name='onDateSelected' and count(parameter)=3 and parameter[1][@type='com.dorberel.materialcalendarview.MaterialCalendarView'] and parameter[2][@type='com.dorberel.materialcalendarview.CalendarDay'] and parameter[3][@type='boolean']]"
		public unsafe void OnDateSelected (global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView? widget, global::DorbeRel.MaterialCalendarViewLib.CalendarDay? date, bool selected)
		{
			// Resolves the method on the first call using a signature with two objects and a
			// boolean. The trailing Z must stay in step with the three-slot argument array below.
			if (id_onDateSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_Z == IntPtr.Zero)
				id_onDateSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_Z = JNIEnv.GetMethodID (class_ref, "onDateSelected", "(Lcom/dorberel/materialcalendarview/MaterialCalendarView;Lcom/dorberel/materialcalendarview/CalendarDay;Z)V");
			// Three stack slots, one per Java parameter in signature order.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (widget == null ? IntPtr.Zero : ((global::Java.Lang.Object) widget).Handle);
			__args [1] = new JValue (date == null ? IntPtr.Zero : ((global::Java.Lang.Object) date).Handle);
			// JValue holds the bool directly as the Java boolean argument; no handle is involved.
			__args [2] = new JValue (selected);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onDateSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_Z, __args);
		}

		/// <summary>
		/// Binds the Java OnDateSelectedListener name to this invoker type for every instance.
		/// </summary>
		internal static readonly JniPeerMembers _members = new JniPeerMembers ("com/dorberel/materialcalendarview/OnDateSelectedListener", typeof (IOnDateSelectedListenerInvoker));
	}

	/// <summary>
	/// Read-only carrier for one selection callback. Selected is the boolean Java passed,
	/// unchanged, and Widget and Date can be null when Java passed null.
	/// </summary>
	public class DateSelectedEventArgs : global::System.EventArgs {

		public DateSelectedEventArgs (global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView widget, global::DorbeRel.MaterialCalendarViewLib.CalendarDay date, bool selected)
		{
			this.widget = widget;
			this.date = date;
			this.selected = selected;
		}

		global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView widget;
		public global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView Widget {
			get { return widget; }
		}

		global::DorbeRel.MaterialCalendarViewLib.CalendarDay date;
		public global::DorbeRel.MaterialCalendarViewLib.CalendarDay Date {
			get { return date; }
		}

		bool selected;
		public bool Selected {
			get { return selected; }
		}
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='OnDateSelectedListener']"
	[global::Android.Runtime.Register ("mono/com/dorberel/materialcalendarview/OnDateSelectedListenerImplementor")]
	internal sealed class IOnDateSelectedListenerImplementor : global::Java.Lang.Object, IOnDateSelectedListener {

		object sender;

		/// <summary>
		/// Combined subscriber delegate, null while nothing is attached.
		/// </summary>
		public EventHandler<DateSelectedEventArgs> Handler;

		/// <summary>
		/// Creates the Java forwarding object in two steps around the base constructor, then stores
		/// the sender used for every event.
		/// </summary>
		public IOnDateSelectedListenerImplementor (object sender) : base (
			global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/dorberel/materialcalendarview/OnDateSelectedListenerImplementor", "()V"),
			JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		/// <summary>
		/// The local copy protects the invocation from a concurrent unsubscribe. A new
		/// DateSelectedEventArgs is made for each callback, and only when a handler exists.
		/// </summary>
		public void OnDateSelected (global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView? widget, global::DorbeRel.MaterialCalendarViewLib.CalendarDay? date, bool selected)
		{
			var __h = Handler;
			if (__h != null)
				__h (sender, new global::DorbeRel.MaterialCalendarViewLib.DateSelectedEventArgs (widget, date, selected));
		}
		/// <summary>
		/// Reports whether any handler remains, so a callback would reach nobody when this returns
		/// true.
		/// </summary>
		internal static bool __IsEmpty (IOnDateSelectedListenerImplementor value)
		{
			return value.Handler == null;
		}
	}

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='OnMonthChangedListener']"
	[Register ("com/dorberel/materialcalendarview/OnMonthChangedListener", DoNotGenerateAcw=true)]
	internal class IOnMonthChangedListenerInvoker : Java.Lang.Object, IOnMonthChangedListener {
		/// <summary>
		/// Interface handle for OnMonthChangedListener, used only for the instance check in
		/// Validate.
		/// </summary>
		static IntPtr java_class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Returns the wrapped object's own class rather than the interface.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}
		
		protected override Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Owned global class reference. It is released in Dispose and zero afterwards.
		/// </summary>
		IntPtr class_ref;

		public static IOnMonthChangedListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IOnMonthChangedListener> (handle, transfer);
		}
		
		/// <summary>
		/// Ensures the handle's object implements OnMonthChangedListener. Otherwise the cast error
		/// names the actual Java class.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.dorberel.materialcalendarview.OnMonthChangedListener"));
			return handle;
		}

		/// <summary>
		/// Deletes the class reference once and zeroes it before the base disposal, so disposing
		/// twice never frees it twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IOnMonthChangedListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// Turns the short-lived local class reference into a global one and frees the local at
			// once.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Cached delegate for month-change calls from Java, built once and then shared.
		/// </summary>
		static Delegate cb_onMonthChanged_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_;
#pragma warning disable 0169
		/// <summary>
		/// Wraps n_OnMonthChanged on first use. It has the same four-handle shape as the long-click
		/// callback.
		/// </summary>
		static Delegate GetOnMonthChanged_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_Handler ()
		{
			if (cb_onMonthChanged_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
				cb_onMonthChanged_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnMonthChanged_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_);
			return cb_onMonthChanged_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_;
		}

		/// <summary>
		/// Java's onMonthChanged arrives here. The widget and day handles are resolved to their
		/// peers without ownership, and a zero handle becomes null.
		/// </summary>
		static void n_OnMonthChanged_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_ (IntPtr jnienv, IntPtr native__this, IntPtr native_widget, IntPtr native_date)
		{
			IOnMonthChangedListener __this = global::Java.Lang.Object.GetObject<IOnMonthChangedListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView? widget = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (native_widget, JniHandleOwnership.DoNotTransfer);
			global::DorbeRel.MaterialCalendarViewLib.CalendarDay? date = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_date, JniHandleOwnership.DoNotTransfer);
			__this.OnMonthChanged (widget, date);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance onMonthChanged method ID, zero until the first invocation.
		/// </summary>
		private IntPtr id_onMonthChanged_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_;
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='OnMonthChangedListener']/method[@name='onMonthChanged' and count(parameter)=2 and parameter[1][@type='com.dorberel.materialcalendarview.MaterialCalendarView'] and parameter[2][@type='com.dorberel.materialcalendarview.CalendarDay']]"
		public unsafe void OnMonthChanged (global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView? widget, global::DorbeRel.MaterialCalendarViewLib.CalendarDay? date)
		{
			// Resolves onMonthChanged with two object parameters and void return, only once per
			// invoker.
			if (id_onMonthChanged_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_ == IntPtr.Zero)
				id_onMonthChanged_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNIEnv.GetMethodID (class_ref, "onMonthChanged", "(Lcom/dorberel/materialcalendarview/MaterialCalendarView;Lcom/dorberel/materialcalendarview/CalendarDay;)V");
			// Two stack slots, matching the two parameters in the signature.
			JValue* __args = stackalloc JValue [2];
			// Null arguments become zero handles, meaning Java null; otherwise the peers' own
			// handles are passed without new references.
			__args [0] = new JValue (widget == null ? IntPtr.Zero : ((global::Java.Lang.Object) widget).Handle);
			__args [1] = new JValue (date == null ? IntPtr.Zero : ((global::Java.Lang.Object) date).Handle);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onMonthChanged_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_, __args);
		}

		/// <summary>
		/// Binds the Java OnMonthChangedListener name to this invoker type as a shared lookup
		/// cache.
		/// </summary>
		internal static readonly JniPeerMembers _members = new JniPeerMembers ("com/dorberel/materialcalendarview/OnMonthChangedListener", typeof (IOnMonthChangedListenerInvoker));
	}

	/// <summary>
	/// Read-only carrier for one month-change callback, holding the widget and the CalendarDay Java
	/// passed, either of which can be null.
	/// </summary>
	public class MonthChangedEventArgs : global::System.EventArgs {

		public MonthChangedEventArgs (global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView widget, global::DorbeRel.MaterialCalendarViewLib.CalendarDay date)
		{
			this.widget = widget;
			this.date = date;
		}

		global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView widget;
		public global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView Widget {
			get { return widget; }
		}

		global::DorbeRel.MaterialCalendarViewLib.CalendarDay date;
		public global::DorbeRel.MaterialCalendarViewLib.CalendarDay Date {
			get { return date; }
		}
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='OnMonthChangedListener']"
	[global::Android.Runtime.Register ("mono/com/dorberel/materialcalendarview/OnMonthChangedListenerImplementor")]
	internal sealed class IOnMonthChangedListenerImplementor : global::Java.Lang.Object, IOnMonthChangedListener {
		/// <summary>
		/// Sender handed to each month-changed handler, fixed at construction.
		/// </summary>
		object sender;

		/// <summary>
		/// All month-changed subscribers combined. It is null when none are attached.
		/// </summary>
		public EventHandler<MonthChangedEventArgs> Handler;

		/// <summary>
		/// Allocates the Java forwarding object, lets the base own its local reference, finishes
		/// construction, then records the sender.
		/// </summary>
		public IOnMonthChangedListenerImplementor (object sender) : base (
			global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/dorberel/materialcalendarview/OnMonthChangedListenerImplementor", "()V"),
			JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		/// <summary>
		/// Snapshot of Handler guards against a concurrent removal; nothing is allocated when no
		/// one is subscribed.
		/// </summary>
		public void OnMonthChanged (global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView? widget, global::DorbeRel.MaterialCalendarViewLib.CalendarDay? date)
		{
			var __h = Handler;
			if (__h != null)
				__h (sender, new global::DorbeRel.MaterialCalendarViewLib.MonthChangedEventArgs (widget, date));
		}
		/// <summary>
		/// True once every handler has been removed.
		/// </summary>
		internal static bool __IsEmpty (IOnMonthChangedListenerImplementor value)
		{
			return value.Handler == null;
		}
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='OnRangeSelectedListener']"
	[Register ("com/dorberel/materialcalendarview/OnRangeSelectedListener", DoNotGenerateAcw=true)]
	internal class IOnRangeSelectedListenerInvoker : Java.Lang.Object, IOnRangeSelectedListener {
		/// <summary>
		/// Interface handle for OnRangeSelectedListener, used to validate incoming handles.
		/// </summary>
		static IntPtr java_class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Concrete class of the wrapped range listener, which the base class uses instead of the
		/// interface handle.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}
		
		protected override Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Owned global class reference for the range invoker.
		/// </summary>
		IntPtr class_ref;

		public static IOnRangeSelectedListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IOnRangeSelectedListener> (handle, transfer);
		}
		
		/// <summary>
		/// Accepts only handles whose object implements OnRangeSelectedListener and throws
		/// InvalidCastException otherwise.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.dorberel.materialcalendarview.OnRangeSelectedListener"));
			return handle;
		}

		/// <summary>
		/// Frees the class reference once, zeroes it, then disposes the base peer.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IOnRangeSelectedListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// Local class reference to global reference, local freed at once.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Cached delegate for range callbacks from Java. The second argument is a java.util.List
		/// handle rather than a single day.
		/// </summary>
		static Delegate cb_onRangeSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Ljava_util_List_;
#pragma warning disable 0169
		/// <summary>
		/// Wraps n_OnRangeSelected on first use; the list still arrives as a plain handle here.
		/// </summary>
		static Delegate GetOnRangeSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Ljava_util_List_Handler ()
		{
			if (cb_onRangeSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Ljava_util_List_ == null)
				cb_onRangeSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnRangeSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Ljava_util_List_);
			return cb_onRangeSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Ljava_util_List_;
		}

		/// <summary>
		/// Java's onRangeSelected lands here. The widget handle is resolved like the other
		/// callbacks, and the list handle is wrapped as an IList of CalendarDay.
		/// </summary>
		static void n_OnRangeSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_widget, IntPtr native_dates)
		{
			IOnRangeSelectedListener __this = global::Java.Lang.Object.GetObject<IOnRangeSelectedListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView? widget = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (native_widget, JniHandleOwnership.DoNotTransfer);
			// FromJniHandle with DoNotTransfer leaves the caller's list reference alone. A zero
			// handle yields null, matching the nullable parameter.
			global::System.Collections.Generic.IList<global::DorbeRel.MaterialCalendarViewLib.CalendarDay>? dates = global::Android.Runtime.JavaList<global::DorbeRel.MaterialCalendarViewLib.CalendarDay>.FromJniHandle (native_dates, JniHandleOwnership.DoNotTransfer);
			__this.OnRangeSelected (widget, dates);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance onRangeSelected method ID, zero until first use.
		/// </summary>
		private IntPtr id_onRangeSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Ljava_util_List_;
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='OnRangeSelectedListener']/method[@name='onRangeSelected' and count(parameter)=2 and parameter[1][@type='com.dorberel.materialcalendarview.MaterialCalendarView'] and parameter[2][@type='java.util.List&lt;com.dorberel.materialcalendarview.CalendarDay&gt;']]"
		public unsafe void OnRangeSelected (global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView? widget, global::System.Collections.Generic.IList<global::DorbeRel.MaterialCalendarViewLib.CalendarDay>? dates)
		{
			// The JNI signature uses the raw java.util.List type, because JNI signatures carry no
			// generic argument.
			if (id_onRangeSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Ljava_util_List_ == IntPtr.Zero)
				id_onRangeSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "onRangeSelected", "(Lcom/dorberel/materialcalendarview/MaterialCalendarView;Ljava/util/List;)V");
			// Converts the managed list into a Java list handle. Unlike the widget handle, this is
			// a new local reference that this method owns.
			IntPtr native_dates = global::Android.Runtime.JavaList<global::DorbeRel.MaterialCalendarViewLib.CalendarDay>.ToLocalJniHandle (dates);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (widget == null ? IntPtr.Zero : ((global::Java.Lang.Object) widget).Handle);
			// The list slot receives the converted handle, while the widget slot reuses the peer's
			// existing handle.
			__args [1] = new JValue (native_dates);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onRangeSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Ljava_util_List_, __args);
			// The list reference made above is freed after the call. Without this, repeated calls
			// from one native frame would keep adding entries to the local reference table. The
			// widget handle is not deleted here because its peer owns it.
			JNIEnv.DeleteLocalRef (native_dates);
		}

		/// <summary>
		/// Binds the Java OnRangeSelectedListener name to this invoker type for all instances.
		/// </summary>
		internal static readonly JniPeerMembers _members = new JniPeerMembers ("com/dorberel/materialcalendarview/OnRangeSelectedListener", typeof (IOnRangeSelectedListenerInvoker));
	}

	/// <summary>
	/// Read-only carrier for one range callback: the widget and the list of days Java passed,
	/// either of which can be null.
	/// </summary>
	public class RangeSelectedEventArgs : global::System.EventArgs {

		public RangeSelectedEventArgs (global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView widget, global::System.Collections.Generic.IList<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> dates)
		{
			this.widget = widget;
			this.dates = dates;
		}

		global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView widget;
		public global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView Widget {
			get { return widget; }
		}

		global::System.Collections.Generic.IList<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> dates;
		public global::System.Collections.Generic.IList<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> Dates {
			get { return dates; }
		}

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='OnRangeSelectedListener']"
	[global::Android.Runtime.Register ("mono/com/dorberel/materialcalendarview/OnRangeSelectedListenerImplementor")]
	internal sealed class IOnRangeSelectedListenerImplementor : global::Java.Lang.Object, IOnRangeSelectedListener {
		/// <summary>
		/// Sender for every range-selected handler, stored after the Java object is created.
		/// </summary>
		object sender;

		/// <summary>
		/// All range-selected subscribers combined, or null when there are none.
		/// </summary>
		public EventHandler<RangeSelectedEventArgs> Handler;

		/// <summary>
		/// Same two-step Java construction as the other implementors, with the base owning the
		/// transferred local reference.
		/// </summary>
		public IOnRangeSelectedListenerImplementor (object sender) : base (
			global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/dorberel/materialcalendarview/OnRangeSelectedListenerImplementor", "()V"),
			JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		/// <summary>
		/// Called from Java with the list already wrapped by the callback path. The local copy of
		/// Handler protects against a concurrent unsubscribe, and the list is handed to handlers as
		/// received.
		/// </summary>
		public void OnRangeSelected (global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView? widget, global::System.Collections.Generic.IList<global::DorbeRel.MaterialCalendarViewLib.CalendarDay>? dates)
		{
			var __h = Handler;
			if (__h != null)
				__h (sender, new global::DorbeRel.MaterialCalendarViewLib.RangeSelectedEventArgs (widget, dates));
		}
		/// <summary>
		/// True when no range-selected handler is attached, so the listener forwards nothing.
		/// </summary>
		internal static bool __IsEmpty (IOnRangeSelectedListenerImplementor value)
		{
			return value.Handler == null;
		}
	}
}
