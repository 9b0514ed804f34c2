using System;
using Android.Runtime;
using Java.Interop;

namespace DorbeRel.MaterialCalendarViewLib.Format {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorberel.materialcalendarview.format']/interface[@name='TitleFormatter']"
	[global::Android.Runtime.Register ("com/dorberel/materialcalendarview/format/TitleFormatter", DoNotGenerateAcw=true)]
	internal partial class ITitleFormatterInvoker : Java.Lang.Object, global::DorbeRel.MaterialCalendarViewLib.Format.ITitleFormatter {
		/// <summary>
		/// Global reference to the wrapped object's class, created in the constructor and released
		/// in Dispose.
		/// </summary>
		nint class_ref;

		/// <summary>
		/// Returns the existing managed peer for the handle or builds one, applying the given
		/// ownership transfer to the handle.
		/// </summary>
		public static new global::DorbeRel.MaterialCalendarViewLib.Format.ITitleFormatter GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.ITitleFormatter> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor, so a handle to an object that is not a TitleFormatter
		/// is rejected with InvalidCastException before the wrapper takes it over.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.dorberel.materialcalendarview.format.TitleFormatter"));
			return handle;
		}

		/// <summary>
		/// Frees the class reference and zeroes it before base disposal, so repeated Dispose calls
		/// stay harmless.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public ITitleFormatterInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// Promotes the local class reference to a global one so it outlives this JNI frame,
			// then frees the local reference straight away.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Descriptor shared by all instances. The Validate check reads the interface class from
		/// it.
		/// </summary>
		internal static readonly JniPeerMembers _members = new JniPeerMembers ("com/dorberel/materialcalendarview/format/TitleFormatter", typeof (ITitleFormatterInvoker));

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
	/// Creates the native-callback delegate on the first request and returns the cached one
	/// afterwards.
	/// </summary>
	static Delegate GetFormat_Lcom_dorberel_materialcalendarview_CalendarDay_Handler ()
	{
		if (cb_format_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
			cb_format_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_Format_Lcom_dorberel_materialcalendarview_CalendarDay_);
		return cb_format_Lcom_dorberel_materialcalendarview_CalendarDay_;
	}

	/// <summary>
	/// Java-to-managed entry for format. Handles are wrapped with DoNotTransfer because the caller
	/// keeps ownership.
	/// </summary>
	static IntPtr n_Format_Lcom_dorberel_materialcalendarview_CalendarDay_ (IntPtr jnienv, IntPtr native__this, IntPtr native_day)
	{
		global::DorbeRel.MaterialCalendarViewLib.Format.ITitleFormatter __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.ITitleFormatter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		global::DorbeRel.MaterialCalendarViewLib.CalendarDay day = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_day, JniHandleOwnership.DoNotTransfer);
			// The managed result goes back as a fresh local JNI reference, which the Java side
			// then owns.
			IntPtr __ret = CharSequence.ToLocalJniHandle (__this.FormatFormatted (day));
			return __ret;
	}
#pragma warning restore 0169

		IntPtr id_format_Lcom_dorberel_materialcalendarview_CalendarDay_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview.format']/interface[@name='TitleFormatter']/method[@name='format' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.CalendarDay']]"
		public unsafe global::Java.Lang.ICharSequence FormatFormatted (global::DorbeRel.MaterialCalendarViewLib.CalendarDay day)
		{
			// Resolved lazily against class_ref rather than the interface, so each instance caches
			// its own ID on the first call.
			if (id_format_Lcom_dorberel_materialcalendarview_CalendarDay_ == IntPtr.Zero)
				id_format_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNIEnv.GetMethodID (class_ref, "format", "(Lcom/dorberel/materialcalendarview/CalendarDay;)Ljava/lang/CharSequence;");
			JValue* __args = stackalloc JValue [1];
			// A null day is sent to Java as a null reference.
			__args [0] = new JValue (day == null ? IntPtr.Zero : ((global::Java.Lang.Object) day).Handle);
			// The returned local reference is wrapped with TransferLocalRef, so the wrapper takes
			// ownership of it.
			return global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_format_Lcom_dorberel_materialcalendarview_CalendarDay_, __args), JniHandleOwnership.TransferLocalRef);
		}

	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.dorberel.materialcalendarview.format']/class[@name='WeekDayFormatter']"
	[global::Android.Runtime.Register ("com/dorberel/materialcalendarview/format/WeekDayFormatter", DoNotGenerateAcw=true)]
	public abstract partial class WeekDayFormatter : Java.Lang.Object {
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorberel.materialcalendarview.format']/class[@name='WeekDayFormatter']/field[@name='DEFAULT']"
		[Register ("DEFAULT")]
		public static global::DorbeRel.MaterialCalendarViewLib.Format.IWeekDayFormatter Default {
			get {
				// Each read fetches the Java static field again and wraps it, taking ownership of
				// the returned local reference. Repeated reads therefore do a JNI lookup every
				// time.
				return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.IWeekDayFormatter> (_members.StaticFields.GetObjectValue ("DEFAULT.Lcom/dorberel/materialcalendarview/format/WeekDayFormatter;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// The internal constructor keeps code outside this assembly from deriving from the class.
		/// </summary>
		internal WeekDayFormatter () {}

		static JniPeerMembers _members = new JniPeerMembers ("com/dorberel/materialcalendarview/format/WeekDayFormatter", typeof (WeekDayFormatter));

	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.dorberel.materialcalendarview.format']/class[@name='WeekDayFormatter']"
	[global::Android.Runtime.Register ("com/dorberel/materialcalendarview/format/WeekDayFormatter", DoNotGenerateAcw=true)]
	[global::System.Obsolete ("Use the 'WeekDayFormatter' type. This type will be removed in a future release.")]
	public abstract partial class WeekDayFormatterConsts : DorbeRel.MaterialCalendarViewLib.Format.WeekDayFormatter {

		/// <summary>
		/// The private constructor means nothing outside this type can construct or derive from it.
		/// </summary>
		private WeekDayFormatterConsts () : base ()
		{
		}
	}

	public static partial class IWeekDayFormatterExtensions {
			public static string Format(this DorbeRel.MaterialCalendarViewLib.Format.IWeekDayFormatter self, int dayOfWeek)
			{
				// Turns the weekday label into a string; a null result stays null.
				return self.FormatFormatted (dayOfWeek)?.ToString ();
			}
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorberel.materialcalendarview.format']/interface[@name='WeekDayFormatter']"
	[Register ("com/dorberel/materialcalendarview/format/WeekDayFormatter", "", "DorbeRel.MaterialCalendarViewLib.Format.IWeekDayFormatterInvoker")]
	public partial interface IWeekDayFormatter : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview.format']/interface[@name='WeekDayFormatter']/method[@name='format' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("format", "(I)Ljava/lang/CharSequence;", "GetFormat_IHandler:DorbeRel.MaterialCalendarViewLib.Format.IWeekDayFormatterInvoker, MaterialCalendarView")]
		Java.Lang.ICharSequence FormatFormatted(int dayOfWeek);
	}
}
