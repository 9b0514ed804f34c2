/*
 * The parts of the calendar binding that the generated pieces lack, written the way the generator
 * writes them: the Experimental annotation interface, MaterialCalendarView's onLayout override,
 * allowClickDaysOutsideCurrentMonth() and setContentDescriptionArrowPast(CharSequence), the nested
 * State type with edit(), and the first half of StateBuilder (its callback fields, peer plumbing,
 * constructors, commit() and setMaximumDate(CalendarDay)). Like the rest of the binding, each
 * member calls its Java method by name and signature through the class's _members table.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DorbeRel.MaterialCalendarViewLib
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='Experimental']"
	[Register ("com/dorberel/materialcalendarview/Experimental", "", "DorbeRel.MaterialCalendarViewLib.IExperimentalInvoker")]
	public partial interface IExperimental : global::Java.Lang.Annotation.IAnnotation {
	}

	public partial class MaterialCalendarView
	{
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='MaterialCalendarView']/method[@name='allowClickDaysOutsideCurrentMonth' and count(parameter)=0]"
		[Register ("allowClickDaysOutsideCurrentMonth", "()Z", "GetAllowClickDaysOutsideCurrentMonthHandler")]
		public virtual unsafe bool AllowClickDaysOutsideCurrentMonth ()
		{
			const string __id = "allowClickDaysOutsideCurrentMonth.()Z";
			return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
		}

#pragma warning disable 0169
		static Delegate GetOnLayout_ZIIIIHandler ()
		{
			if (cb_onLayout_ZIIII == null)
				cb_onLayout_ZIIII = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool, int, int, int, int>) n_OnLayout_ZIIII);
			return cb_onLayout_ZIIII;
		}

		static void n_OnLayout_ZIIII (IntPtr jnienv, IntPtr native__this, bool changed, int left, int top, int right, int bottom)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnLayout (changed, left, top, right, bottom);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='MaterialCalendarView']/method[@name='onLayout' and count(parameter)=5 and parameter[1][@type='boolean'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int'] and parameter[5][@type='int']]"
		[Register ("onLayout", "(ZIIII)V", "GetOnLayout_ZIIIIHandler")]
		protected override unsafe void OnLayout (bool changed, int left, int top, int right, int bottom)
		{
			const string __id = "onLayout.(ZIIII)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [5];
			__args [0] = new JniArgumentValue (changed);
			__args [1] = new JniArgumentValue (left);
			__args [2] = new JniArgumentValue (top);
			__args [3] = new JniArgumentValue (right);
			__args [4] = new JniArgumentValue (bottom);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

#pragma warning disable 0169
		static Delegate GetSetContentDescriptionArrowPast_Ljava_lang_CharSequence_Handler ()
		{
			if (cb_setContentDescriptionArrowPast_Ljava_lang_CharSequence_ == null)
				cb_setContentDescriptionArrowPast_Ljava_lang_CharSequence_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetContentDescriptionArrowPast_Ljava_lang_CharSequence_);
			return cb_setContentDescriptionArrowPast_Ljava_lang_CharSequence_;
		}

		static void n_SetContentDescriptionArrowPast_Ljava_lang_CharSequence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_description)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.MaterialCalendarView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var description = global::Java.Lang.Object.GetObject<Java.Lang.ICharSequence> (native_description, JniHandleOwnership.DoNotTransfer);
			__this.SetContentDescriptionArrowPast (description);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='MaterialCalendarView']/method[@name='setContentDescriptionArrowPast' and count(parameter)=1 and parameter[1][@type='java.lang.CharSequence']]"
		[Register ("setContentDescriptionArrowPast", "(Ljava/lang/CharSequence;)V", "GetSetContentDescriptionArrowPast_Ljava_lang_CharSequence_Handler")]
		public virtual unsafe void SetContentDescriptionArrowPast (Java.Lang.ICharSequence description)
		{
			const string __id = "setContentDescriptionArrowPast.(Ljava/lang/CharSequence;)V";
			IntPtr native_description = CharSequence.ToLocalJniHandle (description);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_description);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_description);
				GC.KeepAlive (description);
			}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='MaterialCalendarView.State']"
		[Register ("com/dorberel/materialcalendarview/MaterialCalendarView$State", DoNotGenerateAcw=true)]
		public partial class State : global::Java.Lang.Object
		{
			internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorberel/materialcalendarview/MaterialCalendarView$State", typeof (State));

			internal static new IntPtr class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			protected State (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

#pragma warning disable 0169
			static Delegate cb_edit;
			static Delegate GetEditHandler ()
			{
				if (cb_edit == null)
					cb_edit = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_Edit);
				return cb_edit;
			}

			static IntPtr n_Edit (IntPtr jnienv, IntPtr native__this)
			{
				var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.State> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.Edit ());
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='MaterialCalendarView.State']/method[@name='edit' and count(parameter)=0]"
			[Register ("edit", "()Lcom/dorberel/materialcalendarview/MaterialCalendarView$StateBuilder;", "GetEditHandler")]
			public virtual unsafe global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder Edit ()
			{
				const string __id = "edit.()Lcom/dorberel/materialcalendarview/MaterialCalendarView$StateBuilder;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("com/dorberel/materialcalendarview/MaterialCalendarView$StateBuilder", DoNotGenerateAcw=true)]
		public partial class StateBuilder
		{
#pragma warning disable 0169, 0414, 0649
			static Delegate cb_commit;
			static Delegate cb_setMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_;
			static Delegate cb_setMaximumDate_Ljava_util_Calendar_;
			static Delegate cb_setMaximumDate_J;
			static Delegate cb_setMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_;
			static Delegate cb_setMinimumDate_Ljava_util_Calendar_;
			static Delegate cb_setMinimumDate_J;
			static Delegate cb_setShowWeekDays_Z;
#pragma warning restore 0169, 0414, 0649

			internal static new IntPtr class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			protected StateBuilder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='MaterialCalendarView.StateBuilder']/constructor[@name='MaterialCalendarView.StateBuilder' and count(parameter)=0]"
			[Register (".ctor", "()V", "")]
			public unsafe StateBuilder () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				const string __id = "()V";

				if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
					return;

				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, null);
			}

#pragma warning disable 0169
			static Delegate GetCommitHandler ()
			{
				if (cb_commit == null)
					cb_commit = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Commit);
				return cb_commit;
			}

			static void n_Commit (IntPtr jnienv, IntPtr native__this)
			{
				var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.Commit ();
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='MaterialCalendarView.StateBuilder']/method[@name='commit' and count(parameter)=0]"
			[Register ("commit", "()V", "GetCommitHandler")]
			public virtual unsafe void Commit ()
			{
				const string __id = "commit.()V";
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			}

#pragma warning disable 0169
			static Delegate GetSetMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_Handler ()
			{
				if (cb_setMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
					cb_setMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_);
				return cb_setMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_;
			}

			static IntPtr n_SetMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_ (IntPtr jnienv, IntPtr native__this, IntPtr native_calendar)
			{
				var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				var calendar = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_calendar, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.SetMaximumDate (calendar));
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='MaterialCalendarView.StateBuilder']/method[@name='setMaximumDate' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.CalendarDay']]"
			[Register ("setMaximumDate", "(Lcom/dorberel/materialcalendarview/CalendarDay;)Lcom/dorberel/materialcalendarview/MaterialCalendarView$StateBuilder;", "GetSetMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_Handler")]
			public virtual unsafe global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder SetMaximumDate (global::DorbeRel.MaterialCalendarViewLib.CalendarDay calendar)
			{
				const string __id = "setMaximumDate.(Lcom/dorberel/materialcalendarview/CalendarDay;)Lcom/dorberel/materialcalendarview/MaterialCalendarView$StateBuilder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue ((calendar == null) ? IntPtr.Zero : ((global::Java.Lang.Object) calendar).Handle);
					return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView.StateBuilder> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					GC.KeepAlive (calendar);
				}
			}

#pragma warning disable 0169
			static Delegate GetSetMaximumDate_Ljava_util_Calendar_Handler ()
			{
				if (cb_setMaximumDate_Ljava_util_Calendar_ == null)
					cb_setMaximumDate_Ljava_util_Calendar_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetMaximumDate_Ljava_util_Calendar_);
				return cb_setMaximumDate_Ljava_util_Calendar_;
			}
#pragma warning restore 0169
		}
	}
}
