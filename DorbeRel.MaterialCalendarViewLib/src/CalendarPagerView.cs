/*
 * Wraps an abstract Java calendar page view so that C# code can subclass and drive it, with every
 * call crossing JNI. Calls from C# go through the static _members table, which finds a Java method
 * or field by name and signature and invokes it on the Java peer. Calls from Java into overridable
 * members arrive through the static n_ callbacks, which find the C# peer and call its virtual
 * member. Each Get...Handler builds and caches the delegate the runtime binds when a C# subclass
 * overrides that member. Subclasses must implement Rows, BuildDayViews and IsDayEnabled, and may
 * override the rest and call base to reach the Java code.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace DorbeRel.MaterialCalendarViewLib {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']"
	[global::Android.Runtime.Register ("com/dorberel/materialcalendarview/CalendarPagerView", DoNotGenerateAcw=true)]
	public unsafe abstract class CalendarPagerView : global::Android.Views.ViewGroup, global::Android.Views.View.IOnClickListener, global::Android.Views.View.IOnLongClickListener
	{
		/// <summary>
		/// The Register attribute ties this constant to the Java field of that name. As a C# const,
		/// its value 1 is copied into every caller at build time, so it will not follow a later
		/// change on the Java side.
		/// </summary>
		[Register ("DAY_NAMES_ROW")]
		protected const int DayNamesRow = (int) 1;

		/// <summary>
		/// Together with DefaultMaxWeeks, the product is 6 × 7 = 42. Both are protected, so only
		/// subclasses see them.
		/// </summary>
		[Register ("DEFAULT_DAYS_IN_WEEK")]
		protected const int DefaultDaysInWeek = (int) 7;

		/// <summary>
		/// This is a build-time copy of the Java constant, like the two above, and it is never read
		/// back through JNI.
		/// </summary>
		[Register ("DEFAULT_MAX_WEEKS")]
		protected const int DefaultMaxWeeks = (int) 6;

		// Metadata.xml XPath class reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView.LayoutParams']"
		[global::Android.Runtime.Register ("com/dorberel/materialcalendarview/CalendarPagerView$LayoutParams", DoNotGenerateAcw=true)]
		public new class LayoutParams : global::Android.Views.ViewGroup.MarginLayoutParams {
			/// <summary>
			/// Lookup table for the nested LayoutParams Java class. It resolves and caches Java
			/// method ids from the name-and-signature strings used below. It is kept apart from the
			/// outer table because each table is bound to its own Java class.
			/// </summary>
			internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorberel/materialcalendarview/CalendarPagerView$LayoutParams", typeof (LayoutParams));

			internal static IntPtr class_ref {
				// This is the raw JNI handle of the Java LayoutParams class, taken from the
				// table's peer type.
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			/// <summary>
			/// Returning this type's table makes the inherited JNI helpers look members up on the
			/// LayoutParams Java class instead of on MarginLayoutParams.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// This and ThresholdType mark where this wrapper's own members start, just as in the
			/// outer class below.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// The runtime uses this to wrap a Java LayoutParams that already exists. The transfer
			/// value says whether this wrapper takes over the given JNI reference.
			/// </summary>
			protected LayoutParams (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			[Register (".ctor", "()V", "")]
			public unsafe LayoutParams () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				const string __id = "()V";

				// A non-zero handle means the Java object already exists, as when Java creates a
				// managed subclass and then runs this C# constructor. Returning early avoids
				// building a second Java object that no wrapper would own.
				if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
					return;

				// Passing the runtime type lets a C# subclass of LayoutParams get its own Java
				// peer type instead of the base Java class.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
				// TransferLocalRef hands the new local reference to this wrapper, which keeps its
				// own lasting reference and releases the local one.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				// This completes the two-step construction with the same signature. It must come
				// after SetHandle because it acts on the handle now stored in this wrapper.
				_members.InstanceMethods.FinishCreateInstance (__id, this, null);
			}
		}

		[Register ("showOtherDates")]
		protected int ShowOtherDates {
			get {
				const string __id = "showOtherDates.I";
				return _members.InstanceFields.GetInt32Value (__id, this);
			}
			set {
				const string __id = "showOtherDates.I";
				_members.InstanceFields.SetValue (__id, this, value);
			}
		}

		/// <summary>
		/// Same direct field access, with Z as the JNI code for boolean. A value set here is
		/// visible to Java at once, because the Java field itself is written.
		/// </summary>
		[Register ("showWeekDays")]
		protected bool ShowWeekDays {
			get {
				const string __id = "showWeekDays.Z";
				return _members.InstanceFields.GetBooleanValue (__id, this);
			}
			set {
				const string __id = "showWeekDays.Z";
				_members.InstanceFields.SetValue (__id, this, value);
			}
		}

		/// <summary>
		/// Lookup table for the outer Java class; every method and field call below resolves its
		/// Java member through it. It is static, so ids found once are shared by all instances.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorberel/materialcalendarview/CalendarPagerView", typeof (CalendarPagerView));

		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Returning this class's table keeps lookups by inherited helpers on the calendar page
		/// class rather than on ViewGroup.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the table when to avoid virtual dispatch. When an
		/// instance's runtime type is a C# subclass, calls go to this class's Java method
		/// non-virtually, so an override that calls base does not bounce back into itself through
		/// Java.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The runtime uses this to wrap a Java instance that already exists, for example when Java
		/// hands one of these views to C#.
		/// </summary>
		protected CalendarPagerView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// The Java constructor takes the owning calendar view, the first day shown, an int and a
		/// boolean, in that order. They are passed straight through without checks.
		/// </summary>
		[Register (".ctor", "(Lcom/dorberel/materialcalendarview/MaterialCalendarView;Lcom/dorberel/materialcalendarview/CalendarDay;IZ)V", "")]
		public unsafe CalendarPagerView (global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView view, global::DorbeRel.MaterialCalendarViewLib.CalendarDay firstViewDay, int firstDayOfWeek, bool showWeekDays) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "(Lcom/dorberel/materialcalendarview/MaterialCalendarView;Lcom/dorberel/materialcalendarview/CalendarDay;IZ)V";

			// If Java already created the object and is activating a C# subclass, the handle is
			// set and no new Java instance may be made.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			// The four argument slots live on the stack only during this constructor. Their order
			// must match the JNI signature string above.
			JniArgumentValue* __args = stackalloc JniArgumentValue [4];
			// A null view or day is sent as a zero handle, which Java receives as null.
			__args [0] = new JniArgumentValue ((view == null) ? IntPtr.Zero : ((global::Java.Lang.Object) view).Handle);
			__args [1] = new JniArgumentValue ((firstViewDay == null) ? IntPtr.Zero : firstViewDay.Handle);
			__args [2] = new JniArgumentValue (firstDayOfWeek);
			__args [3] = new JniArgumentValue (showWeekDays);
			// Passing GetType() rather than the base type lets a C# subclass be created as its own
			// Java peer type, so its overrides receive Java's calls.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			// The same arguments are needed again here, so __args must stay valid until this call
			// returns. stackalloc guarantees that within the method.
			_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
		}

		/// <summary>
		/// The delegate is kept in a static field so that it stays alive while Java holds its
		/// native entry point.
		/// </summary>
		static Delegate cb_getFirstDayOfWeek;
		/// <summary>
		/// The Register attribute on FirstDayOfWeek names this method. The runtime calls it only
		/// when a C# subclass overrides that property, to bind the Java override to
		/// n_GetFirstDayOfWeek.
		/// </summary>
		static Delegate GetGetFirstDayOfWeekHandler ()
		{
			// Created once, on first request, and reused. JNINativeWrapper wraps the callback so
			// it can be called from Java across the JNI boundary.
			if (cb_getFirstDayOfWeek == null)
				cb_getFirstDayOfWeek = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetFirstDayOfWeek);
			return cb_getFirstDayOfWeek;
		}

		/// <summary>
		/// Entry point from Java. The Java this is mapped to its C# peer with DoNotTransfer because
		/// the reference belongs to the JNI call. Reading the virtual property lets a subclass
		/// override answer.
		/// </summary>
		static int n_GetFirstDayOfWeek (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.FirstDayOfWeek;
		}

		/// <summary>
		/// Returns the int from Java's getFirstDayOfWeek. An override that reads
		/// base.FirstDayOfWeek reaches the Java method, not itself, because of the threshold rule
		/// above.
		/// </summary>
		protected virtual unsafe int FirstDayOfWeek {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='getFirstDayOfWeek' and count(parameter)=0]"
			[Register ("getFirstDayOfWeek", "()I", "GetGetFirstDayOfWeekHandler")]
			get {
				const string __id = "getFirstDayOfWeek.()I";
				return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
			}
		}

		static Delegate cb_getFirstViewDay;
		static Delegate GetGetFirstViewDayHandler ()
		{
			if (cb_getFirstViewDay == null)
				cb_getFirstViewDay = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetFirstViewDay);
			return cb_getFirstViewDay;
		}

		/// <summary>
		/// Same lookup as n_GetFirstDayOfWeek. The C# result is then turned into a new local JNI
		/// reference, which Java receives as the return value.
		/// </summary>
		static IntPtr n_GetFirstViewDay (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.FirstViewDay);
		}

		/// <summary>
		/// This is the first day shown on the page, read from Java each time and not cached in C#.
		/// </summary>
		protected virtual unsafe global::DorbeRel.MaterialCalendarViewLib.CalendarDay FirstViewDay {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='getFirstViewDay' and count(parameter)=0]"
			[Register ("getFirstViewDay", "()Lcom/dorberel/materialcalendarview/CalendarDay;", "GetGetFirstViewDayHandler")]
			get {
				const string __id = "getFirstViewDay.()Lcom/dorberel/materialcalendarview/CalendarDay;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// With TransferLocalRef, the wrapper takes the local reference returned by the
				// call, so nothing here deletes it again.
				return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getRows;
		static Delegate GetGetRowsHandler ()
		{
			if (cb_getRows == null)
				cb_getRows = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetRows);
			return cb_getRows;
		}

		/// <summary>
		/// Java's getRows is routed here. Because Rows is abstract, the answer always comes from
		/// the C# subclass.
		/// </summary>
		static int n_GetRows (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Rows;
		}

		/// <summary>
		/// Every concrete subclass must supply the row count. There is no Java body to fall back
		/// on, so base cannot be called.
		/// </summary>
		protected abstract int Rows {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='getRows' and count(parameter)=0]"
			[Register ("getRows", "()I", "GetGetRowsHandler")]
			get;
		}

		static Delegate cb_addDayView_Ljava_util_Collection_Ljava_util_Calendar_;
		static Delegate GetAddDayView_Ljava_util_Collection_Ljava_util_Calendar_Handler ()
		{
			if (cb_addDayView_Ljava_util_Collection_Ljava_util_Calendar_ == null)
				cb_addDayView_Ljava_util_Collection_Ljava_util_Calendar_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_AddDayView_Ljava_util_Collection_Ljava_util_Calendar_);
			return cb_addDayView_Ljava_util_Collection_Ljava_util_Calendar_;
		}

		/// <summary>
		/// Java's addDayView arrives here. The collection and the calendar are both wrapped for C#
		/// without taking ownership, since both references belong to the JNI call.
		/// </summary>
		static void n_AddDayView_Ljava_util_Collection_Ljava_util_Calendar_ (IntPtr jnienv, IntPtr native__this, IntPtr native_dayViews, IntPtr native_calendar)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var dayViews = global::Android.Runtime.JavaCollection<global::DorbeRel.MaterialCalendarViewLib.DayView>.FromJniHandle (native_dayViews, JniHandleOwnership.DoNotTransfer);
			var calendar = global::Java.Lang.Object.GetObject<global::Java.Util.Calendar> (native_calendar, JniHandleOwnership.DoNotTransfer);
			__this.AddDayView (dayViews, calendar);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='addDayView' and count(parameter)=2 and parameter[1][@type='java.util.Collection&lt;com.dorberel.materialcalendarview.DayView&gt;'] and parameter[2][@type='java.util.Calendar']]"
		[Register ("addDayView", "(Ljava/util/Collection;Ljava/util/Calendar;)V", "GetAddDayView_Ljava_util_Collection_Ljava_util_Calendar_Handler")]
		protected virtual unsafe void AddDayView (global::System.Collections.Generic.ICollection<global::DorbeRel.MaterialCalendarViewLib.DayView> dayViews, global::Java.Util.Calendar calendar)
		{
			const string __id = "addDayView.(Ljava/util/Collection;Ljava/util/Calendar;)V";
			// Produces a local JNI reference to a Java collection for the call. It must be freed,
			// which the finally block below does.
			IntPtr native_dayViews = global::Android.Runtime.JavaCollection<global::DorbeRel.MaterialCalendarViewLib.DayView>.ToLocalJniHandle (dayViews);
			// The try/finally releases that local reference even if the Java method throws. Each
			// leaked local reference uses a slot in the thread's limited JNI local reference
			// table.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_dayViews);
				// The calendar is passed by handle, and null becomes Java null.
				__args [1] = new JniArgumentValue ((calendar == null) ? IntPtr.Zero : ((global::Java.Lang.Object) calendar).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_dayViews);
			}
		}

		static Delegate cb_buildDayViews_Ljava_util_Collection_Ljava_util_Calendar_;
		static Delegate GetBuildDayViews_Ljava_util_Collection_Ljava_util_Calendar_Handler ()
		{
			if (cb_buildDayViews_Ljava_util_Collection_Ljava_util_Calendar_ == null)
				cb_buildDayViews_Ljava_util_Collection_Ljava_util_Calendar_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_BuildDayViews_Ljava_util_Collection_Ljava_util_Calendar_);
			return cb_buildDayViews_Ljava_util_Collection_Ljava_util_Calendar_;
		}

		/// <summary>
		/// Java's buildDayViews reaches the subclass here, with the collection and calendar Java
		/// supplied wrapped for C# without taking ownership.
		/// </summary>
		static void n_BuildDayViews_Ljava_util_Collection_Ljava_util_Calendar_ (IntPtr jnienv, IntPtr native__this, IntPtr native_dayViews, IntPtr native_calendar)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var dayViews = global::Android.Runtime.JavaCollection<global::DorbeRel.MaterialCalendarViewLib.DayView>.FromJniHandle (native_dayViews, JniHandleOwnership.DoNotTransfer);
			var calendar = global::Java.Lang.Object.GetObject<global::Java.Util.Calendar> (native_calendar, JniHandleOwnership.DoNotTransfer);
			__this.BuildDayViews (dayViews, calendar);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='buildDayViews' and count(parameter)=2 and parameter[1][@type='java.util.Collection&lt;com.dorberel.materialcalendarview.DayView&gt;'] and parameter[2][@type='java.util.Calendar']]"
		[Register ("buildDayViews", "(Ljava/util/Collection;Ljava/util/Calendar;)V", "GetBuildDayViews_Ljava_util_Collection_Ljava_util_Calendar_Handler")]
		protected abstract void BuildDayViews (global::System.Collections.Generic.ICollection<global::DorbeRel.MaterialCalendarViewLib.DayView> dayViews, global::Java.Util.Calendar calendar);

		static Delegate cb_invalidateDecorators;
		static Delegate GetInvalidateDecoratorsHandler ()
		{
			if (cb_invalidateDecorators == null)
				cb_invalidateDecorators = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_InvalidateDecorators);
			return cb_invalidateDecorators;
		}

		/// <summary>
		/// Java's invalidateDecorators is routed to the virtual C# method, so a subclass override
		/// runs in its place.
		/// </summary>
		static void n_InvalidateDecorators (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.InvalidateDecorators ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='invalidateDecorators' and count(parameter)=0]"
		[Register ("invalidateDecorators", "()V", "GetInvalidateDecoratorsHandler")]
		protected virtual unsafe void InvalidateDecorators ()
		{
			const string __id = "invalidateDecorators.()V";
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		static Delegate cb_isDayEnabled_Lcom_dorberel_materialcalendarview_CalendarDay_;
		static Delegate GetIsDayEnabled_Lcom_dorberel_materialcalendarview_CalendarDay_Handler ()
		{
			if (cb_isDayEnabled_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
				cb_isDayEnabled_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_IsDayEnabled_Lcom_dorberel_materialcalendarview_CalendarDay_);
			return cb_isDayEnabled_Lcom_dorberel_materialcalendarview_CalendarDay_;
		}

		/// <summary>
		/// The day is wrapped without taking ownership. The bool from the C# override goes straight
		/// back to Java as the JNI boolean.
		/// </summary>
		static bool n_IsDayEnabled_Lcom_dorberel_materialcalendarview_CalendarDay_ (IntPtr jnienv, IntPtr native__this, IntPtr native_day)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var day = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_day, JniHandleOwnership.DoNotTransfer);
			return __this.IsDayEnabled (day);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='isDayEnabled' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.CalendarDay']]"
		[Register ("isDayEnabled", "(Lcom/dorberel/materialcalendarview/CalendarDay;)Z", "GetIsDayEnabled_Lcom_dorberel_materialcalendarview_CalendarDay_Handler")]
		protected abstract bool IsDayEnabled (global::DorbeRel.MaterialCalendarViewLib.CalendarDay day);

		static Delegate cb_onClick_Landroid_view_View_;
		static Delegate GetOnClick_Landroid_view_View_Handler ()
		{
			if (cb_onClick_Landroid_view_View_ == null)
				cb_onClick_Landroid_view_View_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnClick_Landroid_view_View_);
			return cb_onClick_Landroid_view_View_;
		}

		/// <summary>
		/// Android calls onClick on the Java object. For a C# subclass that overrides OnClick, the
		/// call comes through here to the virtual method.
		/// </summary>
		static void n_OnClick_Landroid_view_View_ (IntPtr jnienv, IntPtr native__this, IntPtr native_v)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var v = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_v, JniHandleOwnership.DoNotTransfer);
			__this.OnClick (v);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='onClick' and count(parameter)=1 and parameter[1][@type='android.view.View']]"
		[Register ("onClick", "(Landroid/view/View;)V", "GetOnClick_Landroid_view_View_Handler")]
		public virtual unsafe void OnClick (global::Android.Views.View v)
		{
			const string __id = "onClick.(Landroid/view/View;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null view is sent as a zero handle.
			__args [0] = new JniArgumentValue ((v == null) ? IntPtr.Zero : ((global::Java.Lang.Object) v).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_onLayout_ZIIII;
		static Delegate GetOnLayout_ZIIIIHandler ()
		{
			if (cb_onLayout_ZIIII == null)
				cb_onLayout_ZIIII = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool, int, int, int, int>) n_OnLayout_ZIIII);
			return cb_onLayout_ZIIII;
		}

		/// <summary>
		/// The layout pass from Android reaches a C# override through here, with the flag and the
		/// four edges passed unchanged.
		/// </summary>
		static void n_OnLayout_ZIIII (IntPtr jnienv, IntPtr native__this, bool changed, int left, int top, int right, int bottom)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnLayout (changed, left, top, right, bottom);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='onLayout' and count(parameter)=5 and parameter[1][@type='boolean'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int'] and parameter[5][@type='int']]"
		[Register ("onLayout", "(ZIIII)V", "GetOnLayout_ZIIIIHandler")]
		protected override unsafe void OnLayout (bool changed, int left, int top, int right, int bottom)
		{
			const string __id = "onLayout.(ZIIII)V";
			// Five slots, filled in the (ZIIII) order: the flag, then left, top, right and bottom.
			JniArgumentValue* __args = stackalloc JniArgumentValue [5];
			__args [0] = new JniArgumentValue (changed);
			__args [1] = new JniArgumentValue (left);
			__args [2] = new JniArgumentValue (top);
			__args [3] = new JniArgumentValue (right);
			__args [4] = new JniArgumentValue (bottom);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_onLongClick_Landroid_view_View_;
		static Delegate GetOnLongClick_Landroid_view_View_Handler ()
		{
			if (cb_onLongClick_Landroid_view_View_ == null)
				cb_onLongClick_Landroid_view_View_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_OnLongClick_Landroid_view_View_);
			return cb_onLongClick_Landroid_view_View_;
		}

		/// <summary>
		/// The bool the C# override returns goes back to Android as the listener's result.
		/// </summary>
		static bool n_OnLongClick_Landroid_view_View_ (IntPtr jnienv, IntPtr native__this, IntPtr native_v)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var v = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_v, JniHandleOwnership.DoNotTransfer);
			return __this.OnLongClick (v);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='onLongClick' and count(parameter)=1 and parameter[1][@type='android.view.View']]"
		[Register ("onLongClick", "(Landroid/view/View;)Z", "GetOnLongClick_Landroid_view_View_Handler")]
		public virtual unsafe bool OnLongClick (global::Android.Views.View v)
		{
			const string __id = "onLongClick.(Landroid/view/View;)Z";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((v == null) ? IntPtr.Zero : ((global::Java.Lang.Object) v).Handle);
			return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
		}

		static Delegate cb_resetAndGetWorkingCalendar;
		static Delegate GetResetAndGetWorkingCalendarHandler ()
		{
			if (cb_resetAndGetWorkingCalendar == null)
				cb_resetAndGetWorkingCalendar = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_ResetAndGetWorkingCalendar);
			return cb_resetAndGetWorkingCalendar;
		}

		/// <summary>
		/// The Calendar a subclass returns is handed to Java as a new local reference.
		/// </summary>
		static IntPtr n_ResetAndGetWorkingCalendar (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.ResetAndGetWorkingCalendar ());
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='resetAndGetWorkingCalendar' and count(parameter)=0]"
		[Register ("resetAndGetWorkingCalendar", "()Ljava/util/Calendar;", "GetResetAndGetWorkingCalendarHandler")]
		protected virtual unsafe global::Java.Util.Calendar ResetAndGetWorkingCalendar ()
		{
			const string __id = "resetAndGetWorkingCalendar.()Ljava/util/Calendar;";
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Java.Util.Calendar> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_setDateTextAppearance_I;
		static Delegate GetSetDateTextAppearance_IHandler ()
		{
			if (cb_setDateTextAppearance_I == null)
				cb_setDateTextAppearance_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetDateTextAppearance_I);
			return cb_setDateTextAppearance_I;
		}

		/// <summary>
		/// Java's setDateTextAppearance reaches a C# override here, with the int passed unchanged.
		/// </summary>
		static void n_SetDateTextAppearance_I (IntPtr jnienv, IntPtr native__this, int taId)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetDateTextAppearance (taId);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='setDateTextAppearance' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setDateTextAppearance", "(I)V", "GetSetDateTextAppearance_IHandler")]
		public virtual unsafe void SetDateTextAppearance (int taId)
		{
			const string __id = "setDateTextAppearance.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (taId);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_;
		static Delegate GetSetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler ()
		{
			if (cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_ == null)
				cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_);
			return cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_;
		}

		/// <summary>
		/// The formatter from Java is wrapped as the C# interface without taking ownership.
		/// </summary>
		static void n_SetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_ (IntPtr jnienv, IntPtr native__this, IntPtr native_formatter)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var formatter = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter> (native_formatter, JniHandleOwnership.DoNotTransfer);
			__this.SetDayFormatter (formatter);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='setDayFormatter' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.format.DayFormatter']]"
		[Register ("setDayFormatter", "(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V", "GetSetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler")]
		public virtual unsafe void SetDayFormatter (global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter formatter)
		{
			const string __id = "setDayFormatter.(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((formatter == null) ? IntPtr.Zero : ((global::Java.Lang.Object) formatter).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_;
		static Delegate GetSetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler ()
		{
			if (cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_ == null)
				cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_);
			return cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_;
		}

		/// <summary>
		/// This uses the same formatter lookup as n_SetDayFormatter but ends in a different C#
		/// method.
		/// </summary>
		static void n_SetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_ (IntPtr jnienv, IntPtr native__this, IntPtr native_formatter)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var formatter = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter> (native_formatter, JniHandleOwnership.DoNotTransfer);
			__this.SetDayFormatterContentDescription (formatter);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='setDayFormatterContentDescription' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.format.DayFormatter']]"
		[Register ("setDayFormatterContentDescription", "(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V", "GetSetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler")]
		public virtual unsafe void SetDayFormatterContentDescription (global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter formatter)
		{
			const string __id = "setDayFormatterContentDescription.(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((formatter == null) ? IntPtr.Zero : ((global::Java.Lang.Object) formatter).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_setMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_;
		static Delegate GetSetMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_Handler ()
		{
			if (cb_setMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
				cb_setMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_);
			return cb_setMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_;
		}

		/// <summary>
		/// The date from Java is wrapped without taking ownership before the override sees it.
		/// </summary>
		static void n_SetMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_ (IntPtr jnienv, IntPtr native__this, IntPtr native_maxDate)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var maxDate = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_maxDate, JniHandleOwnership.DoNotTransfer);
			__this.SetMaximumDate (maxDate);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='setMaximumDate' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.CalendarDay']]"
		[Register ("setMaximumDate", "(Lcom/dorberel/materialcalendarview/CalendarDay;)V", "GetSetMaximumDate_Lcom_dorberel_materialcalendarview_CalendarDay_Handler")]
		public virtual unsafe void SetMaximumDate (global::DorbeRel.MaterialCalendarViewLib.CalendarDay maxDate)
		{
			const string __id = "setMaximumDate.(Lcom/dorberel/materialcalendarview/CalendarDay;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((maxDate == null) ? IntPtr.Zero : maxDate.Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_setMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_;
		static Delegate GetSetMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_Handler ()
		{
			if (cb_setMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
				cb_setMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_);
			return cb_setMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_;
		}

		/// <summary>
		/// This mirrors n_SetMaximumDate for the lower bound.
		/// </summary>
		static void n_SetMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_ (IntPtr jnienv, IntPtr native__this, IntPtr native_minDate)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var minDate = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_minDate, JniHandleOwnership.DoNotTransfer);
			__this.SetMinimumDate (minDate);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='setMinimumDate' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.CalendarDay']]"
		[Register ("setMinimumDate", "(Lcom/dorberel/materialcalendarview/CalendarDay;)V", "GetSetMinimumDate_Lcom_dorberel_materialcalendarview_CalendarDay_Handler")]
		public virtual unsafe void SetMinimumDate (global::DorbeRel.MaterialCalendarViewLib.CalendarDay minDate)
		{
			const string __id = "setMinimumDate.(Lcom/dorberel/materialcalendarview/CalendarDay;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((minDate == null) ? IntPtr.Zero : minDate.Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_setSelectedDates_Ljava_util_Collection_;
		static Delegate GetSetSelectedDates_Ljava_util_Collection_Handler ()
		{
			if (cb_setSelectedDates_Ljava_util_Collection_ == null)
				cb_setSelectedDates_Ljava_util_Collection_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetSelectedDates_Ljava_util_Collection_);
			return cb_setSelectedDates_Ljava_util_Collection_;
		}

		/// <summary>
		/// The Java collection of days is wrapped for C# without taking ownership.
		/// </summary>
		static void n_SetSelectedDates_Ljava_util_Collection_ (IntPtr jnienv, IntPtr native__this, IntPtr native_dates)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var dates = global::Android.Runtime.JavaCollection<global::DorbeRel.MaterialCalendarViewLib.CalendarDay>.FromJniHandle (native_dates, JniHandleOwnership.DoNotTransfer);
			__this.SetSelectedDates (dates);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='setSelectedDates' and count(parameter)=1 and parameter[1][@type='java.util.Collection&lt;com.dorberel.materialcalendarview.CalendarDay&gt;']]"
		[Register ("setSelectedDates", "(Ljava/util/Collection;)V", "GetSetSelectedDates_Ljava_util_Collection_Handler")]
		public virtual unsafe void SetSelectedDates (global::System.Collections.Generic.ICollection<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> dates)
		{
			const string __id = "setSelectedDates.(Ljava/util/Collection;)V";
			IntPtr native_dates = global::Android.Runtime.JavaCollection<global::DorbeRel.MaterialCalendarViewLib.CalendarDay>.ToLocalJniHandle (dates);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_dates);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_dates);
			}
		}

		static Delegate cb_setSelectionColor_I;
		static Delegate GetSetSelectionColor_IHandler ()
		{
			if (cb_setSelectionColor_I == null)
				cb_setSelectionColor_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetSelectionColor_I);
			return cb_setSelectionColor_I;
		}

		/// <summary>
		/// The colour int from Java is passed on unchanged.
		/// </summary>
		static void n_SetSelectionColor_I (IntPtr jnienv, IntPtr native__this, int color)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetSelectionColor (color);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='setSelectionColor' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setSelectionColor", "(I)V", "GetSetSelectionColor_IHandler")]
		public virtual unsafe void SetSelectionColor (int color)
		{
			const string __id = "setSelectionColor.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (color);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_setSelectionEnabled_Z;
		static Delegate GetSetSelectionEnabled_ZHandler ()
		{
			if (cb_setSelectionEnabled_Z == null)
				cb_setSelectionEnabled_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetSelectionEnabled_Z);
			return cb_setSelectionEnabled_Z;
		}

		/// <summary>
		/// Java's setSelectionEnabled reaches a C# override here.
		/// </summary>
		static void n_SetSelectionEnabled_Z (IntPtr jnienv, IntPtr native__this, bool selectionEnabled)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetSelectionEnabled (selectionEnabled);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='setSelectionEnabled' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("setSelectionEnabled", "(Z)V", "GetSetSelectionEnabled_ZHandler")]
		public virtual unsafe void SetSelectionEnabled (bool selectionEnabled)
		{
			const string __id = "setSelectionEnabled.(Z)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (selectionEnabled);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_setShowOtherDates_I;
		static Delegate GetSetShowOtherDates_IHandler ()
		{
			if (cb_setShowOtherDates_I == null)
				cb_setShowOtherDates_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetShowOtherDates_I);
			return cb_setShowOtherDates_I;
		}

		/// <summary>
		/// The flag bits from Java are passed on unchanged.
		/// </summary>
		static void n_SetShowOtherDates_I (IntPtr jnienv, IntPtr native__this, int showFlags)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetShowOtherDates (showFlags);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='setShowOtherDates' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setShowOtherDates", "(I)V", "GetSetShowOtherDates_IHandler")]
		public virtual unsafe void SetShowOtherDates ([global::Android.Runtime.IntDef (Flag = true, Type = "DorbeRel.MaterialCalendarViewLib.MaterialCalendarView", Fields = new string [] {"ShowNone", "ShowAll", "ShowDefaults", "ShowOutOfRange", "ShowOtherMonths", "ShowDecoratedDisabled"})] int showFlags)
		{
			const string __id = "setShowOtherDates.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (showFlags);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_setWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_;
		static Delegate GetSetWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_Handler ()
		{
			if (cb_setWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_ == null)
				cb_setWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_);
			return cb_setWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_;
		}

		/// <summary>
		/// Wraps the Java formatter as IWeekDayFormatter before calling the override.
		/// </summary>
		static void n_SetWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_ (IntPtr jnienv, IntPtr native__this, IntPtr native_formatter)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var formatter = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.IWeekDayFormatter> (native_formatter, JniHandleOwnership.DoNotTransfer);
			__this.SetWeekDayFormatter (formatter);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='setWeekDayFormatter' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.format.WeekDayFormatter']]"
		[Register ("setWeekDayFormatter", "(Lcom/dorberel/materialcalendarview/format/WeekDayFormatter;)V", "GetSetWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_Handler")]
		public virtual unsafe void SetWeekDayFormatter (global::DorbeRel.MaterialCalendarViewLib.Format.IWeekDayFormatter formatter)
		{
			const string __id = "setWeekDayFormatter.(Lcom/dorberel/materialcalendarview/format/WeekDayFormatter;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((formatter == null) ? IntPtr.Zero : ((global::Java.Lang.Object) formatter).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_setWeekDayTextAppearance_I;
		static Delegate GetSetWeekDayTextAppearance_IHandler ()
		{
			if (cb_setWeekDayTextAppearance_I == null)
				cb_setWeekDayTextAppearance_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetWeekDayTextAppearance_I);
			return cb_setWeekDayTextAppearance_I;
		}

		/// <summary>
		/// Java's setWeekDayTextAppearance reaches a C# override here.
		/// </summary>
		static void n_SetWeekDayTextAppearance_I (IntPtr jnienv, IntPtr native__this, int taId)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetWeekDayTextAppearance (taId);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='setWeekDayTextAppearance' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setWeekDayTextAppearance", "(I)V", "GetSetWeekDayTextAppearance_IHandler")]
		public virtual unsafe void SetWeekDayTextAppearance (int taId)
		{
			const string __id = "setWeekDayTextAppearance.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (taId);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_updateUi;
		static Delegate GetUpdateUiHandler ()
		{
			if (cb_updateUi == null)
				cb_updateUi = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_UpdateUi);
			return cb_updateUi;
		}

		/// <summary>
		/// Java's updateUi is routed to the virtual method, so a subclass override runs in its
		/// place.
		/// </summary>
		static void n_UpdateUi (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarPagerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.UpdateUi ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarPagerView']/method[@name='updateUi' and count(parameter)=0]"
		[Register ("updateUi", "()V", "GetUpdateUiHandler")]
		protected virtual unsafe void UpdateUi ()
		{
			const string __id = "updateUi.()V";
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}
	}
}

#pragma warning restore 1591
