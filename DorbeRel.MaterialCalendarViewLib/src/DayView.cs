/*
 * Wraps the Java DayView, a checked text view, for C# and lets managed subclasses override its
 * methods. Calls from C# go through the shared _members table with virtual dispatch, turning
 * arguments into JNI handles and returned Java strings and objects into managed values. Calls from
 * Java come back through the static n_ methods: each Register attribute names a Get...Handler that
 * builds a delegate on first request and caches it in a cb_ field. The n_ method finds the managed
 * wrapper for the Java this and calls the virtual C# member, so a C# override is what answers.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DorbeRel.MaterialCalendarViewLib {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='DayView']"
	[global::Android.Runtime.Register ("com/dorberel/materialcalendarview/DayView", DoNotGenerateAcw=true)]
	public class DayView : global::AndroidX.AppCompat.Widget.AppCompatCheckedTextView {
		/// <summary>
		/// JNI class handle for DayView, taken from _members so the class is looked up only once.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='DayView']/method[@name='getContentDescriptionLabel' and count(parameter)=0]"
		public virtual unsafe string ContentDescriptionLabel {
			// The third value names GetGetContentDescriptionLabelHandler, which connects Java
			// calls of getContentDescriptionLabel to n_GetContentDescriptionLabel.
			[global::Android.Runtime.Register ("getContentDescriptionLabel", "()Ljava/lang/String;", "GetGetContentDescriptionLabelHandler")]
			get {
				const string __id = "getContentDescriptionLabel.()Ljava/lang/String;";
			try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// GetString converts the Java string to a managed one and, through
					// TransferLocalRef, releases the local reference it was given.
					return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='DayView']/method[@name='getDate' and count(parameter)=0]"
		public virtual unsafe global::DorbeRel.MaterialCalendarViewLib.CalendarDay Date {
			[global::Android.Runtime.Register ("getDate", "()Lcom/dorberel/materialcalendarview/CalendarDay;", "GetGetDateHandler")]
			get {
				const string __id = "getDate.()Lcom/dorberel/materialcalendarview/CalendarDay;";
			try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// Wraps the returned CalendarDay, taking ownership of the local reference that
					// the call produced.
					return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='DayView']/method[@name='getLabel' and count(parameter)=0]"
		public virtual unsafe string Label {
			[global::Android.Runtime.Register ("getLabel", "()Ljava/lang/String;", "GetGetLabelHandler")]
			get {
				const string __id = "getLabel.()Ljava/lang/String;";
			try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// Same string conversion and reference release as ContentDescriptionLabel.
					return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
		}

		/// <summary>
		/// Shared per-class JNI cache: the class reference plus method IDs keyed by the __id
		/// strings. Every outgoing call in this class goes through it.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorberel/materialcalendarview/DayView", typeof (DayView));
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// With ThresholdType, tells the base which Java class and managed type this wrapper is
		/// bound to, so it can tell a plain DayView from a managed subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java DayView; transfer says whether the JNI reference passes to this
		/// wrapper.
		/// </summary>
		protected DayView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='DayView']/constructor[@name='DayView' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.dorberel.materialcalendarview.CalendarDay']]"
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;Lcom/dorberel/materialcalendarview/CalendarDay;)V", "")]
		public unsafe DayView (global::Android.Content.Context context, global::DorbeRel.MaterialCalendarViewLib.CalendarDay day) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a Java object is already attached, creating another would leave two Java views
			// for one wrapper, so the constructor returns early.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			const string __id = "(Landroid/content/Context;Lcom/dorberel/materialcalendarview/CalendarDay;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null context or day becomes a null Java reference; the Java constructor
				// decides how to treat it.
				__args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (day == null ? IntPtr.Zero : day.Handle);
				// Passing the runtime type lets a managed subclass be created as its own Java
				// class. The handle is attached before FinishCreateInstance runs the Java
				// constructor.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// Keeps both managed arguments reachable until the Java constructor has used their
				// handles.
				global::System.GC.KeepAlive (context);
				global::System.GC.KeepAlive (day);
			}
		}

#pragma warning disable 0169

		/// <summary>
		/// Cached delegate for Java-to-managed calls of getContentDescriptionLabel; it stays null
		/// until the handler is first asked for it.
		/// </summary>
		static Delegate cb_getContentDescriptionLabel;
#pragma warning restore 0169

		/// <summary>
		/// Builds the delegate on first use and returns the same instance afterwards;
		/// JNINativeWrapper wraps n_GetContentDescriptionLabel so it can be called from native
		/// code.
		/// </summary>
		static Delegate GetGetContentDescriptionLabelHandler ()
		{
			if (cb_getContentDescriptionLabel == null)
				cb_getContentDescriptionLabel = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetContentDescriptionLabel);
			return cb_getContentDescriptionLabel;
		}

		static IntPtr n_GetContentDescriptionLabel (IntPtr jnienv, IntPtr native__this)
		{
			// native__this is borrowed from the Java caller, so DoNotTransfer finds the managed
			// wrapper without taking over or releasing that reference.
			global::DorbeRel.MaterialCalendarViewLib.DayView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.DayView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Reads the virtual property, so a managed override supplies the text; NewString gives
			// Java a new local reference as the return value.
			return JNIEnv.NewString (__this.ContentDescriptionLabel);
		}

#pragma warning disable 0169

		static Delegate cb_getDate;
#pragma warning restore 0169

		/// <summary>
		/// Same lazy caching as GetGetContentDescriptionLabelHandler, here for getDate.
		/// </summary>
		static Delegate GetGetDateHandler ()
		{
			if (cb_getDate == null)
				cb_getDate = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDate);
			return cb_getDate;
		}

		static IntPtr n_GetDate (IntPtr jnienv, IntPtr native__this)
		{
			global::DorbeRel.MaterialCalendarViewLib.DayView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.DayView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle gives Java a new local reference to the Java object behind the
			// managed Date as the return value.
			return JNIEnv.ToLocalJniHandle (__this.Date);
		}

#pragma warning disable 0169

		static Delegate cb_getLabel;
#pragma warning restore 0169

		static Delegate GetGetLabelHandler ()
		{
			if (cb_getLabel == null)
				cb_getLabel = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetLabel);
			return cb_getLabel;
		}

		static IntPtr n_GetLabel (IntPtr jnienv, IntPtr native__this)
		{
			global::DorbeRel.MaterialCalendarViewLib.DayView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.DayView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Label reaches Java the same way as ContentDescriptionLabel, through the virtual
			// property and a new Java string.
			return JNIEnv.NewString (__this.Label);
		}

#pragma warning disable 0169

		/// <summary>
		/// Delegate cache for Java-side calls to setCustomBackground; like every cb_ field here, it
		/// is filled on the first request.
		/// </summary>
		static Delegate cb_setCustomBackground_Landroid_graphics_drawable_Drawable_;
#pragma warning restore 0169

		static Delegate GetSetCustomBackground_Landroid_graphics_drawable_Drawable_Handler ()
		{
			if (cb_setCustomBackground_Landroid_graphics_drawable_Drawable_ == null)
				cb_setCustomBackground_Landroid_graphics_drawable_Drawable_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetCustomBackground_Landroid_graphics_drawable_Drawable_);
			return cb_setCustomBackground_Landroid_graphics_drawable_Drawable_;
		}

		static void n_SetCustomBackground_Landroid_graphics_drawable_Drawable_ (IntPtr jnienv, IntPtr native__this, IntPtr native_drawable)
		{
			global::DorbeRel.MaterialCalendarViewLib.DayView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.DayView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The drawable reference is also borrowed from the caller, so it is wrapped without
			// taking ownership.
			global::Android.Graphics.Drawables.Drawable drawable = global::Java.Lang.Object.GetObject<global::Android.Graphics.Drawables.Drawable> (native_drawable, JniHandleOwnership.DoNotTransfer);
			// Calling the virtual method lets a managed override handle what Java asked for.
			__this.SetCustomBackground (drawable);
		}

#pragma warning disable 0169

		static Delegate cb_setDay_Lcom_dorberel_materialcalendarview_CalendarDay_;
#pragma warning restore 0169

		static Delegate GetSetDay_Lcom_dorberel_materialcalendarview_CalendarDay_Handler ()
		{
			if (cb_setDay_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
				cb_setDay_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetDay_Lcom_dorberel_materialcalendarview_CalendarDay_);
			return cb_setDay_Lcom_dorberel_materialcalendarview_CalendarDay_;
		}

		static void n_SetDay_Lcom_dorberel_materialcalendarview_CalendarDay_ (IntPtr jnienv, IntPtr native__this, IntPtr native_date)
		{
			global::DorbeRel.MaterialCalendarViewLib.DayView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.DayView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrowed CalendarDay reference, wrapped without ownership before the virtual SetDay
			// runs.
			global::DorbeRel.MaterialCalendarViewLib.CalendarDay date = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_date, JniHandleOwnership.DoNotTransfer);
			__this.SetDay (date);
		}

#pragma warning disable 0169

		static Delegate cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_;
#pragma warning restore 0169

		static Delegate GetSetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler ()
		{
			if (cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_ == null)
				cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_);
			return cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_;
		}

		static void n_SetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_ (IntPtr jnienv, IntPtr native__this, IntPtr native_formatter)
		{
			global::DorbeRel.MaterialCalendarViewLib.DayView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.DayView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The formatter handle is resolved as the IDayFormatter interface rather than a
			// concrete class.
			global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter formatter = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter> (native_formatter, JniHandleOwnership.DoNotTransfer);
			__this.SetDayFormatter (formatter);
		}

#pragma warning disable 0169

		static Delegate cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_;
#pragma warning restore 0169

		static Delegate GetSetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler ()
		{
			if (cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_ == null)
				cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_);
			return cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_;
		}

		static void n_SetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_ (IntPtr jnienv, IntPtr native__this, IntPtr native_formatter)
		{
			global::DorbeRel.MaterialCalendarViewLib.DayView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.DayView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter formatter = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter> (native_formatter, JniHandleOwnership.DoNotTransfer);
			// Same shape as the SetDayFormatter callback, but it is routed to
			// SetDayFormatterContentDescription.
			__this.SetDayFormatterContentDescription (formatter);
		}

#pragma warning disable 0169

		static Delegate cb_setSelectionColor_I;
#pragma warning restore 0169

		static Delegate GetSetSelectionColor_IHandler ()
		{
			if (cb_setSelectionColor_I == null)
				cb_setSelectionColor_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetSelectionColor_I);
			return cb_setSelectionColor_I;
		}

		static void n_SetSelectionColor_I (IntPtr jnienv, IntPtr native__this, int color)
		{
			global::DorbeRel.MaterialCalendarViewLib.DayView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.DayView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The color arrives as a plain int, so only the wrapper for this has to be looked up.
			__this.SetSelectionColor (color);
		}

#pragma warning disable 0169

		static Delegate cb_setSelectionDrawable_Landroid_graphics_drawable_Drawable_;
#pragma warning restore 0169

		static Delegate GetSetSelectionDrawable_Landroid_graphics_drawable_Drawable_Handler ()
		{
			if (cb_setSelectionDrawable_Landroid_graphics_drawable_Drawable_ == null)
				cb_setSelectionDrawable_Landroid_graphics_drawable_Drawable_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetSelectionDrawable_Landroid_graphics_drawable_Drawable_);
			return cb_setSelectionDrawable_Landroid_graphics_drawable_Drawable_;
		}

		static void n_SetSelectionDrawable_Landroid_graphics_drawable_Drawable_ (IntPtr jnienv, IntPtr native__this, IntPtr native_drawable)
		{
			global::DorbeRel.MaterialCalendarViewLib.DayView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.DayView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Graphics.Drawables.Drawable drawable = global::Java.Lang.Object.GetObject<global::Android.Graphics.Drawables.Drawable> (native_drawable, JniHandleOwnership.DoNotTransfer);
			__this.SetSelectionDrawable (drawable);
		}

#pragma warning disable 0169

		static Delegate cb_setupSelection_IZZ;
#pragma warning restore 0169

		static Delegate GetSetupSelection_IZZHandler ()
		{
			if (cb_setupSelection_IZZ == null)
				cb_setupSelection_IZZ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, bool, bool>) n_SetupSelection_IZZ);
			return cb_setupSelection_IZZ;
		}

		static void n_SetupSelection_IZZ (IntPtr jnienv, IntPtr native__this, int showOtherDates, bool inRange, bool inMonth)
		{
			// showOtherDates is the flag set described on SetupSelection; the int and both
			// booleans are passed on unchanged.
			global::DorbeRel.MaterialCalendarViewLib.DayView __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.DayView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetupSelection (showOtherDates, inRange, inMonth);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='DayView']/method[@name='setCustomBackground' and count(parameter)=1 and parameter[1][@type='android.graphics.drawable.Drawable']]"
		[global::Android.Runtime.Register ("setCustomBackground", "(Landroid/graphics/drawable/Drawable;)V", "GetSetCustomBackground_Landroid_graphics_drawable_Drawable_Handler")]
		public virtual unsafe void SetCustomBackground (global::Android.Graphics.Drawables.Drawable drawable)
		{
			// Setter pattern shared by the methods below: fill one JNI argument, call the Java
			// method virtually, then keep the managed argument alive until Java returns.
			const string __id = "setCustomBackground.(Landroid/graphics/drawable/Drawable;)V";

			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null drawable is sent to Java as a null reference.
			__args [0] = new JniArgumentValue (drawable == null ? IntPtr.Zero : ((global::Java.Lang.Object) drawable).Handle);
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps the drawable reachable while Java may still be reading its handle.
				global::System.GC.KeepAlive (drawable);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='DayView']/method[@name='setDay' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.CalendarDay']]"
		[global::Android.Runtime.Register ("setDay", "(Lcom/dorberel/materialcalendarview/CalendarDay;)V", "GetSetDay_Lcom_dorberel_materialcalendarview_CalendarDay_Handler")]
		public virtual unsafe void SetDay (global::DorbeRel.MaterialCalendarViewLib.CalendarDay date)
		{
			const string __id = "setDay.(Lcom/dorberel/materialcalendarview/CalendarDay;)V";

			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null date is sent to Java as a null reference.
			__args [0] = new JniArgumentValue (date == null ? IntPtr.Zero : date.Handle);
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (date);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='DayView']/method[@name='setDayFormatter' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.format.DayFormatter']]"
		[global::Android.Runtime.Register ("setDayFormatter", "(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V", "GetSetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler")]
		public virtual unsafe void SetDayFormatter (global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter formatter)
		{
			const string __id = "setDayFormatter.(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V";

			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The interface value is cast to Java.Lang.Object to reach its JNI handle, so an
			// implementation has to derive from Java.Lang.Object for this cast to succeed. A null
			// formatter becomes a null reference.
			__args [0] = new JniArgumentValue (formatter == null ? IntPtr.Zero : ((global::Java.Lang.Object) formatter).Handle);
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (formatter);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='DayView']/method[@name='setDayFormatterContentDescription' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.format.DayFormatter']]"
		[global::Android.Runtime.Register ("setDayFormatterContentDescription", "(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V", "GetSetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler")]
		public virtual unsafe void SetDayFormatterContentDescription (global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter formatter)
		{
			const string __id = "setDayFormatterContentDescription.(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V";

			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The same Java.Lang.Object cast rule as in SetDayFormatter applies to this formatter.
			__args [0] = new JniArgumentValue (formatter == null ? IntPtr.Zero : ((global::Java.Lang.Object) formatter).Handle);
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (formatter);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='DayView']/method[@name='setSelectionColor' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("setSelectionColor", "(I)V", "GetSetSelectionColor_IHandler")]
		public virtual unsafe void SetSelectionColor (int color)
		{
			const string __id = "setSelectionColor.(I)V";

			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The int is copied into the argument slot, so nothing has to be kept alive and the
			// finally block stays empty.
			__args [0] = new JniArgumentValue (color);
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='DayView']/method[@name='setSelectionDrawable' and count(parameter)=1 and parameter[1][@type='android.graphics.drawable.Drawable']]"
		[global::Android.Runtime.Register ("setSelectionDrawable", "(Landroid/graphics/drawable/Drawable;)V", "GetSetSelectionDrawable_Landroid_graphics_drawable_Drawable_Handler")]
		public virtual unsafe void SetSelectionDrawable (global::Android.Graphics.Drawables.Drawable drawable)
		{
			const string __id = "setSelectionDrawable.(Landroid/graphics/drawable/Drawable;)V";

			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null drawable becomes a null Java reference; the managed object is kept alive in
			// finally as in SetCustomBackground.
			__args [0] = new JniArgumentValue (drawable == null ? IntPtr.Zero : ((global::Java.Lang.Object) drawable).Handle);
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (drawable);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='DayView']/method[@name='setupSelection' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='boolean'] and parameter[3][@type='boolean']]"
		[global::Android.Runtime.Register ("setupSelection", "(IZZ)V", "GetSetupSelection_IZZHandler")]
		protected virtual unsafe void SetupSelection ([global::Android.Runtime.IntDefAttribute (Flag=true, Type="DorbeRel.MaterialCalendarViewLib.MaterialCalendarView", Fields=new string[] { "ShowNone", "ShowAll", "ShowDefaults", "ShowOutOfRange", "ShowOtherMonths", "ShowDecoratedDisabled" })] int showOtherDates, bool inRange, bool inMonth)
		{
			// showOtherDates is a flag set built from the MaterialCalendarView Show constants
			// named in the IntDef attribute, so several may be combined; it goes to Java as a
			// plain int.
			const string __id = "setupSelection.(IZZ)V";

			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			// The slots have to follow the (IZZ) signature order: first the int flags, then
			// inRange, then inMonth.
			__args [0] = new JniArgumentValue (showOtherDates);
			__args [1] = new JniArgumentValue (inRange);
			__args [2] = new JniArgumentValue (inMonth);
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

	}
}
