/*
 * Lets C# code drive a Java calendar view through JNI, and lets Java calls reach C# overrides of
 * the same methods. Each Java method gets three pieces. A public virtual method packs its
 * arguments into a stack array and invokes the Java method by a name-and-signature key. A static
 * n_ callback turns the raw JNI handles Java passes into managed wrappers and calls that virtual
 * method. A static Get...Handler builds the delegate around the callback on first request and
 * caches it. The Register attribute on each virtual method ties the three together by naming the
 * Java method, its JNI signature and the handler.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DorbeRel.MaterialCalendarViewLib {
	public partial class MaterialCalendarView {
		/// <summary>
		/// Convenience overload for managed text. A non-null string is copied into a new
		/// Java.Lang.String so it can cross into Java as a CharSequence, while null is forwarded as
		/// null and leaves nothing to dispose.
		/// </summary>
		public void SetContentDescriptionArrowPast (string description)
		{
			var jl_description = description == null ? null : new Java.Lang.String (description);
			// Resolves to the ICharSequence overload, because Java.Lang.String implements that
			// interface.
			SetContentDescriptionArrowPast(jl_description);
			// Releases the temporary Java string once the call has returned; the null-conditional
			// skips this when the input was null.
			jl_description?.Dispose ();
		}
#pragma warning disable 0169
		/// <summary>
		/// Reached by the name given in the Register attribute of SetContentDescriptionCalendar. It
		/// creates the delegate around n_SetContentDescriptionCalendar_Ljava_lang_CharSequence_
		/// once and returns that same instance on every later request, so all Java-to-managed calls
		/// for this method share one delegate.
		/// </summary>
		static Delegate GetSetContentDescriptionCalendar_Ljava_lang_CharSequence_Handler ()
		{
			// The cache field starts null, so only the first request pays for
			// JNINativeWrapper.CreateDelegate. That call wraps the callback with the runtime's
			// exception handling for the JNI boundary.
			if (cb_setContentDescriptionCalendar_Ljava_lang_CharSequence_ == null)
				cb_setContentDescriptionCalendar_Ljava_lang_CharSequence_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetContentDescriptionCalendar_Ljava_lang_CharSequence_);
			return cb_setContentDescriptionCalendar_Ljava_lang_CharSequence_;
		}

		/// <summary>
		/// Entry point when Java invokes setContentDescriptionCalendar on this view. jnienv is the
		/// calling thread's JNI environment, native__this is the Java object and native_description
		/// is the argument's handle.
		/// </summary>
		static void n_SetContentDescriptionCalendar_Ljava_lang_CharSequence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_description)
		{
			// DoNotTransfer marks the handle as borrowed from the JNI call, so the wrapper
			// obtained here does not take ownership of that reference and does not delete it.
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var description = global::Java.Lang.Object.GetObject<Java.Lang.ICharSequence> (native_description, JniHandleOwnership.DoNotTransfer);
			// Dispatches through the virtual method, so a C# subclass that overrides
			// SetContentDescriptionCalendar receives calls that start on the Java side.
			__this.SetContentDescriptionCalendar (description);
		}
#pragma warning restore 0169

		/// <summary>
		/// The JNI signature (Ljava/lang/CharSequence;)V means one CharSequence argument and a void
		/// return. The name and signature must match the Java method exactly, or the lookup fails
		/// at run time.
		/// </summary>
		[Register ("setContentDescriptionCalendar", "(Ljava/lang/CharSequence;)V", "GetSetContentDescriptionCalendar_Ljava_lang_CharSequence_Handler")]
		public unsafe virtual void SetContentDescriptionCalendar (Java.Lang.ICharSequence description)
		{
			// The key is the Java name, a dot, then the JNI signature. _members uses it to find
			// the Java method to invoke on this object.
			const string __id = "setContentDescriptionCalendar.(Ljava/lang/CharSequence;)V";
			// Converts the managed sequence into a JNI local reference that this method owns and
			// must delete.
			IntPtr native_description = CharSequence.ToLocalJniHandle (description);
			// The try/finally ensures the local reference is deleted even when the Java method
			// throws, because JNI local references are a limited resource.
			try {
				// Holds exactly one argument on the stack, so no heap object is created. The block
				// is valid only while this method runs, which covers the synchronous Java call.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_description);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Balances the ToLocalJniHandle above; without it, each call would leave one more
				// local reference behind.
				JNIEnv.DeleteLocalRef (native_description);
				// Keeps description reachable until the Java call has finished, so its wrapper
				// cannot be finalized while Java may still use the object behind the handle.
				GC.KeepAlive (description);
			}
		}

		/// <summary>
		/// Applies the same wrapping as the arrow-past overload. Non-null text becomes a temporary
		/// Java.Lang.String, is forwarded to the virtual CharSequence method above, and is disposed
		/// afterwards.
		/// </summary>
		public void SetContentDescriptionCalendar (string description)
		{
			var jl_description = description == null ? null : new Java.Lang.String (description);
			SetContentDescriptionCalendar(jl_description);
			jl_description?.Dispose ();
		}
#pragma warning disable 0169
		/// <summary>
		/// Cached connector for the two-argument setCurrentDate. The delegate type
		/// Action&lt;IntPtr, IntPtr, IntPtr, bool&gt; must match the callback's parameters in
		/// order: environment, Java this, day handle, flag.
		/// </summary>
		static Delegate GetSetCurrentDate_Lcom_dorberel_materialcalendarview_CalendarDay_ZHandler ()
		{
			if (cb_setCurrentDate_Lcom_dorberel_materialcalendarview_CalendarDay_Z == null)
				cb_setCurrentDate_Lcom_dorberel_materialcalendarview_CalendarDay_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, bool>) n_SetCurrentDate_Lcom_dorberel_materialcalendarview_CalendarDay_Z);
			return cb_setCurrentDate_Lcom_dorberel_materialcalendarview_CalendarDay_Z;
		}

		/// <summary>
		/// Java-side entry for setCurrentDate(CalendarDay, boolean). The JNI boolean arrives
		/// already converted to bool and is passed on unchanged.
		/// </summary>
		static void n_SetCurrentDate_Lcom_dorberel_materialcalendarview_CalendarDay_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_day, bool useSmoothScroll)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// When Java passes null, native_day is zero and day becomes null, which is forwarded
			// as is to the virtual method.
			var day = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_day, JniHandleOwnership.DoNotTransfer);
			__this.SetCurrentDate (day, useSmoothScroll);
		}
#pragma warning restore 0169

		/// <summary>
		/// Three setCurrentDate overloads exist on the Java side, told apart only by their
		/// signatures: CalendarDay with a boolean, Calendar, and long (J). Each has its own key,
		/// connector and cache field.
		/// </summary>
		[Register ("setCurrentDate", "(Lcom/dorberel/materialcalendarview/CalendarDay;Z)V", "GetSetCurrentDate_Lcom_dorberel_materialcalendarview_CalendarDay_ZHandler")]
		public unsafe virtual void SetCurrentDate (DorbeRel.MaterialCalendarViewLib.CalendarDay day, bool useSmoothScroll)
		{
			const string __id = "setCurrentDate.(Lcom/dorberel/materialcalendarview/CalendarDay;Z)V";
			// Two slots in Java parameter order, with day first and useSmoothScroll second.
			// Swapping them would give Java arguments of the wrong types.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			// A null day is sent as IntPtr.Zero, which Java sees as null. Otherwise the wrapper's
			// existing handle is passed without creating a new reference, so, unlike the
			// CharSequence path, nothing needs deleting afterwards.
			__args [0] = new JniArgumentValue ((day == null) ? IntPtr.Zero : ((global::Java.Lang.Object) day).Handle);
			__args [1] = new JniArgumentValue (useSmoothScroll);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			// Needed because only the raw handle is used above; without it the day wrapper could
			// be collected before the Java call returns.
			GC.KeepAlive (day);
		}
#pragma warning disable 0169
		/// <summary>
		/// Connector for setCurrentDate(Calendar), created on first request and cached like the
		/// others.
		/// </summary>
		static Delegate GetSetCurrentDate_Ljava_util_Calendar_Handler ()
		{
			if (cb_setCurrentDate_Ljava_util_Calendar_ == null)
				cb_setCurrentDate_Ljava_util_Calendar_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetCurrentDate_Ljava_util_Calendar_);
			return cb_setCurrentDate_Ljava_util_Calendar_;
		}

		/// <summary>
		/// Wraps the borrowed Calendar handle and forwards it to the virtual single-argument
		/// overload.
		/// </summary>
		static void n_SetCurrentDate_Ljava_util_Calendar_ (IntPtr jnienv, IntPtr native__this, IntPtr native_calendar)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var calendar = global::Java.Lang.Object.GetObject<Java.Util.Calendar> (native_calendar, JniHandleOwnership.DoNotTransfer);
			__this.SetCurrentDate (calendar);
		}
#pragma warning restore 0169

		/// <summary>
		/// Same argument handling as the CalendarDay overload, but with a java.util.Calendar and no
		/// scroll flag.
		/// </summary>
		[Register ("setCurrentDate", "(Ljava/util/Calendar;)V", "GetSetCurrentDate_Ljava_util_Calendar_Handler")]
		public unsafe virtual void SetCurrentDate (Java.Util.Calendar calendar)
		{
			const string __id = "setCurrentDate.(Ljava/util/Calendar;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The cast to Java.Lang.Object reads the handle of the Java Calendar this wrapper
			// stands for; null becomes Java null.
			__args [0] = new JniArgumentValue ((calendar == null) ? IntPtr.Zero : ((global::Java.Lang.Object) calendar).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			GC.KeepAlive (calendar);
		}
#pragma warning disable 0169
		/// <summary>
		/// Connector for the long overload. Its delegate carries a long instead of a handle, so the
		/// callback needs no object lookup for the argument.
		/// </summary>
		static Delegate GetSetCurrentDate_JHandler ()
		{
			if (cb_setCurrentDate_J == null)
				cb_setCurrentDate_J = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, long>) n_SetCurrentDate_J);
			return cb_setCurrentDate_J;
		}

		/// <summary>
		/// Only the Java this needs wrapping. date arrives as a JNI long and passes through as the
		/// same 64-bit value.
		/// </summary>
		static void n_SetCurrentDate_J (IntPtr jnienv, IntPtr native__this, long date)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetCurrentDate (date);
		}
#pragma warning restore 0169

		/// <summary>
		/// (J)V means one Java long argument and a void return.
		/// </summary>
		[Register ("setCurrentDate", "(J)V", "GetSetCurrentDate_JHandler")]
		public unsafe virtual void SetCurrentDate (long date)
		{
			const string __id = "setCurrentDate.(J)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A primitive goes by value, so this overload has no handle to release and needs no
			// GC.KeepAlive for its argument.
			__args [0] = new JniArgumentValue (date);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Cached connector for setDateSelected(CalendarDay, boolean); its delegate shape matches
		/// the callback's four parameters.
		/// </summary>
		static Delegate GetSetDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_ZHandler ()
		{
			if (cb_setDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_Z == null)
				cb_setDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, bool>) n_SetDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_Z);
			return cb_setDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_Z;
		}

		/// <summary>
		/// Java-side entry for setDateSelected with a CalendarDay. It forwards the wrapped day and
		/// the selected flag to the virtual method.
		/// </summary>
		static void n_SetDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_day, bool selected)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var day = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_day, JniHandleOwnership.DoNotTransfer);
			__this.SetDateSelected (day, selected);
		}
#pragma warning restore 0169

		/// <summary>
		/// Mirrors setCurrentDate with three overloads by argument type, except that each one
		/// carries a trailing boolean selected, placed second in the argument array.
		/// </summary>
		[Register ("setDateSelected", "(Lcom/dorberel/materialcalendarview/CalendarDay;Z)V", "GetSetDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_ZHandler")]
		public unsafe virtual void SetDateSelected (DorbeRel.MaterialCalendarViewLib.CalendarDay day, bool selected)
		{
			const string __id = "setDateSelected.(Lcom/dorberel/materialcalendarview/CalendarDay;Z)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			// For SetDateSelected(day, true), slot 0 holds day's handle (zero if day is null) and
			// slot 1 holds true, matching (Lcom/dorberel/materialcalendarview/CalendarDay;Z)V.
			__args [0] = new JniArgumentValue ((day == null) ? IntPtr.Zero : ((global::Java.Lang.Object) day).Handle);
			__args [1] = new JniArgumentValue (selected);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			GC.KeepAlive (day);
		}
#pragma warning disable 0169
		/// <summary>
		/// Connector for setDateSelected(Calendar, boolean), built once and reused.
		/// </summary>
		static Delegate GetSetDateSelected_Ljava_util_Calendar_ZHandler ()
		{
			if (cb_setDateSelected_Ljava_util_Calendar_Z == null)
				cb_setDateSelected_Ljava_util_Calendar_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, bool>) n_SetDateSelected_Ljava_util_Calendar_Z);
			return cb_setDateSelected_Ljava_util_Calendar_Z;
		}

		/// <summary>
		/// Wraps the borrowed Calendar handle and forwards it with the flag to the virtual Calendar
		/// overload.
		/// </summary>
		static void n_SetDateSelected_Ljava_util_Calendar_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_calendar, bool selected)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var calendar = global::Java.Lang.Object.GetObject<Java.Util.Calendar> (native_calendar, JniHandleOwnership.DoNotTransfer);
			__this.SetDateSelected (calendar, selected);
		}
#pragma warning restore 0169

		[Register ("setDateSelected", "(Ljava/util/Calendar;Z)V", "GetSetDateSelected_Ljava_util_Calendar_ZHandler")]
		public unsafe virtual void SetDateSelected (Java.Util.Calendar calendar, bool selected)
		{
			const string __id = "setDateSelected.(Ljava/util/Calendar;Z)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			// As with the other object arguments, null becomes IntPtr.Zero and no new JNI
			// reference is created.
			__args [0] = new JniArgumentValue ((calendar == null) ? IntPtr.Zero : ((global::Java.Lang.Object) calendar).Handle);
			__args [1] = new JniArgumentValue (selected);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			GC.KeepAlive (calendar);
		}
#pragma warning disable 0169
		/// <summary>
		/// Connector for setDateSelected(long, boolean); both of its payload arguments are
		/// primitives.
		/// </summary>
		static Delegate GetSetDateSelected_JZHandler ()
		{
			if (cb_setDateSelected_JZ == null)
				cb_setDateSelected_JZ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, long, bool>) n_SetDateSelected_JZ);
			return cb_setDateSelected_JZ;
		}

		/// <summary>
		/// Both arguments are primitives here, so only the Java this is looked up as a managed
		/// object.
		/// </summary>
		static void n_SetDateSelected_JZ (IntPtr jnienv, IntPtr native__this, long date, bool selected)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetDateSelected (date, selected);
		}
#pragma warning restore 0169

		[Register ("setDateSelected", "(JZ)V", "GetSetDateSelected_JZHandler")]
		public unsafe virtual void SetDateSelected (long date, bool selected)
		{
			const string __id = "setDateSelected.(JZ)V";
			// The slots follow (JZ)V: date as a Java long, then selected as a Java boolean.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (date);
			__args [1] = new JniArgumentValue (selected);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Connector for setDateTextAppearance, whose delegate passes a plain int.
		/// </summary>
		static Delegate GetSetDateTextAppearance_IHandler ()
		{
			if (cb_setDateTextAppearance_I == null)
				cb_setDateTextAppearance_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetDateTextAppearance_I);
			return cb_setDateTextAppearance_I;
		}

		/// <summary>
		/// The int arrives as a JNI int and is handed straight to the virtual method.
		/// </summary>
		static void n_SetDateTextAppearance_I (IntPtr jnienv, IntPtr native__this, int resourceId)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetDateTextAppearance (resourceId);
		}
#pragma warning restore 0169

		/// <summary>
		/// The int is passed to Java unchanged; this layer does no check that it names an existing
		/// resource.
		/// </summary>
		[Register ("setDateTextAppearance", "(I)V", "GetSetDateTextAppearance_IHandler")]
		public unsafe virtual void SetDateTextAppearance (int resourceId)
		{
			const string __id = "setDateTextAppearance.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (resourceId);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Connector for setDayFormatter, built on first request and cached.
		/// </summary>
		static Delegate GetSetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler ()
		{
			if (cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_ == null)
				cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_);
			return cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_;
		}

		/// <summary>
		/// Wraps the borrowed formatter handle as an IDayFormatter before forwarding it, so a C#
		/// override receives a managed interface rather than a raw handle.
		/// </summary>
		static void n_SetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_ (IntPtr jnienv, IntPtr native__this, IntPtr native_formatter)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var formatter = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter> (native_formatter, JniHandleOwnership.DoNotTransfer);
			__this.SetDayFormatter (formatter);
		}
#pragma warning restore 0169

		/// <summary>
		/// The formatter crosses into Java by its handle. For a C# implementation, that handle
		/// belongs to its Java peer, which is what the Java view will call back into.
		/// </summary>
		[Register ("setDayFormatter", "(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V", "GetSetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler")]
		public unsafe virtual void SetDayFormatter (DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter formatter)
		{
			const string __id = "setDayFormatter.(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The cast requires formatter to be a Java.Lang.Object. An IDayFormatter that does not
			// derive from it throws InvalidCastException here, before any Java call.
			__args [0] = new JniArgumentValue ((formatter == null) ? IntPtr.Zero : ((global::Java.Lang.Object) formatter).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			GC.KeepAlive (formatter);
		}
#pragma warning disable 0169
		/// <summary>
		/// Connector for setDayFormatterContentDescription, following the same lazy caching.
		/// </summary>
		static Delegate GetSetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler ()
		{
			if (cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_ == null)
				cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_);
			return cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_;
		}

		/// <summary>
		/// Java-side entry for the content-description formatter setter. It wraps the handle
		/// exactly as the day formatter callback does.
		/// </summary>
		static void n_SetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_ (IntPtr jnienv, IntPtr native__this, IntPtr native_formatter)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var formatter = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter> (native_formatter, JniHandleOwnership.DoNotTransfer);
			__this.SetDayFormatterContentDescription (formatter);
		}
#pragma warning restore 0169

		/// <summary>
		/// Same argument handling as SetDayFormatter, but against a separate Java method, so the
		/// label formatter and the description formatter are set independently.
		/// </summary>
		[Register ("setDayFormatterContentDescription", "(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V", "GetSetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler")]
		public unsafe virtual void SetDayFormatterContentDescription (DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter formatter)
		{
			const string __id = "setDayFormatterContentDescription.(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((formatter == null) ? IntPtr.Zero : ((global::Java.Lang.Object) formatter).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			GC.KeepAlive (formatter);
		}
#pragma warning disable 0169
		/// <summary>
		/// Connector for setHeaderTextAppearance, whose delegate passes a plain int.
		/// </summary>
		static Delegate GetSetHeaderTextAppearance_IHandler ()
		{
			if (cb_setHeaderTextAppearance_I == null)
				cb_setHeaderTextAppearance_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetHeaderTextAppearance_I);
			return cb_setHeaderTextAppearance_I;
		}

		/// <summary>
		/// listener is a plain int in this callback and is forwarded as one.
		/// </summary>
		static void n_SetHeaderTextAppearance_I (IntPtr jnienv, IntPtr native__this, int listener)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetHeaderTextAppearance (listener);
		}
#pragma warning restore 0169

		/// <summary>
		/// Same int-passing pattern as SetDateTextAppearance, under the signature (I)V.
		/// </summary>
		[Register ("setHeaderTextAppearance", "(I)V", "GetSetHeaderTextAppearance_IHandler")]
		public unsafe virtual void SetHeaderTextAppearance (int listener)
		{
			const string __id = "setHeaderTextAppearance.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (listener);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Connector for setOnDateChangedListener, built once and reused.
		/// </summary>
		static Delegate GetSetOnDateChangedListener_Lcom_dorberel_materialcalendarview_OnDateSelectedListener_Handler ()
		{
			if (cb_setOnDateChangedListener_Lcom_dorberel_materialcalendarview_OnDateSelectedListener_ == null)
				cb_setOnDateChangedListener_Lcom_dorberel_materialcalendarview_OnDateSelectedListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnDateChangedListener_Lcom_dorberel_materialcalendarview_OnDateSelectedListener_);
			return cb_setOnDateChangedListener_Lcom_dorberel_materialcalendarview_OnDateSelectedListener_;
		}

		/// <summary>
		/// Wraps the borrowed handle as IOnDateSelectedListener, the type the Java signature names,
		/// before forwarding it.
		/// </summary>
		static void n_SetOnDateChangedListener_Lcom_dorberel_materialcalendarview_OnDateSelectedListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_listener)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var listener = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.IOnDateSelectedListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			__this.SetOnDateChangedListener (listener);
		}
#pragma warning restore 0169

		/// <summary>
		/// The Java method name says DateChanged while its parameter type is
		/// OnDateSelectedListener. The Register strings must keep those exact names for the lookup
		/// to succeed.
		/// </summary>
		[Register ("setOnDateChangedListener", "(Lcom/dorberel/materialcalendarview/OnDateSelectedListener;)V", "GetSetOnDateChangedListener_Lcom_dorberel_materialcalendarview_OnDateSelectedListener_Handler")]
		public unsafe virtual void SetOnDateChangedListener (DorbeRel.MaterialCalendarViewLib.IOnDateSelectedListener listener)
		{
			const string __id = "setOnDateChangedListener.(Lcom/dorberel/materialcalendarview/OnDateSelectedListener;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The cast requires a Java.Lang.Object implementation of the listener; null is sent as
			// Java null.
			__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			// Keeps the listener wrapper alive until the Java call has finished reading its
			// handle.
			GC.KeepAlive (listener);
		}
#pragma warning disable 0169
		/// <summary>
		/// Connector for setOnDateLongClickListener, cached on first use.
		/// </summary>
		static Delegate GetSetOnDateLongClickListener_Lcom_dorberel_materialcalendarview_OnDateLongClickListener_Handler ()
		{
			if (cb_setOnDateLongClickListener_Lcom_dorberel_materialcalendarview_OnDateLongClickListener_ == null)
				cb_setOnDateLongClickListener_Lcom_dorberel_materialcalendarview_OnDateLongClickListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnDateLongClickListener_Lcom_dorberel_materialcalendarview_OnDateLongClickListener_);
			return cb_setOnDateLongClickListener_Lcom_dorberel_materialcalendarview_OnDateLongClickListener_;
		}

		/// <summary>
		/// Wraps the borrowed long-click listener handle and forwards it to the virtual setter.
		/// </summary>
		static void n_SetOnDateLongClickListener_Lcom_dorberel_materialcalendarview_OnDateLongClickListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_longClickListener)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var longClickListener = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.IOnDateLongClickListener> (native_longClickListener, JniHandleOwnership.DoNotTransfer);
			__this.SetOnDateLongClickListener (longClickListener);
		}
#pragma warning restore 0169

		/// <summary>
		/// Same pattern as the other listener setters, but typed as IOnDateLongClickListener.
		/// </summary>
		[Register ("setOnDateLongClickListener", "(Lcom/dorberel/materialcalendarview/OnDateLongClickListener;)V", "GetSetOnDateLongClickListener_Lcom_dorberel_materialcalendarview_OnDateLongClickListener_Handler")]
		public unsafe virtual void SetOnDateLongClickListener (DorbeRel.MaterialCalendarViewLib.IOnDateLongClickListener longClickListener)
		{
			const string __id = "setOnDateLongClickListener.(Lcom/dorberel/materialcalendarview/OnDateLongClickListener;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A non-null longClickListener must derive from Java.Lang.Object, or the cast throws
			// before Java is reached.
			__args [0] = new JniArgumentValue ((longClickListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) longClickListener).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			GC.KeepAlive (longClickListener);
		}
#pragma warning disable 0169
		/// <summary>
		/// Connector for setOnMonthChangedListener, built once and reused.
		/// </summary>
		static Delegate GetSetOnMonthChangedListener_Lcom_dorberel_materialcalendarview_OnMonthChangedListener_Handler ()
		{
			if (cb_setOnMonthChangedListener_Lcom_dorberel_materialcalendarview_OnMonthChangedListener_ == null)
				cb_setOnMonthChangedListener_Lcom_dorberel_materialcalendarview_OnMonthChangedListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnMonthChangedListener_Lcom_dorberel_materialcalendarview_OnMonthChangedListener_);
			return cb_setOnMonthChangedListener_Lcom_dorberel_materialcalendarview_OnMonthChangedListener_;
		}

		/// <summary>
		/// Wraps the borrowed month listener handle and forwards it to the virtual setter.
		/// </summary>
		static void n_SetOnMonthChangedListener_Lcom_dorberel_materialcalendarview_OnMonthChangedListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_listener)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var listener = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.IOnMonthChangedListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			__this.SetOnMonthChangedListener (listener);
		}
#pragma warning restore 0169

		/// <summary>
		/// Registers an IOnMonthChangedListener by passing its handle; null is sent as Java null.
		/// </summary>
		[Register ("setOnMonthChangedListener", "(Lcom/dorberel/materialcalendarview/OnMonthChangedListener;)V", "GetSetOnMonthChangedListener_Lcom_dorberel_materialcalendarview_OnMonthChangedListener_Handler")]
		public unsafe virtual void SetOnMonthChangedListener (DorbeRel.MaterialCalendarViewLib.IOnMonthChangedListener listener)
		{
			const string __id = "setOnMonthChangedListener.(Lcom/dorberel/materialcalendarview/OnMonthChangedListener;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			GC.KeepAlive (listener);
		}
#pragma warning disable 0169
		/// <summary>
		/// Connector for setOnRangeSelectedListener, cached on first use.
		/// </summary>
		static Delegate GetSetOnRangeSelectedListener_Lcom_dorberel_materialcalendarview_OnRangeSelectedListener_Handler ()
		{
			if (cb_setOnRangeSelectedListener_Lcom_dorberel_materialcalendarview_OnRangeSelectedListener_ == null)
				cb_setOnRangeSelectedListener_Lcom_dorberel_materialcalendarview_OnRangeSelectedListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnRangeSelectedListener_Lcom_dorberel_materialcalendarview_OnRangeSelectedListener_);
			return cb_setOnRangeSelectedListener_Lcom_dorberel_materialcalendarview_OnRangeSelectedListener_;
		}

		/// <summary>
		/// Wraps the borrowed range listener handle and forwards it to the virtual setter.
		/// </summary>
		static void n_SetOnRangeSelectedListener_Lcom_dorberel_materialcalendarview_OnRangeSelectedListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_listener)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var listener = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.IOnRangeSelectedListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			__this.SetOnRangeSelectedListener (listener);
		}
#pragma warning restore 0169

		/// <summary>
		/// Same listener-passing pattern, typed as IOnRangeSelectedListener.
		/// </summary>
		[Register ("setOnRangeSelectedListener", "(Lcom/dorberel/materialcalendarview/OnRangeSelectedListener;)V", "GetSetOnRangeSelectedListener_Lcom_dorberel_materialcalendarview_OnRangeSelectedListener_Handler")]
		public unsafe virtual void SetOnRangeSelectedListener (DorbeRel.MaterialCalendarViewLib.IOnRangeSelectedListener listener)
		{
			const string __id = "setOnRangeSelectedListener.(Lcom/dorberel/materialcalendarview/OnRangeSelectedListener;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			GC.KeepAlive (listener);
		}
#pragma warning disable 0169
		/// <summary>
		/// Connector for setOnTitleClickListener, built once and reused.
		/// </summary>
		static Delegate GetSetOnTitleClickListener_Landroid_view_View_OnClickListener_Handler ()
		{
			if (cb_setOnTitleClickListener_Landroid_view_View_OnClickListener_ == null)
				cb_setOnTitleClickListener_Landroid_view_View_OnClickListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnTitleClickListener_Landroid_view_View_OnClickListener_);
			return cb_setOnTitleClickListener_Landroid_view_View_OnClickListener_;
		}

		static void n_SetOnTitleClickListener_Landroid_view_View_OnClickListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_listener)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Uses Android's View.IOnClickListener, so any standard click listener can be passed.
			// In the JNI name android/view/View$OnClickListener, the $ marks an interface nested
			// in View.
			var listener = global::Java.Lang.Object.GetObject<Android.Views.View.IOnClickListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			__this.SetOnTitleClickListener (listener);
		}
#pragma warning restore 0169

		/// <summary>
		/// Sends the listener's handle to the Java view. As with the other setters, the argument
		/// must be a Java.Lang.Object or null.
		/// </summary>
		[Register ("setOnTitleClickListener", "(Landroid/view/View$OnClickListener;)V", "GetSetOnTitleClickListener_Landroid_view_View_OnClickListener_Handler")]
		public unsafe virtual void SetOnTitleClickListener (Android.Views.View.IOnClickListener listener)
		{
			const string __id = "setOnTitleClickListener.(Landroid/view/View$OnClickListener;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			GC.KeepAlive (listener);
		}
#pragma warning disable 0169
		/// <summary>
		/// Builds the delegate for the Java-to-managed path of setSelectedDate(Calendar) on first
		/// request and returns the cached instance afterwards, like the other handlers.
		/// </summary>
		static Delegate GetSetSelectedDate_Ljava_util_Calendar_Handler ()
		{
			if (cb_setSelectedDate_Ljava_util_Calendar_ == null)
				cb_setSelectedDate_Ljava_util_Calendar_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetSelectedDate_Ljava_util_Calendar_);
			return cb_setSelectedDate_Ljava_util_Calendar_;
		}
#pragma warning restore 0169
	}
}
