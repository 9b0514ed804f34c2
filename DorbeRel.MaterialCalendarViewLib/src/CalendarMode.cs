/*
 * Wraps a Java enum with the constants MONTHS and WEEKS, each read on demand from a static Java
 * field, along with the enum's valueOf and values lookups. Every access crosses JNI through
 * _members and wraps the result with TransferLocalRef.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DorbeRel.MaterialCalendarViewLib
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarMode']"
	[global::Android.Runtime.Register ("com/dorberel/materialcalendarview/CalendarMode", DoNotGenerateAcw=true)]
	public sealed partial class CalendarMode : global::Java.Lang.Enum
	{
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarMode']/field[@name='MONTHS']"
		[Register ("MONTHS")]
		public static global::DorbeRel.MaterialCalendarViewLib.CalendarMode Months {
			// Reads the MONTHS static field on every access instead of caching it, so each use is
			// one JNI field read.
			get {
				const string __id = "MONTHS.Lcom/dorberel/materialcalendarview/CalendarMode;";
				
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarMode> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
		
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarMode']/field[@name='WEEKS']"
		[Register ("WEEKS")]
		public static global::DorbeRel.MaterialCalendarViewLib.CalendarMode Weeks {
			// Same pattern as Months for the WEEKS constant.
			get {
				const string __id = "WEEKS.Lcom/dorberel/materialcalendarview/CalendarMode;";
				
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarMode> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
		
		/// <summary>
		/// The new modifier hides the inherited class_ref so it resolves to the CalendarMode Java
		/// class.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Points the base class at this type's member table.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, this tells the Java.Lang.Enum base which Java class and
		/// managed type this peer belongs to.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Lets GetObject wrap an existing CalendarMode reference, taking ownership as transfer
		/// directs.
		/// </summary>
		internal CalendarMode (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarMode']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/dorberel/materialcalendarview/CalendarMode;", "")]
		public static unsafe global::DorbeRel.MaterialCalendarViewLib.CalendarMode ValueOf (string name)
		{
			const string __id = "valueOf.(Ljava/lang/String;)Lcom/dorberel/materialcalendarview/CalendarMode;";
			// The name is first turned into a Java string local reference, because JNI methods
			// take Java strings. It is deleted in the finally block, so it is released even if
			// valueOf throws.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// A name that matches no constant makes Java's enum valueOf throw, and that
				// exception surfaces in managed code instead of a result.
				return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarMode> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarMode']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/dorberel/materialcalendarview/CalendarMode;", "")]
		public static unsafe global::DorbeRel.MaterialCalendarViewLib.CalendarMode[] Values ()
		{
			const string __id = "values.()[Lcom/dorberel/materialcalendarview/CalendarMode;";
			try {
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// Builds a managed CalendarMode[] from the Java array; TransferLocalRef hands
				// GetArray the array reference to release.
				return (global::DorbeRel.MaterialCalendarViewLib.CalendarMode[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::DorbeRel.MaterialCalendarViewLib.CalendarMode));
			} finally {
			}
		}
		
		/// <summary>
		/// The member table keyed by the Java class name
		/// com/dorberel/materialcalendarview/CalendarMode, shared by every member above.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorberel/materialcalendarview/CalendarMode", typeof (CalendarMode));
	}
}
