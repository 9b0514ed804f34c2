/*
 * Gives the abstract Java CalendarPagerView a concrete managed peer, so a Java instance whose own
 * subclass has no managed type can still be held and called from C#. Each override forwards to the
 * same-named Java method through the shared _members table, using the abstract-method call path so
 * the Java subclass behind the handle supplies the result. Object arguments are turned into JNI
 * handles in a stack-allocated argument array, and the managed arguments are kept alive until the
 * Java call has returned.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace DorbeRel.MaterialCalendarViewLib {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']"
	[Register ("com/dorberel/materialcalendarview/CalendarPagerView", DoNotGenerateAcw=true)]
	internal class CalendarPagerViewInvoker : DorbeRel.MaterialCalendarViewLib.CalendarPagerView {

		/// <summary>
		/// Wraps an existing Java reference; transfer decides whether this wrapper takes over that
		/// JNI reference or leaves it with the caller.
		/// </summary>
		public CalendarPagerViewInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// Caches the JNI class and the method IDs looked up by the __id strings below, shared by
		/// every instance of this invoker.
		/// </summary>
		internal static readonly JniPeerMembers _members =  new JniPeerMembers ("com/dorberel/materialcalendarview/CalendarPagerView", typeof (CalendarPagerViewInvoker));

		public override Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='getRows' and count(parameter)=0]"
		protected unsafe override int Rows {
			[Register ("getRows", "()I", "GetGetRowsHandler")]
			get {
				const string __id = "getRows.()I";
			try {
					// No argument array is passed because getRows takes no parameters; the Java
					// int comes back unchanged.
					var __rm = _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
					return __rm;
			} finally {
			}
		}
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='buildDayViews' and count(parameter)=2 and parameter[1][@type='java.util.Collection&lt;com.dorberel.materialcalendarview.DayView&gt;'] and parameter[2][@type='java.util.Calendar']]"
		[Register ("buildDayViews", "(Ljava/util/Collection;Ljava/util/Calendar;)V", "GetBuildDayViews_Ljava_util_Collection_Ljava_util_Calendar_Handler")]
		protected unsafe override void BuildDayViews (ICollection<global::DorbeRel.MaterialCalendarViewLib.DayView> dayViews, global::Java.Util.Calendar calendar)
		{
			const string __id = "buildDayViews.(Ljava/util/Collection;Ljava/util/Calendar;)V";

			// Builds a Java collection from the managed one and returns a local reference that
			// this method owns and has to delete itself.
			var native_dayViews = global::Android.Runtime.JavaCollection<global::DorbeRel.MaterialCalendarViewLib.DayView>.ToLocalJniHandle (dayViews);
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (native_dayViews);
			// A null calendar is sent to Java as a null reference.
			__args [1] = new JniArgumentValue (calendar == null ? IntPtr.Zero : ((global::Java.Lang.Object) calendar).Handle);
			try {
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				// Deleted in finally so the local reference is freed even when the Java call
				// throws.
				JNIEnv.DeleteLocalRef (native_dayViews);
				// Keeps the managed collection and calendar reachable until Java has finished with
				// their handles.
				global::System.GC.KeepAlive (dayViews);
				global::System.GC.KeepAlive (calendar);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='isDayEnabled' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.CalendarDay']]"
		[Register ("isDayEnabled", "(Lcom/dorberel/materialcalendarview/CalendarDay;)Z", "GetIsDayEnabled_Lcom_dorberel_materialcalendarview_CalendarDay_Handler")]
		protected unsafe override bool IsDayEnabled (global::DorbeRel.MaterialCalendarViewLib.CalendarDay day)
		{
			const string __id = "isDayEnabled.(Lcom/dorberel/materialcalendarview/CalendarDay;)Z";

			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null day is sent to Java as a null reference; the result is the Java boolean as
			// returned.
			__args [0] = new JniArgumentValue (day == null ? IntPtr.Zero : day.Handle);
			try {
				var __rm = _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				global::System.GC.KeepAlive (day);
			}
		}

	}

}
