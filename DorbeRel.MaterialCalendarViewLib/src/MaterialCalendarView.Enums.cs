/*
 * Exposes the calendar view's selection-mode and display-flag enums and wraps its nested
 * StateBuilder. Each StateBuilder setter forwards the call over JNI to the Java object and returns
 * the builder that Java hands back, so calls can be chained. For every setter there is also a
 * static n_ callback, reached through a lazily cached delegate from a Get...Handler method,
 * through which Java calls back into the managed method. Every call finds its Java method through
 * the shared _members table by a "name.signature" key, so each key string must match the Java
 * signature exactly.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DorbeRel.MaterialCalendarViewLib
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='MaterialCalendarView']"
	public partial class MaterialCalendarView : global::Android.Views.ViewGroup
	{
		// Metadata.xml XPath class reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='MaterialCalendarView.SelectionModes']"
		public enum SelectionModes
		{
			/// <summary>
			/// These are consecutive values 0 to 3 rather than separate bits, so OR-ing them gives
			/// another mode and not a set: Single | Multiple is 1 | 2 = 3, which is Range.
			/// </summary>
			None = 0,
			Single = 1,
			Multiple = 2,
			Range = 3,
		}
		
		// Metadata.xml XPath class reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='MaterialCalendarView.ShowFlags']"
		public enum ShowFlags
		{
			/// <summary>
			/// All is 7, which is 1 | 2 | 4, so a test such as (flags &amp; Defaults) != 0 is true
			/// for both Defaults and All, and None (0) never passes it.
			/// </summary>
			None = 0,
			Defaults = 4,
			All = 7,
		}
		
		// Metadata.xml XPath class reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='MaterialCalendarView.ShowOtherDatesFlags']"
		public enum ShowOtherDatesFlags
		{
			/// <summary>
			/// These values are bit flags: ShowAll (7) is ShowOtherMonths | ShowOutOfRange |
			/// ShowDecoratedDisabled, that is 1 | 2 | 4.
			/// </summary>
			ShowNone = 0,
			ShowOtherMonths = 1,
			ShowOutOfRange = 2,
			ShowDecoratedDisabled = 4,
			/// <summary>
			/// ShowDefaults has the same value as ShowDecoratedDisabled, so the two compare equal
			/// and Enum.ToString on 4 may print either name.
			/// </summary>
			ShowDefaults = 4,
			ShowAll = 7,
		}
		
		// Metadata.xml XPath class reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='MaterialCalendarView.StateBuilder']"
		public partial class StateBuilder : global::Java.Lang.Object
		{
#pragma warning disable 0169
			/// <summary>
			/// This is the callback Java uses to reach the managed SetMaximumDate(Calendar). It
			/// looks up the managed peers of the builder and the argument with DoNotTransfer,
			/// because the incoming references belong to the calling JNI frame. It then returns the
			/// result as a new local reference for Java to take over.
			/// </summary>
			static IntPtr n_SetMaximumDate_Ljava_util_Calendar_ (IntPtr jnienv, IntPtr native__this, IntPtr native_calendar)
			{
				global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Java.Util.Calendar calendar = global::Java.Lang.Object.GetObject<global::Java.Util.Calendar> (native_calendar, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SetMaximumDate (calendar));
				return __ret;
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='MaterialCalendarView.StateBuilder']/method[@name='setMaximumDate' and count(parameter)=1 and parameter[1][@type='java.util.Calendar']]"
			[Register ("setMaximumDate", "(Ljava/util/Calendar;)Lcom/dorberel/materialcalendarview/MaterialCalendarView$StateBuilder;", "GetSetMaximumDate_Ljava_util_Calendar_Handler")]
			public virtual unsafe global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder SetMaximumDate (global::Java.Util.Calendar calendar)
			{
				// The key is the Java method name, a dot, then its JNI signature: one
				// java/util/Calendar argument returning the builder, which selects this overload
				// rather than the long one.
				const string __id = "setMaximumDate.(Ljava/util/Calendar;)Lcom/dorberel/materialcalendarview/MaterialCalendarView$StateBuilder;";
				try {
					// stackalloc places the one-element argument block on the stack, so it is
					// valid only during this call; that is why the method is unsafe.
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// A null calendar is sent as IntPtr.Zero, which Java receives as null.
					__args [0] = new JniArgumentValue ((calendar == null) ? IntPtr.Zero : ((global::Java.Lang.Object) calendar).Handle);
					// InvokeVirtualObjectMethod dispatches on the Java object's runtime class, so
					// Java overrides run. The returned local reference goes to the wrapper with
					// TransferLocalRef, and the wrapper then owns it.
					global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder __rsval = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
					return __rsval;
				} finally {
					// Keeps the calendar wrapper reachable until the JNI call returns. Without it
					// the collector could finalize the wrapper and release the handle stored in
					// __args while Java is still using it.
					GC.KeepAlive (calendar);
				}
			}
			
			/// <summary>
			/// Creates the delegate for n_SetMaximumDate_J on the first call and caches it, so
			/// every later request gets the same instance and the cache keeps it referenced.
			/// </summary>
			static Delegate GetSetMaximumDate_JHandler ()
			{
				if (cb_setMaximumDate_J == null)
					cb_setMaximumDate_J = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long, IntPtr>) n_SetMaximumDate_J);
				return cb_setMaximumDate_J;
			}

			/// <summary>
			/// This is the inward path for setMaximumDate(long). The primitive arrives by value, so
			/// only the builder needs a peer lookup.
			/// </summary>
			static IntPtr n_SetMaximumDate_J (IntPtr jnienv, IntPtr native__this, long date)
			{
				global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SetMaximumDate (date));
				return __ret;
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='MaterialCalendarView.StateBuilder']/method[@name='setMaximumDate' and count(parameter)=1 and parameter[1][@type='long']]"
			[Register ("setMaximumDate", "(J)Lcom/dorberel/materialcalendarview/MaterialCalendarView$StateBuilder;", "GetSetMaximumDate_JHandler")]
			public virtual unsafe global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder SetMaximumDate (long date)
			{
				// J in the signature is the Java long, which matches the 64-bit C# long without
				// conversion.
				const string __id = "setMaximumDate.(J)Lcom/dorberel/materialcalendarview/MaterialCalendarView$StateBuilder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// A primitive needs no handle and no GC.KeepAlive, which is why the finally
					// block below stays empty.
					__args [0] = new JniArgumentValue (date);
					return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			
#pragma warning disable 0169
			/// <summary>
			/// Uses the same lazy caching as the other handlers, here for the CalendarDay overload
			/// of setMinimumDate.
			/// </summary>
			static Delegate GetSetMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_Handler ()
			{
				if (cb_setMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
					cb_setMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_);
				return cb_setMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_;
			}

			/// <summary>
			/// Converts the incoming CalendarDay handle to its managed wrapper before calling the
			/// managed SetMinimumDate. The reference is not taken over, since the caller's JNI
			/// frame owns it.
			/// </summary>
			static IntPtr n_SetMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_ (IntPtr jnienv, IntPtr native__this, IntPtr native_calendar)
			{
				global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::DorbeRel.MaterialCalendarViewLib.CalendarDay calendar = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_calendar, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SetMinimumDate (calendar));
				return __ret;
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='MaterialCalendarView.StateBuilder']/method[@name='setMinimumDate' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.CalendarDay']]"
			[Register ("setMinimumDate", "(Lcom/dorberel/materialcalendarview/CalendarDay;)Lcom/dorberel/materialcalendarview/MaterialCalendarView$StateBuilder;", "GetSetMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_Handler")]
			public virtual unsafe global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder SetMinimumDate (global::DorbeRel.MaterialCalendarViewLib.CalendarDay calendar)
			{
				// The signature names the library's CalendarDay type, which tells this overload
				// apart from the Calendar and long overloads that share the Java name
				// setMinimumDate.
				const string __id = "setMinimumDate.(Lcom/dorberel/materialcalendarview/CalendarDay;)Lcom/dorberel/materialcalendarview/MaterialCalendarView$StateBuilder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// A null day is sent as IntPtr.Zero and reaches Java as null.
					__args [0] = new JniArgumentValue ((calendar == null) ? IntPtr.Zero : ((global::Java.Lang.Object) calendar).Handle);
					global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder __rsval = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
					return __rsval;
				} finally {
					// As in SetMaximumDate(Calendar), this keeps the argument wrapper alive until
					// Java has finished with its handle.
					GC.KeepAlive (calendar);
				}
			}
			
#pragma warning disable 0169
			/// <summary>
			/// Caches the delegate for the Calendar overload of setMinimumDate; the Func has three
			/// IntPtr inputs because the object argument arrives as a handle.
			/// </summary>
			static Delegate GetSetMinimumDate_Ljava_util_Calendar_Handler ()
			{
				if (cb_setMinimumDate_Ljava_util_Calendar_ == null)
					cb_setMinimumDate_Ljava_util_Calendar_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetMinimumDate_Ljava_util_Calendar_);
				return cb_setMinimumDate_Ljava_util_Calendar_;
			}

			/// <summary>
			/// Java reaches the managed SetMinimumDate(Calendar) through this callback. Both
			/// incoming references are only borrowed, hence DoNotTransfer.
			/// </summary>
			static IntPtr n_SetMinimumDate_Ljava_util_Calendar_ (IntPtr jnienv, IntPtr native__this, IntPtr native_calendar)
			{
				global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Java.Util.Calendar calendar = global::Java.Lang.Object.GetObject<global::Java.Util.Calendar> (native_calendar, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SetMinimumDate (calendar));
				return __ret;
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='MaterialCalendarView.StateBuilder']/method[@name='setMinimumDate' and count(parameter)=1 and parameter[1][@type='java.util.Calendar']]"
			[Register ("setMinimumDate", "(Ljava/util/Calendar;)Lcom/dorberel/materialcalendarview/MaterialCalendarView$StateBuilder;", "GetSetMinimumDate_Ljava_util_Calendar_Handler")]
			public virtual unsafe global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder SetMinimumDate (global::Java.Util.Calendar calendar)
			{
				// The java/util/Calendar key picks this overload among the three setMinimumDate
				// variants.
				const string __id = "setMinimumDate.(Ljava/util/Calendar;)Lcom/dorberel/materialcalendarview/MaterialCalendarView$StateBuilder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue ((calendar == null) ? IntPtr.Zero : ((global::Java.Lang.Object) calendar).Handle);
					global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder __rsval = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
					return __rsval;
				} finally {
					// Keeps the Calendar wrapper reachable until the JNI call has returned.
					GC.KeepAlive (calendar);
				}
			}
			
#pragma warning disable 0169
			/// <summary>
			/// The Func carries a long in third position to match the J parameter that Java passes.
			/// </summary>
			static Delegate GetSetMinimumDate_JHandler ()
			{
				if (cb_setMinimumDate_J == null)
					cb_setMinimumDate_J = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long, IntPtr>) n_SetMinimumDate_J);
				return cb_setMinimumDate_J;
			}

			/// <summary>
			/// The date value comes in directly, so only the builder's peer is looked up before
			/// forwarding.
			/// </summary>
			static IntPtr n_SetMinimumDate_J (IntPtr jnienv, IntPtr native__this, long date)
			{
				global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SetMinimumDate (date));
				return __ret;
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='MaterialCalendarView.StateBuilder']/method[@name='setMinimumDate' and count(parameter)=1 and parameter[1][@type='long']]"
			[Register ("setMinimumDate", "(J)Lcom/dorberel/materialcalendarview/MaterialCalendarView$StateBuilder;", "GetSetMinimumDate_JHandler")]
			public virtual unsafe global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder SetMinimumDate (long date)
			{
				// Same JNI signature shape as SetMaximumDate(long), only under the Java name
				// setMinimumDate.
				const string __id = "setMinimumDate.(J)Lcom/dorberel/materialcalendarview/MaterialCalendarView$StateBuilder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (date);
					return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			
#pragma warning disable 0169
			/// <summary>
			/// Cached delegate for the boolean overload; its Func carries a bool, matching the Z in
			/// the JNI signature.
			/// </summary>
			static Delegate GetSetShowWeekDays_ZHandler ()
			{
				if (cb_setShowWeekDays_Z == null)
					cb_setShowWeekDays_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr>) n_SetShowWeekDays_Z);
				return cb_setShowWeekDays_Z;
			}

			/// <summary>
			/// Forwards Java's boolean to the managed SetShowWeekDays and hands the builder back as
			/// a new local reference.
			/// </summary>
			static IntPtr n_SetShowWeekDays_Z (IntPtr jnienv, IntPtr native__this, bool showWeekDays)
			{
				global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SetShowWeekDays (showWeekDays));
				return __ret;
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='MaterialCalendarView.StateBuilder']/method[@name='setShowWeekDays' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setShowWeekDays", "(Z)Lcom/dorberel/materialcalendarview/MaterialCalendarView$StateBuilder;", "GetSetShowWeekDays_ZHandler")]
			public virtual unsafe global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder SetShowWeekDays (bool showWeekDays)
			{
				// Z is the JNI code for boolean, so the key selects setShowWeekDays(boolean).
				const string __id = "setShowWeekDays.(Z)Lcom/dorberel/materialcalendarview/MaterialCalendarView$StateBuilder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (showWeekDays);
					return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			
			/// <summary>
			/// The member table is keyed by the Java class name, with $ separating the nested
			/// class. Every __id lookup above resolves against it, and the static initializer sets
			/// it before any of those methods can use it.
			/// </summary>
			internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorberel/materialcalendarview/MaterialCalendarView$StateBuilder", typeof (StateBuilder));
		}

	}
}
