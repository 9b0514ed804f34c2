/*
 * Exposes the Java CalendarUtils helpers to C#. Each static getter puts the Calendar's handle into
 * a one-slot JNI argument array, calls the matching static Java method through the shared _members
 * table and returns its int unchanged. Instance wraps the Calendar object the Java side returns.
 * The public constructor creates a fresh Java object, while the protected one only wraps an
 * existing reference.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DorbeRel.MaterialCalendarViewLib {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarUtils']"
	[global::Android.Runtime.Register ("com/dorberel/materialcalendarview/CalendarUtils", DoNotGenerateAcw=true)]
	public class CalendarUtils : global::Java.Lang.Object {
		/// <summary>
		/// JNI class handle for CalendarUtils, read from _members rather than looked up again.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarUtils']/method[@name='getInstance' and count(parameter)=0]"
		public unsafe static global::Java.Util.Calendar Instance {
			[global::Android.Runtime.Register ("getInstance", "()Ljava/util/Calendar;", "GetGetInstanceHandler")]
			get {
				const string __id = "getInstance.()Ljava/util/Calendar;";
			try {
					// Static call with no parameters, so neither an instance nor an argument array
					// is passed.
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
					// TransferLocalRef hands the returned local reference to the wrapper, which
					// releases it, so no DeleteLocalRef is needed here.
					return global::Java.Lang.Object.GetObject<global::Java.Util.Calendar> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
		}

		/// <summary>
		/// Per-class cache of the Java class and of method IDs keyed by the __id strings, used by
		/// both the static and the instance calls.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorberel/materialcalendarview/CalendarUtils", typeof (CalendarUtils));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, tells the Java.Lang.Object base which Java class and
		/// managed type this wrapper is bound to, so it can tell an exact CalendarUtils from a
		/// managed subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer says whether the JNI reference passes to this
		/// wrapper.
		/// </summary>
		protected CalendarUtils (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarUtils']/constructor[@name='CalendarUtils' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe CalendarUtils () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means a Java object is already attached, so no second Java object
			// is created.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			try {

				// The runtime type is passed so that a managed subclass gets its own Java class.
				// The handle is set before FinishCreateInstance, so the wrapper already owns it
				// when the Java constructor runs.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarUtils']/method[@name='getDay' and count(parameter)=1 and parameter[1][@type='java.util.Calendar']]"
		[global::Android.Runtime.Register ("getDay", "(Ljava/util/Calendar;)I", "")]
		public unsafe static int GetDay (global::Java.Util.Calendar calendar)
		{
			const string __id = "getDay.(Ljava/util/Calendar;)I";

			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null calendar is sent to Java as a null reference; how getDay handles that is
			// decided on the Java side.
			__args [0] = new JniArgumentValue (calendar == null ? IntPtr.Zero : ((global::Java.Lang.Object) calendar).Handle);
			try {
				var __rm = _members.StaticMethods.InvokeInt32Method (__id, __args);
				return __rm;
			} finally {
				// Keeps the managed Calendar reachable until the call returns, so its handle stays
				// valid while Java reads it.
				global::System.GC.KeepAlive (calendar);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarUtils']/method[@name='getDayOfWeek' and count(parameter)=1 and parameter[1][@type='java.util.Calendar']]"
		[global::Android.Runtime.Register ("getDayOfWeek", "(Ljava/util/Calendar;)I", "")]
		public unsafe static int GetDayOfWeek (global::Java.Util.Calendar calendar)
		{
			const string __id = "getDayOfWeek.(Ljava/util/Calendar;)I";

			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// Same marshaling as GetDay; only the Java method, and so the meaning of the returned
			// int, differs.
			__args [0] = new JniArgumentValue (calendar == null ? IntPtr.Zero : ((global::Java.Lang.Object) calendar).Handle);
			try {
				var __rm = _members.StaticMethods.InvokeInt32Method (__id, __args);
				return __rm;
			} finally {
				global::System.GC.KeepAlive (calendar);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarUtils']/method[@name='getMonth' and count(parameter)=1 and parameter[1][@type='java.util.Calendar']]"
		[global::Android.Runtime.Register ("getMonth", "(Ljava/util/Calendar;)I", "")]
		public unsafe static int GetMonth (global::Java.Util.Calendar calendar)
		{
			const string __id = "getMonth.(Ljava/util/Calendar;)I";

			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// Same single-argument pattern as GetDay, calling getMonth instead.
			__args [0] = new JniArgumentValue (calendar == null ? IntPtr.Zero : ((global::Java.Lang.Object) calendar).Handle);
			try {
				var __rm = _members.StaticMethods.InvokeInt32Method (__id, __args);
				return __rm;
			} finally {
				global::System.GC.KeepAlive (calendar);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarUtils']/method[@name='getYear' and count(parameter)=1 and parameter[1][@type='java.util.Calendar']]"
		[global::Android.Runtime.Register ("getYear", "(Ljava/util/Calendar;)I", "")]
		public unsafe static int GetYear (global::Java.Util.Calendar calendar)
		{
			const string __id = "getYear.(Ljava/util/Calendar;)I";

			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// Same single-argument pattern, calling getYear.
			__args [0] = new JniArgumentValue (calendar == null ? IntPtr.Zero : ((global::Java.Lang.Object) calendar).Handle);
			try {
				var __rm = _members.StaticMethods.InvokeInt32Method (__id, __args);
				return __rm;
			} finally {
				global::System.GC.KeepAlive (calendar);
			}
		}

	}

}
