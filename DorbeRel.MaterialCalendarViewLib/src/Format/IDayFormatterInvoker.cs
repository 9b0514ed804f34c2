/*
 * Bridges the Java day formatter in both directions. Managed callers go through Format, which
 * resolves the Java method ID against the wrapped object's class, caches it, and converts the
 * returned Java string. Java callers reach a managed implementation through n_Format, whose
 * delegate is handed out by the handler named in the interface's Register attribute. The same code
 * also adds a string-returning extension over the title formatter. It declares that formatter's
 * interface too, whose method returns a Java character sequence instead of a string.
 */
using System;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace DorbeRel.MaterialCalendarViewLib.Format {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorberel.materialcalendarview.format']/interface[@name='DayFormatter']"
	[global::Android.Runtime.Register ("com/dorberel/materialcalendarview/format/DayFormatter", DoNotGenerateAcw=true)]
	internal partial class IDayFormatterInvoker : Java.Lang.Object, global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter {
		/// <summary>
		/// Global reference to the wrapped object's runtime class. It is held from construction
		/// until Dispose, and method IDs are resolved against it.
		/// </summary>
		nint class_ref;

		public static new global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base-constructor argument, so a handle whose object does not implement
		/// the Java interface throws InvalidCastException before any wrapper state exists.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.dorberel.materialcalendarview.format.DayFormatter"));
			return handle;
		}

		/// <summary>
		/// Frees the class reference and then zeroes it, so a second Dispose call does not delete
		/// the same global reference twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IDayFormatterInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The class reference from GetObjectClass is local and would become invalid once the
			// current JNI frame ends. It is promoted to a global reference and the local one is
			// freed at once, which keeps the local reference table from filling.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// One peer-members descriptor per type, shared by every instance; java_class_ref reads the
		/// interface class through it.
		/// </summary>
		internal static readonly JniPeerMembers _members = new JniPeerMembers ("com/dorberel/materialcalendarview/format/DayFormatter", typeof (IDayFormatterInvoker));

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

	static Delegate cb_format_Lcom_dorberel_materialcalendarview_CalendarDay_;
#pragma warning disable 0169
	/// <summary>
	/// The callback delegate is built once and cached in a static field, so every registration of
	/// the native method reuses the same delegate instance.
	/// </summary>
	static Delegate GetFormat_Lcom_dorberel_materialcalendarview_CalendarDay_Handler ()
	{
		if (cb_format_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
			cb_format_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_Format_Lcom_dorberel_materialcalendarview_CalendarDay_);
		return cb_format_Lcom_dorberel_materialcalendarview_CalendarDay_;
	}

	/// <summary>
	/// Called when Java invokes format on a managed implementation. Both handles are wrapped
	/// without taking ownership because Java still owns them. The managed Format runs, and its
	/// string goes back to Java as a new local reference.
	/// </summary>
	static IntPtr n_Format_Lcom_dorberel_materialcalendarview_CalendarDay_ (IntPtr jnienv, IntPtr native__this, IntPtr native_day)
	{
		global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		global::DorbeRel.MaterialCalendarViewLib.CalendarDay day = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_day, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.NewString (__this.Format (day));
			return __ret;
	}
#pragma warning restore 0169

		IntPtr id_format_Lcom_dorberel_materialcalendarview_CalendarDay_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview.format']/interface[@name='DayFormatter']/method[@name='format' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.CalendarDay']]"
		public unsafe string Format (global::DorbeRel.MaterialCalendarViewLib.CalendarDay day)
		{
			// The method ID is looked up on first use and cached per instance, because it comes
			// from this object's own class rather than from the interface.
			if (id_format_Lcom_dorberel_materialcalendarview_CalendarDay_ == IntPtr.Zero)
				id_format_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNIEnv.GetMethodID (class_ref, "format", "(Lcom/dorberel/materialcalendarview/CalendarDay;)Ljava/lang/String;");
			JValue* __args = stackalloc JValue [1];
			// A null day reaches Java as a null reference.
			__args [0] = new JValue (day == null ? IntPtr.Zero : ((global::Java.Lang.Object) day).Handle);
			// TransferLocalRef lets the string conversion release the local reference that the
			// call returned.
			return JNIEnv.GetString (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_format_Lcom_dorberel_materialcalendarview_CalendarDay_, __args), JniHandleOwnership.TransferLocalRef);
		}

	}

	public static partial class ITitleFormatterExtensions {
			public static string Format(this DorbeRel.MaterialCalendarViewLib.Format.ITitleFormatter self, DorbeRel.MaterialCalendarViewLib.CalendarDay day)
			{
				// A null character sequence yields a null string rather than an exception.
				return self.FormatFormatted (day)?.ToString ();
			}
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorberel.materialcalendarview.format']/interface[@name='TitleFormatter']"
	[Register ("com/dorberel/materialcalendarview/format/TitleFormatter", "", "DorbeRel.MaterialCalendarViewLib.Format.ITitleFormatterInvoker")]
	public partial interface ITitleFormatter : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview.format']/interface[@name='TitleFormatter']/method[@name='format' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.CalendarDay']]"
		[Register ("format", "(Lcom/dorberel/materialcalendarview/CalendarDay;)Ljava/lang/CharSequence;", "GetFormat_Lcom_dorberel_materialcalendarview_CalendarDay_Handler:DorbeRel.MaterialCalendarViewLib.Format.ITitleFormatterInvoker, MaterialCalendarView")]
		Java.Lang.ICharSequence FormatFormatted(DorbeRel.MaterialCalendarViewLib.CalendarDay day);
	}
}
