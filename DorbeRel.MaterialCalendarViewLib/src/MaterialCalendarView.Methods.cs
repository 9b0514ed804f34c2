/*
 * Exposes a Java calendar view to .NET by forwarding each managed call through JNI to the Java
 * method of the same name, and routing Java callbacks back into managed overrides. Each instance
 * setter builds a small stack-allocated argument block, invokes the Java method virtually through
 * the shared _members table, and keeps object arguments alive until the call returns. The static
 * n_* methods run when Java calls a method that a managed subclass overrides: they find the
 * managed peer for the Java handle and call the virtual method. The Get*Handler methods create
 * those callbacks once, on first request, and cache them. The four events adapt Java listener
 * interfaces to .NET events, attaching one listener object on the first subscription and detaching
 * it when the last handler leaves.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DorbeRel.MaterialCalendarViewLib {
	public partial class MaterialCalendarView : global::Android.Views.ViewGroup {

		/// <summary>
		/// Shared JNI lookup table for the Java class; every instance and static call below
		/// resolves its method ID through it by the "name.signature" key, so a key must exactly
		/// match the Java method's name and descriptor or the lookup fails at run time.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorberel/materialcalendarview/MaterialCalendarView", typeof (MaterialCalendarView));

		/// <summary>
		/// Entry point when Java code calls setSelectedDate(Calendar) on an instance whose managed
		/// type overrides it; DoNotTransfer means the handles belong to the JNI frame, so the
		/// wrappers must not free them.
		/// </summary>
		static void n_SetSelectedDate_Ljava_util_Calendar_ (IntPtr jnienv, IntPtr native__this, IntPtr native_calendar)
		{
			var __this = global::Java.Lang.Object.GetObject<MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var calendar = global::Java.Lang.Object.GetObject<global::Java.Util.Calendar> (native_calendar, JniHandleOwnership.DoNotTransfer);
			__this.SetSelectedDate (calendar);
		}

		/// <summary>
		/// The third Register argument names the handler getter the runtime uses to hook a managed
		/// override into the Java method.
		/// </summary>
		[Register ("setSelectedDate", "(Ljava/util/Calendar;)V", "GetSetSelectedDate_Ljava_util_Calendar_Handler")]
		public virtual unsafe void SetSelectedDate (global::Java.Util.Calendar calendar)
		{
			const string __id = "setSelectedDate.(Ljava/util/Calendar;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null calendar is sent as a zero handle, which Java receives as null.
			__args [0] = new JniArgumentValue (calendar == null ? IntPtr.Zero : calendar.Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			// Keeps the calendar wrapper reachable until the Java call has returned; otherwise the
			// collector could finalize it and release the handle while Java is still reading it.
			global::System.GC.KeepAlive (calendar);
		}

		/// <summary>
		/// Builds the native callback on first use and reuses it afterwards, so repeated
		/// registrations share one delegate that stays rooted in the static cache.
		/// </summary>
		static Delegate GetSetSelectedDate_JHandler ()
		{
			if (cb_setSelectedDate_J == null)
				cb_setSelectedDate_J = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, long> (n_SetSelectedDate_J));
			return cb_setSelectedDate_J;
		}

		/// <summary>
		/// The long date arrives as a primitive, so only the receiver needs to be looked up before
		/// dispatching to the managed overload.
		/// </summary>
		static void n_SetSelectedDate_J (IntPtr jnienv, IntPtr native__this, long date)
		{
			var __this = global::Java.Lang.Object.GetObject<MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetSelectedDate (date);
		}

		/// <summary>
		/// The long overload takes the date as a primitive number instead of a Calendar object.
		/// </summary>
		[Register ("setSelectedDate", "(J)V", "GetSetSelectedDate_JHandler")]
		public virtual unsafe void SetSelectedDate (long date)
		{
			const string __id = "setSelectedDate.(J)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A primitive argument carries no JNI handle, so unlike the Calendar overload no
			// KeepAlive follows the call.
			__args [0] = new JniArgumentValue (date);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// Same lazy caching pattern as the other handler getters, keyed to the tile-height
		/// callback.
		/// </summary>
		static Delegate GetSetTileHeightDp_IHandler ()
		{
			if (cb_setTileHeightDp_I == null)
				cb_setTileHeightDp_I = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, int> (n_SetTileHeightDp_I));
			return cb_setTileHeightDp_I;
		}

		static void n_SetTileHeightDp_I (IntPtr jnienv, IntPtr native__this, int tileHeightDp)
		{
			var __this = global::Java.Lang.Object.GetObject<MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetTileHeightDp (tileHeightDp);
		}

		/// <summary>
		/// The int is passed to Java unchanged; no range check happens on the managed side, so any
		/// validation or unit conversion is up to the Java method.
		/// </summary>
		[Register ("setTileHeightDp", "(I)V", "GetSetTileHeightDp_IHandler")]
		public virtual unsafe void SetTileHeightDp (int tileHeightDp)
		{
			const string __id = "setTileHeightDp.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (tileHeightDp);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate GetSetTileSizeDp_IHandler ()
		{
			if (cb_setTileSizeDp_I == null)
				cb_setTileSizeDp_I = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, int> (n_SetTileSizeDp_I));
			return cb_setTileSizeDp_I;
		}

		static void n_SetTileSizeDp_I (IntPtr jnienv, IntPtr native__this, int tileSizeDp)
		{
			var __this = global::Java.Lang.Object.GetObject<MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetTileSizeDp (tileSizeDp);
		}

		/// <summary>
		/// Sets the tile size through the same unchecked pass-through as the height and width
		/// setters.
		/// </summary>
		[Register ("setTileSizeDp", "(I)V", "GetSetTileSizeDp_IHandler")]
		public virtual unsafe void SetTileSizeDp (int tileSizeDp)
		{
			const string __id = "setTileSizeDp.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (tileSizeDp);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate GetSetTileWidthDp_IHandler ()
		{
			if (cb_setTileWidthDp_I == null)
				cb_setTileWidthDp_I = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, int> (n_SetTileWidthDp_I));
			return cb_setTileWidthDp_I;
		}

		static void n_SetTileWidthDp_I (IntPtr jnienv, IntPtr native__this, int tileWidthDp)
		{
			var __this = global::Java.Lang.Object.GetObject<MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetTileWidthDp (tileWidthDp);
		}

		[Register ("setTileWidthDp", "(I)V", "GetSetTileWidthDp_IHandler")]
		public virtual unsafe void SetTileWidthDp (int tileWidthDp)
		{
			const string __id = "setTileWidthDp.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (tileWidthDp);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// Caches the callback that routes Java title-formatter updates into a managed override.
		/// </summary>
		static Delegate GetSetTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_Handler ()
		{
			if (cb_setTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_ == null)
				cb_setTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_SetTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_));
			return cb_setTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_;
		}

		static void n_SetTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_ (IntPtr jnienv, IntPtr native__this, IntPtr native_titleFormatter)
		{
			var __this = global::Java.Lang.Object.GetObject<MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The formatter is looked up as the managed interface type, so a Java implementation
			// comes back wrapped and a managed one comes back as the original object.
			var titleFormatter = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.ITitleFormatter> (native_titleFormatter, JniHandleOwnership.DoNotTransfer);
			__this.SetTitleFormatter (titleFormatter);
		}

		[Register ("setTitleFormatter", "(Lcom/dorberel/materialcalendarview/format/TitleFormatter;)V", "GetSetTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_Handler")]
		public virtual unsafe void SetTitleFormatter (global::DorbeRel.MaterialCalendarViewLib.Format.ITitleFormatter titleFormatter)
		{
			const string __id = "setTitleFormatter.(Lcom/dorberel/materialcalendarview/format/TitleFormatter;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The interface is cast to Java.Lang.Object to reach its handle; null again becomes a
			// zero handle.
			__args [0] = new JniArgumentValue (titleFormatter == null ? IntPtr.Zero : ((global::Java.Lang.Object) titleFormatter).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			// Holds the formatter until Java has taken its own reference during the call.
			global::System.GC.KeepAlive (titleFormatter);
		}

		static Delegate GetSetTitleMonths_IHandler ()
		{
			if (cb_setTitleMonths_I == null)
				cb_setTitleMonths_I = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, int> (n_SetTitleMonths_I));
			return cb_setTitleMonths_I;
		}

		/// <summary>
		/// arrayRes is an Android resource ID, forwarded as a plain int.
		/// </summary>
		static void n_SetTitleMonths_I (IntPtr jnienv, IntPtr native__this, int arrayRes)
		{
			var __this = global::Java.Lang.Object.GetObject<MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetTitleMonths (arrayRes);
		}

		[Register ("setTitleMonths", "(I)V", "GetSetTitleMonths_IHandler")]
		public virtual unsafe void SetTitleMonths (int arrayRes)
		{
			const string __id = "setTitleMonths.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (arrayRes);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate GetSetTitleMonths_arrayLjava_lang_CharSequence_Handler ()
		{
			if (cb_setTitleMonths_arrayLjava_lang_CharSequence_ == null)
				cb_setTitleMonths_arrayLjava_lang_CharSequence_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_SetTitleMonths_arrayLjava_lang_CharSequence_));
			return cb_setTitleMonths_arrayLjava_lang_CharSequence_;
		}

		static void n_SetTitleMonths_arrayLjava_lang_CharSequence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_monthLabels)
		{
			var __this = global::Java.Lang.Object.GetObject<MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Copies the Java array into a managed array of CharSequence wrappers so the managed
			// override can work on ordinary .NET elements.
			var monthLabels = (global::Java.Lang.ICharSequence[]) JNIEnv.GetArray (native_monthLabels, JniHandleOwnership.DoNotTransfer, typeof (global::Java.Lang.ICharSequence));
			__this.SetTitleMonths (monthLabels);
			// Writes any element changes made by the override back into the Java array, so the
			// Java caller sees them; skipped when the array is null.
			if (monthLabels != null)
				JNIEnv.CopyArray (monthLabels, native_monthLabels);
		}

		[Register ("setTitleMonths", "([Ljava/lang/CharSequence;)V", "GetSetTitleMonths_arrayLjava_lang_CharSequence_Handler")]
		public virtual unsafe void SetTitleMonths (global::Java.Lang.ICharSequence[] monthLabels)
		{
			const string __id = "setTitleMonths.([Ljava/lang/CharSequence;)V";
			// Builds a temporary Java array from the managed elements; the call then passes this
			// local reference rather than the managed array.
			IntPtr native_monthLabels = JNIEnv.NewArray (monthLabels);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_monthLabels);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Cleanup runs even if the Java call throws, but only for a non-null input, which
				// is the only case that gets an array to copy back and release.
				if (monthLabels != null) {
					// Copies back first, so any edits Java made to the array reach the caller's
					// managed array before the local reference is deleted.
					JNIEnv.CopyArray (native_monthLabels, monthLabels);
					JNIEnv.DeleteLocalRef (native_monthLabels);
					global::System.GC.KeepAlive (monthLabels);
				}
			}
		}

		/// <summary>
		/// Convenience overload for plain strings: each string is wrapped as a Java CharSequence
		/// and the call goes through the array overload above.
		/// </summary>
		public void SetTitleMonths (string[] monthLabels)
		{
			global::Java.Lang.ICharSequence[] jlst_monthLabels = CharSequence.ArrayFromStringArray (monthLabels);
			SetTitleMonths (jlst_monthLabels);
			// Disposes every temporary wrapper right after the call so its Java reference is
			// released at once instead of waiting for finalization; null elements are skipped by
			// the null-conditional call.
			if (jlst_monthLabels != null)
				foreach (var s in jlst_monthLabels)
					s?.Dispose ();
		}

		static Delegate GetSetWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_Handler ()
		{
			if (cb_setWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_ == null)
				cb_setWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_SetWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_));
			return cb_setWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_;
		}

		static void n_SetWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_ (IntPtr jnienv, IntPtr native__this, IntPtr native_formatter)
		{
			var __this = global::Java.Lang.Object.GetObject<MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Mirrors the title-formatter callback, resolving the Java argument to the managed
			// week-day formatter interface.
			var formatter = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.IWeekDayFormatter> (native_formatter, JniHandleOwnership.DoNotTransfer);
			__this.SetWeekDayFormatter (formatter);
		}

		[Register ("setWeekDayFormatter", "(Lcom/dorberel/materialcalendarview/format/WeekDayFormatter;)V", "GetSetWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_Handler")]
		public virtual unsafe void SetWeekDayFormatter (global::DorbeRel.MaterialCalendarViewLib.Format.IWeekDayFormatter formatter)
		{
			const string __id = "setWeekDayFormatter.(Lcom/dorberel/materialcalendarview/format/WeekDayFormatter;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// As with the title formatter, the interface's handle is reached through
			// Java.Lang.Object, and null maps to a zero handle.
			__args [0] = new JniArgumentValue (formatter == null ? IntPtr.Zero : ((global::Java.Lang.Object) formatter).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			global::System.GC.KeepAlive (formatter);
		}

		static Delegate GetSetWeekDayLabels_IHandler ()
		{
			if (cb_setWeekDayLabels_I == null)
				cb_setWeekDayLabels_I = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, int> (n_SetWeekDayLabels_I));
			return cb_setWeekDayLabels_I;
		}

		/// <summary>
		/// Callback for the resource-ID variant of the week-day labels, dispatched to the managed
		/// override.
		/// </summary>
		static void n_SetWeekDayLabels_I (IntPtr jnienv, IntPtr native__this, int arrayRes)
		{
			var __this = global::Java.Lang.Object.GetObject<MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetWeekDayLabels (arrayRes);
		}

		[Register ("setWeekDayLabels", "(I)V", "GetSetWeekDayLabels_IHandler")]
		public virtual unsafe void SetWeekDayLabels (int arrayRes)
		{
			const string __id = "setWeekDayLabels.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (arrayRes);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate GetSetWeekDayLabels_arrayLjava_lang_CharSequence_Handler ()
		{
			if (cb_setWeekDayLabels_arrayLjava_lang_CharSequence_ == null)
				cb_setWeekDayLabels_arrayLjava_lang_CharSequence_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_SetWeekDayLabels_arrayLjava_lang_CharSequence_));
			return cb_setWeekDayLabels_arrayLjava_lang_CharSequence_;
		}

		static void n_SetWeekDayLabels_arrayLjava_lang_CharSequence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_weekDayLabels)
		{
			var __this = global::Java.Lang.Object.GetObject<MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Same copy-in, call, copy-back sequence as the month-label callback, applied to
			// week-day labels.
			var weekDayLabels = (global::Java.Lang.ICharSequence[]) JNIEnv.GetArray (native_weekDayLabels, JniHandleOwnership.DoNotTransfer, typeof (global::Java.Lang.ICharSequence));
			__this.SetWeekDayLabels (weekDayLabels);
			if (weekDayLabels != null)
				JNIEnv.CopyArray (weekDayLabels, native_weekDayLabels);
		}

		[Register ("setWeekDayLabels", "([Ljava/lang/CharSequence;)V", "GetSetWeekDayLabels_arrayLjava_lang_CharSequence_Handler")]
		public virtual unsafe void SetWeekDayLabels (global::Java.Lang.ICharSequence[] weekDayLabels)
		{
			const string __id = "setWeekDayLabels.([Ljava/lang/CharSequence;)V";
			// The temporary Java array lives only for this call; the finally block below releases
			// it.
			IntPtr native_weekDayLabels = JNIEnv.NewArray (weekDayLabels);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_weekDayLabels);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				if (weekDayLabels != null) {
					JNIEnv.CopyArray (native_weekDayLabels, weekDayLabels);
					JNIEnv.DeleteLocalRef (native_weekDayLabels);
					global::System.GC.KeepAlive (weekDayLabels);
				}
			}
		}

		public void SetWeekDayLabels (string[] weekDayLabels)
		{
			// Wraps each string, calls the CharSequence overload, then disposes the wrappers, as
			// the month-label string overload does.
			global::Java.Lang.ICharSequence[] jlst_weekDayLabels = CharSequence.ArrayFromStringArray (weekDayLabels);
			SetWeekDayLabels (jlst_weekDayLabels);
			if (jlst_weekDayLabels != null)
				foreach (var s in jlst_weekDayLabels)
					s?.Dispose ();
		}

		static Delegate GetSetWeekDayTextAppearance_IHandler ()
		{
			if (cb_setWeekDayTextAppearance_I == null)
				cb_setWeekDayTextAppearance_I = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, int> (n_SetWeekDayTextAppearance_I));
			return cb_setWeekDayTextAppearance_I;
		}

		/// <summary>
		/// resourceId names a text appearance style resource; it is passed through as an int.
		/// </summary>
		static void n_SetWeekDayTextAppearance_I (IntPtr jnienv, IntPtr native__this, int resourceId)
		{
			var __this = global::Java.Lang.Object.GetObject<MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetWeekDayTextAppearance (resourceId);
		}

		[Register ("setWeekDayTextAppearance", "(I)V", "GetSetWeekDayTextAppearance_IHandler")]
		public virtual unsafe void SetWeekDayTextAppearance (int resourceId)
		{
			const string __id = "setWeekDayTextAppearance.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (resourceId);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// Static query with no handler string, so it cannot be overridden from managed code; it
		/// only asks Java whether the given bit-flag combination turns on the decorated-disabled
		/// option.
		/// </summary>
		[Register ("showDecoratedDisabled", "(I)Z", "")]
		public static unsafe bool ShowDecoratedDisabled ([global::Android.Runtime.IntDef (Flag = true, Type = "DorbeRel.MaterialCalendarViewLib.MaterialCalendarView", Fields = new string [] { "ShowNone", "ShowAll", "ShowDefaults", "ShowOutOfRange", "ShowOtherMonths", "ShowDecoratedDisabled" })] int showOtherDates)
		{
			const string __id = "showDecoratedDisabled.(I)Z";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (showOtherDates);
			// Static methods resolve through the class rather than an instance, so no receiver is
			// passed.
			return _members.StaticMethods.InvokeBooleanMethod (__id, __args);
		}

		/// <summary>
		/// Takes the same bit-flag set as the other two queries and reports whether it includes
		/// showing dates from neighbouring months.
		/// </summary>
		[Register ("showOtherMonths", "(I)Z", "")]
		public static unsafe bool ShowOtherMonths ([global::Android.Runtime.IntDef (Flag = true, Type = "DorbeRel.MaterialCalendarViewLib.MaterialCalendarView", Fields = new string [] { "ShowNone", "ShowAll", "ShowDefaults", "ShowOutOfRange", "ShowOtherMonths", "ShowDecoratedDisabled" })] int showOtherDates)
		{
			const string __id = "showOtherMonths.(I)Z";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (showOtherDates);
			return _members.StaticMethods.InvokeBooleanMethod (__id, __args);
		}

		/// <summary>
		/// Reports whether the flag set includes out-of-range dates; all three queries read the
		/// same flag field list given in IntDef.
		/// </summary>
		[Register ("showOutOfRange", "(I)Z", "")]
		public static unsafe bool ShowOutOfRange ([global::Android.Runtime.IntDef (Flag = true, Type = "DorbeRel.MaterialCalendarViewLib.MaterialCalendarView", Fields = new string [] { "ShowNone", "ShowAll", "ShowDefaults", "ShowOutOfRange", "ShowOtherMonths", "ShowDecoratedDisabled" })] int showOtherDates)
		{
			const string __id = "showOutOfRange.(I)Z";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (showOtherDates);
			return _members.StaticMethods.InvokeBooleanMethod (__id, __args);
		}

		/// <summary>
		/// Caches the callback used when Java calls state() on an instance with a managed override.
		/// </summary>
		static Delegate GetInvokeStateHandler ()
		{
			if (cb_state == null)
				cb_state = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_InvokeState));
			return cb_state;
		}

		static IntPtr n_InvokeState (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Hands Java a fresh local reference to the returned state object, which the Java side
			// then owns.
			return JNIEnv.ToLocalJniHandle (__this.InvokeState ());
		}

		/// <summary>
		/// Named InvokeState rather than State because State is already the name of the nested type
		/// it returns.
		/// </summary>
		[Register ("state", "()Lcom/dorberel/materialcalendarview/MaterialCalendarView$State;", "GetInvokeStateHandler")]
		public virtual unsafe MaterialCalendarView.State InvokeState ()
		{
			const string __id = "state.()Lcom/dorberel/materialcalendarview/MaterialCalendarView$State;";
			// Calls the zero-argument Java method, so a null argument block is passed.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			// TransferLocalRef gives the returned local reference to the wrapper, which frees it;
			// a null result yields a null wrapper.
			return global::Java.Lang.Object.GetObject<MaterialCalendarView.State> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Adapts the Java date-selected listener to a .NET event; all subscribers share one
		/// Java-side listener object.
		/// </summary>
		public event EventHandler<DateSelectedEventArgs> DateChanged {
			add {
				// On the first subscription this creates a listener object, registers it with
				// SetOnDateChangedListener and remembers it weakly; later subscriptions only add
				// to its Handler.
				global::Java.Interop.EventHelper.AddEventHandler<IOnDateSelectedListener, IOnDateSelectedListenerImplementor> (
						ref weak_implementor_SetOnDateChangedListener,
						__CreateIOnDateSelectedListenerImplementor,
						SetOnDateChangedListener,
						__h => __h.Handler += value);
			}
			// When removing a handler empties the listener, the Java listener is cleared by
			// passing null, so the widget stops calling into managed code.
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<IOnDateSelectedListener, IOnDateSelectedListenerImplementor> (
						ref weak_implementor_SetOnDateChangedListener,
						IOnDateSelectedListenerImplementor.__IsEmpty,
						__v => SetOnDateChangedListener (null),
						__h => __h.Handler -= value);
			}
		}

		/// <summary>
		/// Factory passed to EventHelper; it runs only when no live listener object is remembered.
		/// </summary>
		IOnDateSelectedListenerImplementor __CreateIOnDateSelectedListenerImplementor ()
		{
			return new IOnDateSelectedListenerImplementor (this);
		}

		/// <summary>
		/// Same single-listener scheme as DateChanged, for long clicks on a date.
		/// </summary>
		public event EventHandler<DateLongClickEventArgs> DateLongClick {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<IOnDateLongClickListener, IOnDateLongClickListenerImplementor> (
						ref weak_implementor_SetOnDateLongClickListener,
						__CreateIOnDateLongClickListenerImplementor,
						SetOnDateLongClickListener,
						__h => __h.Handler += value);
			}
			remove {
				// __IsEmpty decides when the last long-click handler is gone and the Java listener
				// should be set to null.
				global::Java.Interop.EventHelper.RemoveEventHandler<IOnDateLongClickListener, IOnDateLongClickListenerImplementor> (
						ref weak_implementor_SetOnDateLongClickListener,
						IOnDateLongClickListenerImplementor.__IsEmpty,
						__v => SetOnDateLongClickListener (null),
						__h => __h.Handler -= value);
			}
		}

		IOnDateLongClickListenerImplementor __CreateIOnDateLongClickListenerImplementor ()
		{
			return new IOnDateLongClickListenerImplementor (this);
		}

		/// <summary>
		/// Month-change event, sharing one Java listener among all .NET subscribers.
		/// </summary>
		public event EventHandler<MonthChangedEventArgs> MonthChanged {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<IOnMonthChangedListener, IOnMonthChangedListenerImplementor> (
						ref weak_implementor_SetOnMonthChangedListener,
						__CreateIOnMonthChangedListenerImplementor,
						SetOnMonthChangedListener,
						__h => __h.Handler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<IOnMonthChangedListener, IOnMonthChangedListenerImplementor> (
						ref weak_implementor_SetOnMonthChangedListener,
						IOnMonthChangedListenerImplementor.__IsEmpty,
						__v => SetOnMonthChangedListener (null),
						__h => __h.Handler -= value);
			}
		}

		IOnMonthChangedListenerImplementor __CreateIOnMonthChangedListenerImplementor ()
		{
			return new IOnMonthChangedListenerImplementor (this);
		}

		/// <summary>
		/// Range-selection event; the listener object is created on first subscription and detached
		/// when empty.
		/// </summary>
		public event EventHandler<RangeSelectedEventArgs> RangeSelected {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<IOnRangeSelectedListener, IOnRangeSelectedListenerImplementor> (
						ref weak_implementor_SetOnRangeSelectedListener,
						__CreateIOnRangeSelectedListenerImplementor,
						SetOnRangeSelectedListener,
						__h => __h.Handler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<IOnRangeSelectedListener, IOnRangeSelectedListenerImplementor> (
						ref weak_implementor_SetOnRangeSelectedListener,
						IOnRangeSelectedListenerImplementor.__IsEmpty,
						__v => SetOnRangeSelectedListener (null),
						__h => __h.Handler -= value);
			}
		}

		IOnRangeSelectedListenerImplementor __CreateIOnRangeSelectedListenerImplementor ()
		{
			return new IOnRangeSelectedListenerImplementor (this);
		}

		/// <summary>
		/// DoNotGenerateAcw means no Java wrapper class is created for this type; it binds to the
		/// existing Java nested LayoutParams class.
		/// </summary>
		[global::Android.Runtime.Register ("com/dorberel/materialcalendarview/MaterialCalendarView$LayoutParams", DoNotGenerateAcw=true)]
		protected internal new class LayoutParams : global::Android.Views.ViewGroup.MarginLayoutParams {

			/// <summary>
			/// Separate lookup table for the nested Java class, hiding the outer view's table
			/// inside this type.
			/// </summary>
			internal static new readonly JniPeerMembers _members = new XAPeerMembers ("com/dorberel/materialcalendarview/MaterialCalendarView$LayoutParams", typeof (LayoutParams));

			/// <summary>
			/// Raw handle of the nested Java class, taken from the lookup table.
			/// </summary>
			internal static new IntPtr class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Together with ThresholdType, tells the runtime the most derived bound type, so calls
			/// on a managed subclass can be told apart from calls on this class itself.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Used by the runtime to wrap an existing Java LayoutParams; transfer says whether the
			/// wrapper takes ownership of the handle.
			/// </summary>
			protected LayoutParams (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			[Register (".ctor", "(I)V", "")]
			public unsafe LayoutParams (int p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				const string __id = "(I)V";

				// If a handle is already set, the Java object exists because the runtime created
				// the instance from Java, so creating a second one is skipped.
				if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
					return;

				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0);
				// Passes the runtime type, so a managed subclass gets its own Java peer class
				// rather than the base LayoutParams.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				// Takes ownership of the new local reference before the Java constructor runs, so
				// the handle is valid during FinishCreateInstance.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				// Runs the Java (int) constructor on the allocated object, completing the two-step
				// creation.
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			}
		}
	}
}
