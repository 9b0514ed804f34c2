/*
 * Wraps Java weekday formatters so managed code can ask for a day-of-week label, and Java can call
 * managed implementations through n_Format_I. The code then binds the concrete month-array title
 * formatter. Its two constructors build the Java object from character sequences or from strings.
 * FormatFormatted invokes the Java format method virtually, and Format turns the result into a
 * string. Each type keeps one static peer-members descriptor, and all of its Java lookups go
 * through it.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DorbeRel.MaterialCalendarViewLib.Format {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorberel.materialcalendarview.format']/interface[@name='WeekDayFormatter']"
	[global::Android.Runtime.Register ("com/dorberel/materialcalendarview/format/WeekDayFormatter", DoNotGenerateAcw=true)]
	internal partial class IWeekDayFormatterInvoker : Java.Lang.Object, global::DorbeRel.MaterialCalendarViewLib.Format.IWeekDayFormatter {
		/// <summary>
		/// Global reference to the wrapped object's runtime class. It lives from construction to
		/// Dispose, and method lookups use it.
		/// </summary>
		nint class_ref;

		public static new global::DorbeRel.MaterialCalendarViewLib.Format.IWeekDayFormatter GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.IWeekDayFormatter> (handle, transfer);
		}

		/// <summary>
		/// Checked before the base constructor runs, so a handle whose object is not a
		/// WeekDayFormatter throws InvalidCastException and no wrapper is built.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.dorberel.materialcalendarview.format.WeekDayFormatter"));
			return handle;
		}

		/// <summary>
		/// Deletes the global class reference once and zeroes the field, so a later Dispose skips
		/// the delete.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IWeekDayFormatterInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The local reference from GetObjectClass is only valid in the current JNI frame. It
			// is copied to a global reference and then deleted, keeping the local table small.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Shared descriptor. java_class_ref gets the interface class through it for the instance
		/// check.
		/// </summary>
		internal static readonly JniPeerMembers _members = new JniPeerMembers ("com/dorberel/materialcalendarview/format/WeekDayFormatter", typeof (IWeekDayFormatterInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

	static Delegate cb_format_I;
#pragma warning disable 0169
	/// <summary>
	/// Lazily creates the delegate for the int-taking callback and caches it in a static field for
	/// reuse.
	/// </summary>
	static Delegate GetFormat_IHandler ()
	{
		if (cb_format_I == null)
			cb_format_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_Format_I);
		return cb_format_I;
	}

	/// <summary>
	/// Java-to-managed entry for format(int). The int arrives by value, so only the receiver handle
	/// needs wrapping, and that is done without taking ownership.
	/// </summary>
	static IntPtr n_Format_I (IntPtr jnienv, IntPtr native__this, int dayOfWeek)
	{
		global::DorbeRel.MaterialCalendarViewLib.Format.IWeekDayFormatter __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.IWeekDayFormatter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed character sequence is handed back to Java as a new local reference.
			IntPtr __ret = CharSequence.ToLocalJniHandle (__this.FormatFormatted (dayOfWeek));
			return __ret;
	}
#pragma warning restore 0169

		IntPtr id_format_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview.format']/interface[@name='WeekDayFormatter']/method[@name='format' and count(parameter)=1 and parameter[1][@type='int']]"
		public unsafe global::Java.Lang.ICharSequence FormatFormatted (int dayOfWeek)
		{
			// The method ID is cached per instance after the first lookup against this object's
			// own class.
			if (id_format_I == IntPtr.Zero)
				id_format_I = JNIEnv.GetMethodID (class_ref, "format", "(I)Ljava/lang/CharSequence;");
			JValue* __args = stackalloc JValue [1];
			// The day-of-week int is passed straight through with no range check. Whatever the
			// Java implementation does with an out-of-range value is what the caller gets.
			__args [0] = new JValue (dayOfWeek);
			// The wrapper takes ownership of the local reference returned by the call.
			return global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_format_I, __args), JniHandleOwnership.TransferLocalRef);
		}

	}

	[global::Android.Runtime.Register ("com/dorberel/materialcalendarview/format/MonthArrayTitleFormatter", DoNotGenerateAcw=true)]
	public partial class MonthArrayTitleFormatter : Java.Lang.Object, global::DorbeRel.MaterialCalendarViewLib.Format.ITitleFormatter {
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dorberel.materialcalendarview.format']/class[@name='MonthArrayTitleFormatter']/constructor[@name='MonthArrayTitleFormatter' and count(parameter)=1 and parameter[1][@type='java.lang.CharSequence[]']]"
		[Register (".ctor", "([Ljava/lang/CharSequence;)V", "")]
		public unsafe MonthArrayTitleFormatter (global::Java.Lang.ICharSequence[] monthLabels)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means this peer is already bound to a Java object, so no second
			// Java object is created.
			if (Handle != IntPtr.Zero)
				return;

			// Copies the managed labels into a new Java CharSequence array, which is passed to the
			// Java constructor.
			IntPtr native_monthLabels = JNIEnv.NewArray (monthLabels);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_monthLabels);
				// StartCreateInstance allocates the Java object for this runtime type, and
				// SetHandle binds it to this wrapper while taking the local reference.
				// FinishCreateInstance then runs the constructor. The wrapper is bound before
				// construction completes.
				var __r = _members.InstanceMethods.StartCreateInstance ("([Ljava/lang/CharSequence;)V", this.GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("([Ljava/lang/CharSequence;)V", this, __args);
			} finally {
				// Copies elements from the Java array back into the managed array, then frees the
				// local array reference. A null input array skips both steps.
				if (monthLabels != null) {
					JNIEnv.CopyArray (native_monthLabels, monthLabels);
					JNIEnv.DeleteLocalRef (native_monthLabels);
				// Keeps the managed array reachable until the copy-back has finished.
				GC.KeepAlive (monthLabels);
				}
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dorberel.materialcalendarview.format']/class[@name='MonthArrayTitleFormatter']/constructor[@name='MonthArrayTitleFormatter' and count(parameter)=1 and parameter[1][@type='java.lang.CharSequence[]']]"
		[Register (".ctor", "([Ljava/lang/CharSequence;)V", "")]
		public unsafe MonthArrayTitleFormatter (string[] monthLabels)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			// The string overload converts its input to a Java array and uses the same
			// CharSequence[] constructor signature.
			IntPtr native_monthLabels = JNIEnv.NewArray (monthLabels);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_monthLabels);
				var __r = _members.InstanceMethods.StartCreateInstance ("([Ljava/lang/CharSequence;)V", this.GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("([Ljava/lang/CharSequence;)V", this, __args);
			} finally {
				if (monthLabels != null) {
					JNIEnv.CopyArray (native_monthLabels, monthLabels);
					JNIEnv.DeleteLocalRef (native_monthLabels);
				GC.KeepAlive (monthLabels);
				}
			}
		}

		/// <summary>
		/// Handle of the Java class this type is registered for, read through the shared
		/// descriptor.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		/// <summary>
		/// Unlike the invokers, which use the instance's runtime class, this uses the registered
		/// class itself as the threshold.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		protected override global::System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}

		/// <summary>
		/// Used when a Java object already exists and only a managed wrapper around it is needed.
		/// </summary>
		protected MonthArrayTitleFormatter (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

	static Delegate cb_format_Lcom_dorberel_materialcalendarview_CalendarDay_;
#pragma warning disable 0169
	/// <summary>
	/// Lazily builds and caches the delegate that lets a managed subclass override format for Java
	/// callers.
	/// </summary>
	static Delegate GetFormat_Lcom_dorberel_materialcalendarview_CalendarDay_Handler ()
	{
		if (cb_format_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
			cb_format_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_Format_Lcom_dorberel_materialcalendarview_CalendarDay_);
		return cb_format_Lcom_dorberel_materialcalendarview_CalendarDay_;
	}

	/// <summary>
	/// Java-to-managed entry. The receiver is wrapped as a MonthArrayTitleFormatter, so a managed
	/// override of FormatFormatted runs.
	/// </summary>
	static IntPtr n_Format_Lcom_dorberel_materialcalendarview_CalendarDay_ (IntPtr jnienv, IntPtr native__this, IntPtr native_day)
	{
		global::DorbeRel.MaterialCalendarViewLib.Format.MonthArrayTitleFormatter __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.MonthArrayTitleFormatter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		global::DorbeRel.MaterialCalendarViewLib.CalendarDay day = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_day, JniHandleOwnership.DoNotTransfer);
			// The managed result returns to Java as a new local reference.
			IntPtr __ret = CharSequence.ToLocalJniHandle (__this.FormatFormatted (day));
			return __ret;
	}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview.format']/class[@name='MonthArrayTitleFormatter']/method[@name='format' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.CalendarDay']]"
		[Register ("format", "(Lcom/dorberel/materialcalendarview/CalendarDay;)Ljava/lang/CharSequence;", "GetFormat_Lcom_dorberel_materialcalendarview_CalendarDay_Handler")]
		public virtual unsafe global::Java.Lang.ICharSequence FormatFormatted (global::DorbeRel.MaterialCalendarViewLib.CalendarDay day)
		{
			// Sends a null day to Java as a null reference.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (day == null ? IntPtr.Zero : ((global::Java.Lang.Object) day).Handle);
			// Dispatches virtually, so an override of format in a Java subclass is the one that
			// runs.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("format.(Lcom/dorberel/materialcalendarview/CalendarDay;)Ljava/lang/CharSequence;", this, __args);
			var __rsval = global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			// Keeps the day wrapper alive until the Java call has returned and its handle is no
			// longer needed.
			GC.KeepAlive (day);
			return __rsval;
		}

		/// <summary>
		/// Converts the character sequence to a string. When FormatFormatted returns null, the
		/// result is null.
		/// </summary>
		public string Format(DorbeRel.MaterialCalendarViewLib.CalendarDay day) => FormatFormatted (day)?.ToString ();

		/// <summary>
		/// XAPeerMembers supplies the lookups behind the constructors' instance creation and the
		/// virtual format call.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorberel/materialcalendarview/format/MonthArrayTitleFormatter", typeof (MonthArrayTitleFormatter));
	}

}
