/*
 * Lets managed code drive a Java week-paging calendar adapter, and lets Java call back into
 * managed overrides of it. Each member pairs a managed method with a static n_ entry point. The
 * managed method packs its arguments into JNI values and invokes the Java method of the same name
 * through the shared _members table. The n_ entry point is reached from Java through a delegate
 * that is created on first use and cached in a cb_ field. The Register attributes tie each Java
 * name and JNI signature to that handler getter, so the attribute strings, the __id constants and
 * the delegate parameter types must all agree. The nested Weekly type wraps a Java date-range
 * index built from two days and a first day of week, and is queried the same way.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DorbeRel.MaterialCalendarViewLib {
	/// <summary>
	/// Maps this managed type to the Java class with this JNI name. DoNotGenerateAcw means no Java
	/// wrapper class is emitted for this type itself, because the Java class already exists;
	/// managed subclasses still get their own wrapper.
	/// </summary>
	[global::Android.Runtime.Register ("com/dorberel/materialcalendarview/WeekPagerAdapter", DoNotGenerateAcw=true)]
	public class WeekPagerAdapter : global::DorbeRel.MaterialCalendarViewLib.CalendarPagerAdapter {

		/// <summary>
		/// Each cb_ field caches the delegate Java uses to call one overridable member. It stays
		/// null until the runtime first asks for that handler, and the one delegate is then reused
		/// for every instance.
		/// </summary>
		static Delegate cb_getCount;
		static Delegate cb_getShowOtherDates;
		static Delegate cb_setShowOtherDates_I;
		static Delegate cb_isShowWeekDays;
		static Delegate cb_setShowWeekDays_Z;
		static Delegate cb_clearSelections;
		static Delegate cb_createView_I;
		static Delegate cb_destroyItem_Landroid_view_ViewGroup_ILjava_lang_Object_;
		static Delegate cb_getIndexForDay_Lcom_dorberel_materialcalendarview_CalendarDay_;
		static Delegate cb_getItem_I;
		static Delegate cb_getItemPosition_Ljava_lang_Object_;
		static Delegate cb_getPageTitle_I;
		static Delegate cb_indexOf_Lcom_dorberel_materialcalendarview_WeekView_;
		static Delegate cb_instantiateItem_Landroid_view_ViewGroup_I;
		static Delegate cb_invalidateDecorators;
		static Delegate cb_isInstanceOfView_Ljava_lang_Object_;
		static Delegate cb_isViewFromObject_Landroid_view_View_Ljava_lang_Object_;
		static Delegate cb_setDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_Z;
		static Delegate cb_setDateTextAppearance_I;
		static Delegate cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_;
		static Delegate cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_;
		static Delegate cb_setRangeDates_Lcom_dorberel_materialcalendarview_CalendarDay_Lcom_dorberel_materialcalendarview_CalendarDay_;
		static Delegate cb_setSelectionColor_I;
		static Delegate cb_setSelectionEnabled_Z;
		static Delegate cb_setTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_;
		static Delegate cb_setWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_;
		static Delegate cb_setWeekDayTextAppearance_I;

		/// <summary>
		/// Method lookup table for this Java class, keyed by its JNI name. Every invoke below
		/// resolves its method by the __id string, so a mistyped name or signature fails at the
		/// first call and not at build time.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorberel/materialcalendarview/WeekPagerAdapter", typeof (WeekPagerAdapter));

		/// <summary>
		/// Raw JNI handle of the Java class itself, not of an instance, read from the same peer
		/// table.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returns this class's own table rather than the base class's, so invocations look up
		/// methods declared on WeekPagerAdapter.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, tells the runtime which class these members were declared
		/// on. When the object's runtime type is a managed subclass, invokes reach the Java
		/// implementation non-virtually, so a subclass override that calls base does not loop back
		/// into itself.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Managed type registered with _members; it is compared with the instance's runtime type
		/// to pick between virtual and non-virtual dispatch.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java instance that already exists. transfer says whether
		/// this wrapper takes over the passed reference or leaves it with the caller.
		/// </summary>
		protected WeekPagerAdapter (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Creates the Java WeekPagerAdapter for the given calendar view; a null mcv reaches Java
		/// as a null reference.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Lcom/dorberel/materialcalendarview/MaterialCalendarView;)V", "")]
		public unsafe WeekPagerAdapter (global::DorbeRel.MaterialCalendarViewLib.MaterialCalendarView mcv)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Constructor signature: one MaterialCalendarView argument, with V meaning no return
			// value.
			const string __id = "(Lcom/dorberel/materialcalendarview/MaterialCalendarView;)V";

			// Handle is already set when Java created the object first and the runtime is building
			// its managed peer through this constructor; the Java object must then not be created
			// a second time.
			if (Handle != IntPtr.Zero)
				return;

			// One stack slot for the single constructor argument; stackalloc is why the
			// constructor is marked unsafe.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((mcv == null) ? IntPtr.Zero : ((global::Java.Lang.Object) mcv).Handle);
			// Passes GetType() rather than typeof(WeekPagerAdapter), so a managed subclass gets an
			// instance of its own Java wrapper class; the Java constructor body runs later, in
			// FinishCreateInstance.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
			// SetHandle takes ownership of the local reference returned by creation. The handle is
			// set before FinishCreateInstance so that calls the Java constructor makes back into
			// managed code can find this peer.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			// Keeps mcv reachable until the JNI calls return, so the handle copied into __args is
			// not released by a finalizer partway through construction.
			GC.KeepAlive (mcv);
		}

		/// <summary>
		/// Reads the page count from Java getCount on every access; the managed side caches no
		/// value.
		/// </summary>
		public override unsafe int Count {
			[global::Android.Runtime.Register ("getCount", "()I", "GetGetCountHandler")]
			get {
				// The id is the Java method name, a dot, and its JNI signature; "()I" means no
				// parameters and an int result.
				const string __id = "getCount.()I";
				// A method with no arguments passes null in place of an argument array.
				return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
			}
		}

		/// <summary>
		/// The Register attribute on the getter names this method. The runtime calls it while
		/// registering natives, so that Java getCount can reach a managed override.
		/// </summary>
		static Delegate GetGetCountHandler ()
		{
			// JNINativeWrapper.CreateDelegate wraps n_GetCount so that a managed exception thrown
			// during the callback is handed back to Java instead of crossing the JNI boundary
			// unhandled.
			if (cb_getCount == null)
				cb_getCount = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetCount);
			return cb_getCount;
		}

		/// <summary>
		/// Entry point Java calls for getCount. It finds the managed peer for native__this and
		/// returns its Count, so a subclass override of Count answers Java.
		/// </summary>
		static int n_GetCount (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer, because native__this belongs to the JNI call frame and the wrapper
			// must neither delete nor keep that reference.
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Count;
		}

		/// <summary>
		/// Int setting held by the Java object. The getter and setter each cross JNI, and the value
		/// passes through unchanged in both directions.
		/// </summary>
		public override unsafe int ShowOtherDates {
			[global::Android.Runtime.Register ("getShowOtherDates", "()I", "GetGetShowOtherDatesHandler")]
			get {
				const string __id = "getShowOtherDates.()I";
				return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
			}
			[global::Android.Runtime.Register ("setShowOtherDates", "(I)V", "GetSetShowOtherDates_IHandler")]
			set {
				const string __id = "setShowOtherDates.(I)V";
				// One stack slot holds value for "(I)V": one int in, nothing returned.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		static Delegate GetGetShowOtherDatesHandler ()
		{
			if (cb_getShowOtherDates == null)
				cb_getShowOtherDates = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetShowOtherDates);
			return cb_getShowOtherDates;
		}

		/// <summary>
		/// Java-facing getter callback; returning the managed property lets a subclass override of
		/// ShowOtherDates answer Java's getShowOtherDates.
		/// </summary>
		static int n_GetShowOtherDates (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ShowOtherDates;
		}

		static Delegate GetSetShowOtherDates_IHandler ()
		{
			if (cb_setShowOtherDates_I == null)
				cb_setShowOtherDates_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetShowOtherDates_I);
			return cb_setShowOtherDates_I;
		}

		/// <summary>
		/// Setter callback: Java passes the new int as p0, and it is assigned through the managed
		/// property, so any override's setter runs.
		/// </summary>
		static void n_SetShowOtherDates_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ShowOtherDates = p0;
		}

		/// <summary>
		/// Java names the getter isShowWeekDays with signature "()Z". The JNI boolean is mapped to
		/// bool both ways, so the setter sends "(Z)V".
		/// </summary>
		public override unsafe bool ShowWeekDays {
			[global::Android.Runtime.Register ("isShowWeekDays", "()Z", "GetIsShowWeekDaysHandler")]
			get {
				const string __id = "isShowWeekDays.()Z";
				return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
			}
			[global::Android.Runtime.Register ("setShowWeekDays", "(Z)V", "GetSetShowWeekDays_ZHandler")]
			set {
				const string __id = "setShowWeekDays.(Z)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		static Delegate GetIsShowWeekDaysHandler ()
		{
			if (cb_isShowWeekDays == null)
				cb_isShowWeekDays = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsShowWeekDays);
			return cb_isShowWeekDays;
		}

		/// <summary>
		/// Reached when Java calls isShowWeekDays on an instance whose managed type overrides
		/// ShowWeekDays.
		/// </summary>
		static bool n_IsShowWeekDays (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ShowWeekDays;
		}

		static Delegate GetSetShowWeekDays_ZHandler ()
		{
			if (cb_setShowWeekDays_Z == null)
				cb_setShowWeekDays_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetShowWeekDays_Z);
			return cb_setShowWeekDays_Z;
		}

		/// <summary>
		/// Java passes the flag as p0; assigning it to the property sends it through any override
		/// and, by default, back into Java setShowWeekDays.
		/// </summary>
		static void n_SetShowWeekDays_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ShowWeekDays = p0;
		}

		/// <summary>
		/// Forwards to Java clearSelections with no arguments and no result; the managed side holds
		/// no selection state to reset.
		/// </summary>
		[global::Android.Runtime.Register ("clearSelections", "()V", "GetClearSelectionsHandler")]
		public override unsafe void ClearSelections ()
		{
			const string __id = "clearSelections.()V";
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		static Delegate GetClearSelectionsHandler ()
		{
			if (cb_clearSelections == null)
				cb_clearSelections = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ClearSelections);
			return cb_clearSelections;
		}

		/// <summary>
		/// Callback that routes Java clearSelections to the managed ClearSelections, reaching a
		/// subclass override when one exists.
		/// </summary>
		static void n_ClearSelections (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ClearSelections ();
		}

		/// <summary>
		/// Asks Java to build the page view for position. It is protected virtual so a subclass can
		/// supply its own WeekView, which Java then receives through n_CreateView_I.
		/// </summary>
		[global::Android.Runtime.Register ("createView", "(I)Lcom/dorberel/materialcalendarview/WeekView;", "GetCreateView_IHandler")]
		protected virtual unsafe global::DorbeRel.MaterialCalendarViewLib.WeekView CreateView (int position)
		{
			const string __id = "createView.(I)Lcom/dorberel/materialcalendarview/WeekView;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (position);
			// InvokeVirtualObjectMethod returns a JNI object reference; the next line turns it
			// into a managed WeekView.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			// TransferLocalRef lets the returned wrapper take over the local reference from the
			// call; a null Java result comes back as null.
			return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.WeekView> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		static Delegate GetCreateView_IHandler ()
		{
			if (cb_createView_I == null)
				cb_createView_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_CreateView_I);
			return cb_createView_I;
		}

		static IntPtr n_CreateView_I (IntPtr jnienv, IntPtr native__this, int position)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle makes a fresh local reference that Java owns as the return value; a
			// null view is returned as a zero handle.
			return JNIEnv.ToLocalJniHandle (__this.CreateView (position));
		}

		/// <summary>
		/// Part of the ViewPager paging contract: the pager passes its container, the page position
		/// and the key object that InstantiateItem returned for that page.
		/// </summary>
		[global::Android.Runtime.Register ("destroyItem", "(Landroid/view/ViewGroup;ILjava/lang/Object;)V", "GetDestroyItem_Landroid_view_ViewGroup_ILjava_lang_Object_Handler")]
		public override unsafe void DestroyItem (global::Android.Views.ViewGroup container, int position, global::Java.Lang.Object @object)
		{
			const string __id = "destroyItem.(Landroid/view/ViewGroup;ILjava/lang/Object;)V";
			// Three slots in signature order: container, the int position, then the key object.
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue ((container == null) ? IntPtr.Zero : ((global::Java.Lang.Object) container).Handle);
			__args [1] = new JniArgumentValue (position);
			__args [2] = new JniArgumentValue ((@object == null) ? IntPtr.Zero : @object.Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			// Both reference arguments stay reachable until Java has returned, because only their
			// raw handles were copied into __args.
			GC.KeepAlive (container);
			GC.KeepAlive (@object);
		}

		static Delegate GetDestroyItem_Landroid_view_ViewGroup_ILjava_lang_Object_Handler ()
		{
			if (cb_destroyItem_Landroid_view_ViewGroup_ILjava_lang_Object_ == null)
				cb_destroyItem_Landroid_view_ViewGroup_ILjava_lang_Object_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, IntPtr>) n_DestroyItem_Landroid_view_ViewGroup_ILjava_lang_Object_);
			return cb_destroyItem_Landroid_view_ViewGroup_ILjava_lang_Object_;
		}

		static void n_DestroyItem_Landroid_view_ViewGroup_ILjava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_container, int position, IntPtr native__object)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Wraps the Java container and key without taking ownership. An object that already
			// has a managed peer yields that same peer.
			var container = global::Java.Lang.Object.GetObject<global::Android.Views.ViewGroup> (native_container, JniHandleOwnership.DoNotTransfer);
			var @object = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native__object, JniHandleOwnership.DoNotTransfer);
			__this.DestroyItem (container, position, @object);
		}

		/// <summary>
		/// Returns the page index Java works out for day; a null day is sent as a Java null, and
		/// the result is the int Java returns.
		/// </summary>
		[global::Android.Runtime.Register ("getIndexForDay", "(Lcom/dorberel/materialcalendarview/CalendarDay;)I", "GetGetIndexForDay_Lcom_dorberel_materialcalendarview_CalendarDay_Handler")]
		public override unsafe int GetIndexForDay (global::DorbeRel.MaterialCalendarViewLib.CalendarDay day)
		{
			const string __id = "getIndexForDay.(Lcom/dorberel/materialcalendarview/CalendarDay;)I";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((day == null) ? IntPtr.Zero : day.Handle);
			// The result is held in __ret so that GC.KeepAlive can run after the call and before
			// the return.
			int __ret = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
			GC.KeepAlive (day);
			return __ret;
		}

		static Delegate GetGetIndexForDay_Lcom_dorberel_materialcalendarview_CalendarDay_Handler ()
		{
			if (cb_getIndexForDay_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
				cb_getIndexForDay_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int>) n_GetIndexForDay_Lcom_dorberel_materialcalendarview_CalendarDay_);
			return cb_getIndexForDay_Lcom_dorberel_materialcalendarview_CalendarDay_;
		}

		static int n_GetIndexForDay_Lcom_dorberel_materialcalendarview_CalendarDay_ (IntPtr jnienv, IntPtr native__this, IntPtr native_day)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var day = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_day, JniHandleOwnership.DoNotTransfer);
			// Lets a subclass override of GetIndexForDay answer Java's getIndexForDay, with the
			// day wrapped without ownership.
			return __this.GetIndexForDay (day);
		}

		/// <summary>
		/// Returns the CalendarDay that Java associates with the page position, the opposite
		/// direction of GetIndexForDay.
		/// </summary>
		[global::Android.Runtime.Register ("getItem", "(I)Lcom/dorberel/materialcalendarview/CalendarDay;", "GetGetItem_IHandler")]
		public override unsafe global::DorbeRel.MaterialCalendarViewLib.CalendarDay GetItem (int position)
		{
			const string __id = "getItem.(I)Lcom/dorberel/materialcalendarview/CalendarDay;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (position);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			// The local reference returned by Java is handed to the CalendarDay wrapper; a null
			// result becomes null.
			return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		static Delegate GetGetItem_IHandler ()
		{
			if (cb_getItem_I == null)
				cb_getItem_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_GetItem_I);
			return cb_getItem_I;
		}

		static IntPtr n_GetItem_I (IntPtr jnienv, IntPtr native__this, int position)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed result is turned into a new local reference for Java; returning the
			// wrapper's own handle instead would hand Java a reference the wrapper still owns.
			return JNIEnv.ToLocalJniHandle (__this.GetItem (position));
		}

		/// <summary>
		/// The pager calls this with a page's key object to learn whether that page moved or must
		/// be recreated; the int is passed back exactly as Java returns it.
		/// </summary>
		[global::Android.Runtime.Register ("getItemPosition", "(Ljava/lang/Object;)I", "GetGetItemPosition_Ljava_lang_Object_Handler")]
		public override unsafe int GetItemPosition (global::Java.Lang.Object @object)
		{
			const string __id = "getItemPosition.(Ljava/lang/Object;)I";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((@object == null) ? IntPtr.Zero : @object.Handle);
			int __ret = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
			GC.KeepAlive (@object);
			return __ret;
		}

		static Delegate GetGetItemPosition_Ljava_lang_Object_Handler ()
		{
			if (cb_getItemPosition_Ljava_lang_Object_ == null)
				cb_getItemPosition_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int>) n_GetItemPosition_Ljava_lang_Object_);
			return cb_getItemPosition_Ljava_lang_Object_;
		}

		static int n_GetItemPosition_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native__object)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The key is wrapped as a plain Java.Lang.Object, so an override receives the same
			// managed peer that InstantiateItem returned when one exists.
			var @object = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native__object, JniHandleOwnership.DoNotTransfer);
			return __this.GetItemPosition (@object);
		}

		/// <summary>
		/// Registered under Java getPageTitle but named GetPageTitleFormatted, because it returns
		/// an ICharSequence that may carry styling; GetPageTitle below gives the string form.
		/// </summary>
		[global::Android.Runtime.Register ("getPageTitle", "(I)Ljava/lang/CharSequence;", "GetGetPageTitle_IHandler")]
		public override unsafe global::Java.Lang.ICharSequence GetPageTitleFormatted (int position)
		{
			const string __id = "getPageTitle.(I)Ljava/lang/CharSequence;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (position);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<Java.Lang.ICharSequence> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Plain-text convenience form. A null title stays null because of ?., otherwise ToString
		/// reduces styled text to its characters.
		/// </summary>
		public string GetPageTitle (int position)
		{
			return GetPageTitleFormatted (position)?.ToString ();
		}

		static Delegate GetGetPageTitle_IHandler ()
		{
			if (cb_getPageTitle_I == null)
				cb_getPageTitle_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_GetPageTitle_I);
			return cb_getPageTitle_I;
		}

		static IntPtr n_GetPageTitle_I (IntPtr jnienv, IntPtr native__this, int position)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// CharSequence.ToLocalJniHandle turns the managed ICharSequence into a Java
			// CharSequence local reference, which Java receives as the result of getPageTitle.
			return CharSequence.ToLocalJniHandle (__this.GetPageTitleFormatted (position));
		}

		/// <summary>
		/// Asks Java for the position of an existing week view. The WeekView parameter keeps it
		/// apart from Weekly.IndexOf, which takes a CalendarDay and belongs to another Java class.
		/// </summary>
		[global::Android.Runtime.Register ("indexOf", "(Lcom/dorberel/materialcalendarview/WeekView;)I", "GetIndexOf_Lcom_dorberel_materialcalendarview_WeekView_Handler")]
		protected virtual unsafe int IndexOf (global::DorbeRel.MaterialCalendarViewLib.WeekView view)
		{
			const string __id = "indexOf.(Lcom/dorberel/materialcalendarview/WeekView;)I";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((view == null) ? IntPtr.Zero : ((global::Java.Lang.Object) view).Handle);
			// Same pattern as above: call, keep view alive, then return the stored result.
			int __ret = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
			GC.KeepAlive (view);
			return __ret;
		}

		static Delegate GetIndexOf_Lcom_dorberel_materialcalendarview_WeekView_Handler ()
		{
			if (cb_indexOf_Lcom_dorberel_materialcalendarview_WeekView_ == null)
				cb_indexOf_Lcom_dorberel_materialcalendarview_WeekView_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int>) n_IndexOf_Lcom_dorberel_materialcalendarview_WeekView_);
			return cb_indexOf_Lcom_dorberel_materialcalendarview_WeekView_;
		}

		static int n_IndexOf_Lcom_dorberel_materialcalendarview_WeekView_ (IntPtr jnienv, IntPtr native__this, IntPtr native_view)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var view = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.WeekView> (native_view, JniHandleOwnership.DoNotTransfer);
			return __this.IndexOf (view);
		}

		/// <summary>
		/// The pager calls this to create the page at position inside container. The returned
		/// object is the key later passed to IsViewFromObject, GetItemPosition and DestroyItem.
		/// </summary>
		[global::Android.Runtime.Register ("instantiateItem", "(Landroid/view/ViewGroup;I)Ljava/lang/Object;", "GetInstantiateItem_Landroid_view_ViewGroup_IHandler")]
		public override unsafe global::Java.Lang.Object InstantiateItem (global::Android.Views.ViewGroup container, int position)
		{
			const string __id = "instantiateItem.(Landroid/view/ViewGroup;I)Ljava/lang/Object;";
			// Two slots in signature order: the container reference, then the int position.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((container == null) ? IntPtr.Zero : ((global::Java.Lang.Object) container).Handle);
			__args [1] = new JniArgumentValue (position);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			// Read as a plain Java.Lang.Object; if the Java key already has a managed peer, that
			// peer is returned rather than a new wrapper.
			global::Java.Lang.Object __ret = global::Java.Lang.Object.GetObject<Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			GC.KeepAlive (container);
			return __ret;
		}

		static Delegate GetInstantiateItem_Landroid_view_ViewGroup_IHandler ()
		{
			if (cb_instantiateItem_Landroid_view_ViewGroup_I == null)
				cb_instantiateItem_Landroid_view_ViewGroup_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int, IntPtr>) n_InstantiateItem_Landroid_view_ViewGroup_I);
			return cb_instantiateItem_Landroid_view_ViewGroup_I;
		}

		static IntPtr n_InstantiateItem_Landroid_view_ViewGroup_I (IntPtr jnienv, IntPtr native__this, IntPtr native_container, int position)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var container = global::Java.Lang.Object.GetObject<global::Android.Views.ViewGroup> (native_container, JniHandleOwnership.DoNotTransfer);
			// Whatever key an override returns is converted to a local reference for Java, so the
			// pager later passes that same object back.
			return JNIEnv.ToLocalJniHandle (__this.InstantiateItem (container, position));
		}

		/// <summary>
		/// Forwards invalidateDecorators to Java with no arguments and no result.
		/// </summary>
		[global::Android.Runtime.Register ("invalidateDecorators", "()V", "GetInvalidateDecoratorsHandler")]
		public override unsafe void InvalidateDecorators ()
		{
			const string __id = "invalidateDecorators.()V";
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		static Delegate GetInvalidateDecoratorsHandler ()
		{
			if (cb_invalidateDecorators == null)
				cb_invalidateDecorators = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_InvalidateDecorators);
			return cb_invalidateDecorators;
		}

		static void n_InvalidateDecorators (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Callback that lets a subclass override InvalidateDecorators; a base call from that
			// override goes to Java non-virtually.
			__this.InvalidateDecorators ();
		}

		[global::Android.Runtime.Register ("isInstanceOfView", "(Ljava/lang/Object;)Z", "GetIsInstanceOfView_Ljava_lang_Object_Handler")]
		protected override unsafe bool IsInstanceOfView (global::Java.Lang.Object @object)
		{
			const string __id = "isInstanceOfView.(Ljava/lang/Object;)Z";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((@object == null) ? IntPtr.Zero : @object.Handle);
			// The Java boolean result is mapped straight to bool.
			bool __ret = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
			GC.KeepAlive (@object);
			return __ret;
		}

		static Delegate GetIsInstanceOfView_Ljava_lang_Object_Handler ()
		{
			if (cb_isInstanceOfView_Ljava_lang_Object_ == null)
				cb_isInstanceOfView_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_IsInstanceOfView_Ljava_lang_Object_);
			return cb_isInstanceOfView_Ljava_lang_Object_;
		}

		static bool n_IsInstanceOfView_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native__object)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var @object = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native__object, JniHandleOwnership.DoNotTransfer);
			return __this.IsInstanceOfView (@object);
		}

		/// <summary>
		/// The pager uses this check to pair each child view with a key from InstantiateItem. Both
		/// arguments are sent as Java references, null as null.
		/// </summary>
		[global::Android.Runtime.Register ("isViewFromObject", "(Landroid/view/View;Ljava/lang/Object;)Z", "GetIsViewFromObject_Landroid_view_View_Ljava_lang_Object_Handler")]
		public override unsafe bool IsViewFromObject (global::Android.Views.View view, global::Java.Lang.Object @object)
		{
			const string __id = "isViewFromObject.(Landroid/view/View;Ljava/lang/Object;)Z";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((view == null) ? IntPtr.Zero : ((global::Java.Lang.Object) view).Handle);
			__args [1] = new JniArgumentValue ((@object == null) ? IntPtr.Zero : @object.Handle);
			// Two references were copied into __args, so both are kept alive after the call.
			bool __ret = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
			GC.KeepAlive (view);
			GC.KeepAlive (@object);
			return __ret;
		}

		static Delegate GetIsViewFromObject_Landroid_view_View_Ljava_lang_Object_Handler ()
		{
			if (cb_isViewFromObject_Landroid_view_View_Ljava_lang_Object_ == null)
				cb_isViewFromObject_Landroid_view_View_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_IsViewFromObject_Landroid_view_View_Ljava_lang_Object_);
			return cb_isViewFromObject_Landroid_view_View_Ljava_lang_Object_;
		}

		static bool n_IsViewFromObject_Landroid_view_View_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_view, IntPtr native__object)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var view = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_view, JniHandleOwnership.DoNotTransfer);
			var @object = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native__object, JniHandleOwnership.DoNotTransfer);
			return __this.IsViewFromObject (view, @object);
		}

		/// <summary>
		/// Marks or unmarks day on the Java side according to selected; the bool follows the day
		/// reference, matching the trailing Z in the signature.
		/// </summary>
		[global::Android.Runtime.Register ("setDateSelected", "(Lcom/dorberel/materialcalendarview/CalendarDay;Z)V", "GetSetDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_ZHandler")]
		public override unsafe void SetDateSelected (global::DorbeRel.MaterialCalendarViewLib.CalendarDay day, bool selected)
		{
			const string __id = "setDateSelected.(Lcom/dorberel/materialcalendarview/CalendarDay;Z)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((day == null) ? IntPtr.Zero : day.Handle);
			__args [1] = new JniArgumentValue (selected);
			// Only day needs GC.KeepAlive; selected is a value type copied into its slot.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			GC.KeepAlive (day);
		}

		static Delegate GetSetDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_ZHandler ()
		{
			if (cb_setDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_Z == null)
				cb_setDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, bool>) n_SetDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_Z);
			return cb_setDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_Z;
		}

		static void n_SetDateSelected_Lcom_dorberel_materialcalendarview_CalendarDay_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_day, bool selected)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var day = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_day, JniHandleOwnership.DoNotTransfer);
			// Java hands over a day reference and a boolean; the day is wrapped without ownership
			// and both go to the managed method, so an override sees them.
			__this.SetDateSelected (day, selected);
		}

		/// <summary>
		/// Sends taId to Java unchanged as a single int; no check of the value is made here.
		/// </summary>
		[global::Android.Runtime.Register ("setDateTextAppearance", "(I)V", "GetSetDateTextAppearance_IHandler")]
		public override unsafe void SetDateTextAppearance (int taId)
		{
			const string __id = "setDateTextAppearance.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (taId);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate GetSetDateTextAppearance_IHandler ()
		{
			if (cb_setDateTextAppearance_I == null)
				cb_setDateTextAppearance_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetDateTextAppearance_I);
			return cb_setDateTextAppearance_I;
		}

		static void n_SetDateTextAppearance_I (IntPtr jnienv, IntPtr native__this, int taId)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Routes Java setDateTextAppearance to a managed override with the same int.
			__this.SetDateTextAppearance (taId);
		}

		/// <summary>
		/// The formatter is an interface, so it is cast to Java.Lang.Object to reach its handle; a
		/// managed implementation that does not derive from Java.Lang.Object makes this cast throw
		/// InvalidCastException.
		/// </summary>
		[global::Android.Runtime.Register ("setDayFormatter", "(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V", "GetSetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler")]
		public override unsafe void SetDayFormatter (global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter formatter)
		{
			const string __id = "setDayFormatter.(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((formatter == null) ? IntPtr.Zero : ((global::Java.Lang.Object) formatter).Handle);
			// A null formatter reaches Java as null; whether that restores a default is decided in
			// Java.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			GC.KeepAlive (formatter);
		}

		static Delegate GetSetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler ()
		{
			if (cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_ == null)
				cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_);
			return cb_setDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_;
		}

		static void n_SetDayFormatter_Lcom_dorberel_materialcalendarview_format_DayFormatter_ (IntPtr jnienv, IntPtr native__this, IntPtr native_formatter)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// GetObject with the interface type gives a managed IDayFormatter view of the Java
			// formatter passed in.
			var formatter = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter> (native_formatter, JniHandleOwnership.DoNotTransfer);
			__this.SetDayFormatter (formatter);
		}

		/// <summary>
		/// Same marshaling as SetDayFormatter, sent to Java setDayFormatterContentDescription
		/// instead.
		/// </summary>
		[global::Android.Runtime.Register ("setDayFormatterContentDescription", "(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V", "GetSetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler")]
		public override unsafe void SetDayFormatterContentDescription (global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter formatter)
		{
			const string __id = "setDayFormatterContentDescription.(Lcom/dorberel/materialcalendarview/format/DayFormatter;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((formatter == null) ? IntPtr.Zero : ((global::Java.Lang.Object) formatter).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			// Keeps the formatter's managed peer alive until the Java call has read its handle.
			GC.KeepAlive (formatter);
		}

		static Delegate GetSetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_Handler ()
		{
			if (cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_ == null)
				cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_);
			return cb_setDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_;
		}

		static void n_SetDayFormatterContentDescription_Lcom_dorberel_materialcalendarview_format_DayFormatter_ (IntPtr jnienv, IntPtr native__this, IntPtr native_formatter)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var formatter = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.IDayFormatter> (native_formatter, JniHandleOwnership.DoNotTransfer);
			__this.SetDayFormatterContentDescription (formatter);
		}

		/// <summary>
		/// Sends min then max in that order, matching the two CalendarDay slots of the signature.
		/// Either may be null and is passed as a Java null; Java decides what that means.
		/// </summary>
		[global::Android.Runtime.Register ("setRangeDates", "(Lcom/dorberel/materialcalendarview/CalendarDay;Lcom/dorberel/materialcalendarview/CalendarDay;)V", "GetSetRangeDates_Lcom_dorberel_materialcalendarview_CalendarDay_Lcom_dorberel_materialcalendarview_CalendarDay_Handler")]
		public override unsafe void SetRangeDates (global::DorbeRel.MaterialCalendarViewLib.CalendarDay min, global::DorbeRel.MaterialCalendarViewLib.CalendarDay max)
		{
			const string __id = "setRangeDates.(Lcom/dorberel/materialcalendarview/CalendarDay;Lcom/dorberel/materialcalendarview/CalendarDay;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((min == null) ? IntPtr.Zero : min.Handle);
			__args [1] = new JniArgumentValue ((max == null) ? IntPtr.Zero : max.Handle);
			// Both days stay reachable until after the call, because their handles were copied
			// into the argument slots.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			GC.KeepAlive (min);
			GC.KeepAlive (max);
		}

		static Delegate GetSetRangeDates_Lcom_dorberel_materialcalendarview_CalendarDay_Lcom_dorberel_materialcalendarview_CalendarDay_Handler ()
		{
			if (cb_setRangeDates_Lcom_dorberel_materialcalendarview_CalendarDay_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
				cb_setRangeDates_Lcom_dorberel_materialcalendarview_CalendarDay_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetRangeDates_Lcom_dorberel_materialcalendarview_CalendarDay_Lcom_dorberel_materialcalendarview_CalendarDay_);
			return cb_setRangeDates_Lcom_dorberel_materialcalendarview_CalendarDay_Lcom_dorberel_materialcalendarview_CalendarDay_;
		}

		static void n_SetRangeDates_Lcom_dorberel_materialcalendarview_CalendarDay_Lcom_dorberel_materialcalendarview_CalendarDay_ (IntPtr jnienv, IntPtr native__this, IntPtr native_min, IntPtr native_max)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var min = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_min, JniHandleOwnership.DoNotTransfer);
			var max = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_max, JniHandleOwnership.DoNotTransfer);
			// Java's two CalendarDay references are wrapped separately and passed in the same
			// order, so an override receives min before max.
			__this.SetRangeDates (min, max);
		}

		/// <summary>
		/// The int color is passed to Java bit for bit; no managed color type is converted here.
		/// </summary>
		[global::Android.Runtime.Register ("setSelectionColor", "(I)V", "GetSetSelectionColor_IHandler")]
		public override unsafe void SetSelectionColor (int color)
		{
			const string __id = "setSelectionColor.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (color);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate GetSetSelectionColor_IHandler ()
		{
			if (cb_setSelectionColor_I == null)
				cb_setSelectionColor_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetSelectionColor_I);
			return cb_setSelectionColor_I;
		}

		static void n_SetSelectionColor_I (IntPtr jnienv, IntPtr native__this, int color)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetSelectionColor (color);
		}

		/// <summary>
		/// Sends the flag to Java setSelectionEnabled as a JNI boolean.
		/// </summary>
		[global::Android.Runtime.Register ("setSelectionEnabled", "(Z)V", "GetSetSelectionEnabled_ZHandler")]
		public override unsafe void SetSelectionEnabled (bool enabled)
		{
			const string __id = "setSelectionEnabled.(Z)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (enabled);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate GetSetSelectionEnabled_ZHandler ()
		{
			if (cb_setSelectionEnabled_Z == null)
				cb_setSelectionEnabled_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetSelectionEnabled_Z);
			return cb_setSelectionEnabled_Z;
		}

		static void n_SetSelectionEnabled_Z (IntPtr jnienv, IntPtr native__this, bool enabled)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Routes Java's flag to a managed override of SetSelectionEnabled.
			__this.SetSelectionEnabled (enabled);
		}

		/// <summary>
		/// Same interface-to-handle pattern as SetDayFormatter, with an ITitleFormatter sent to
		/// Java setTitleFormatter.
		/// </summary>
		[global::Android.Runtime.Register ("setTitleFormatter", "(Lcom/dorberel/materialcalendarview/format/TitleFormatter;)V", "GetSetTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_Handler")]
		public override unsafe void SetTitleFormatter (global::DorbeRel.MaterialCalendarViewLib.Format.ITitleFormatter titleFormatter)
		{
			const string __id = "setTitleFormatter.(Lcom/dorberel/materialcalendarview/format/TitleFormatter;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((titleFormatter == null) ? IntPtr.Zero : ((global::Java.Lang.Object) titleFormatter).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			// Keeps titleFormatter alive until the Java call has used its handle.
			GC.KeepAlive (titleFormatter);
		}

		static Delegate GetSetTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_Handler ()
		{
			if (cb_setTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_ == null)
				cb_setTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_);
			return cb_setTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_;
		}

		static void n_SetTitleFormatter_Lcom_dorberel_materialcalendarview_format_TitleFormatter_ (IntPtr jnienv, IntPtr native__this, IntPtr native_titleFormatter)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var titleFormatter = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.ITitleFormatter> (native_titleFormatter, JniHandleOwnership.DoNotTransfer);
			__this.SetTitleFormatter (titleFormatter);
		}

		/// <summary>
		/// Sends an IWeekDayFormatter to Java setWeekDayFormatter. The cast to Java.Lang.Object has
		/// the same requirement as for the day formatter.
		/// </summary>
		[global::Android.Runtime.Register ("setWeekDayFormatter", "(Lcom/dorberel/materialcalendarview/format/WeekDayFormatter;)V", "GetSetWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_Handler")]
		public override unsafe void SetWeekDayFormatter (global::DorbeRel.MaterialCalendarViewLib.Format.IWeekDayFormatter formatter)
		{
			const string __id = "setWeekDayFormatter.(Lcom/dorberel/materialcalendarview/format/WeekDayFormatter;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((formatter == null) ? IntPtr.Zero : ((global::Java.Lang.Object) formatter).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			// Holds the formatter's managed peer until Java has returned.
			GC.KeepAlive (formatter);
		}

		static Delegate GetSetWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_Handler ()
		{
			if (cb_setWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_ == null)
				cb_setWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_);
			return cb_setWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_;
		}

		static void n_SetWeekDayFormatter_Lcom_dorberel_materialcalendarview_format_WeekDayFormatter_ (IntPtr jnienv, IntPtr native__this, IntPtr native_formatter)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var formatter = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.Format.IWeekDayFormatter> (native_formatter, JniHandleOwnership.DoNotTransfer);
			__this.SetWeekDayFormatter (formatter);
		}

		/// <summary>
		/// Forwards taId as one int to Java setWeekDayTextAppearance, unchanged.
		/// </summary>
		[global::Android.Runtime.Register ("setWeekDayTextAppearance", "(I)V", "GetSetWeekDayTextAppearance_IHandler")]
		public override unsafe void SetWeekDayTextAppearance (int taId)
		{
			const string __id = "setWeekDayTextAppearance.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (taId);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate GetSetWeekDayTextAppearance_IHandler ()
		{
			if (cb_setWeekDayTextAppearance_I == null)
				cb_setWeekDayTextAppearance_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetWeekDayTextAppearance_I);
			return cb_setWeekDayTextAppearance_I;
		}

		static void n_SetWeekDayTextAppearance_I (IntPtr jnienv, IntPtr native__this, int taId)
		{
			var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Java's int arrives as taId and is passed on to the managed method, so an override
			// sees the raw value.
			__this.SetWeekDayTextAppearance (taId);
		}

/// <summary>
/// Nested Java class name, with $ as JNI spells inner classes: WeekPagerAdapter$Weekly.
/// </summary>
[global::Android.Runtime.Register ("com/dorberel/materialcalendarview/WeekPagerAdapter$Weekly", DoNotGenerateAcw=true)]
public class Weekly : global::Java.Lang.Object, global::DorbeRel.MaterialCalendarViewLib.IDateRangeIndex, global::Android.Runtime.IJavaObject, global::System.IDisposable {
	/// <summary>
	/// Callback delegate caches for Weekly's three overridable members, filled lazily like those of
	/// the outer class.
	/// </summary>
	static Delegate cb_getCount;
	static Delegate cb_getItem_I;
	static Delegate cb_indexOf_Lcom_dorberel_materialcalendarview_CalendarDay_;

	/// <summary>
	/// new hides the table inherited from Java.Lang.Object, so every call below resolves on the
	/// $Weekly class and not on java.lang.Object.
	/// </summary>
	internal static new readonly JniPeerMembers _members = new XAPeerMembers ("com/dorberel/materialcalendarview/WeekPagerAdapter$Weekly", typeof (Weekly));

	/// <summary>
	/// Creates the Java index from min, max and firstDayOfWeek, in that argument order. Either day
	/// may be null and is then passed as a Java null.
	/// </summary>
	[Register (".ctor", "(Lcom/dorberel/materialcalendarview/CalendarDay;Lcom/dorberel/materialcalendarview/CalendarDay;I)V", "")]
	public unsafe Weekly (global::DorbeRel.MaterialCalendarViewLib.CalendarDay min, global::DorbeRel.MaterialCalendarViewLib.CalendarDay max, int firstDayOfWeek)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
	{
		// Skips creation when the runtime is activating a managed peer for a Weekly that Java
		// already made.
		if (Handle != IntPtr.Zero)
			return;

		// Two CalendarDay references then an int, with no return value; the same string is passed
		// to both creation steps.
		const string signature = "(Lcom/dorberel/materialcalendarview/CalendarDay;Lcom/dorberel/materialcalendarview/CalendarDay;I)V";
		JniArgumentValue* __args = stackalloc JniArgumentValue [3];
		__args [0] = new JniArgumentValue ((min == null) ? IntPtr.Zero : min.Handle);
		__args [1] = new JniArgumentValue ((max == null) ? IntPtr.Zero : max.Handle);
		__args [2] = new JniArgumentValue (firstDayOfWeek);
		// GetType() lets a managed subclass of Weekly be created as its own Java wrapper class.
		var __r = _members.InstanceMethods.StartCreateInstance (signature, GetType (), __args);
		SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
		_members.InstanceMethods.FinishCreateInstance (signature, this, __args);
		// firstDayOfWeek is an int copied into its slot, so only the two day references need
		// GC.KeepAlive.
		GC.KeepAlive (min);
		GC.KeepAlive (max);
	}

	/// <summary>
	/// new hides the inherited class_ref and returns the handle of the $Weekly class.
	/// </summary>
	internal static new IntPtr class_ref {
		get {
			return _members.JniPeerType.PeerReference.Handle;
		}
	}

	/// <summary>
	/// Makes the runtime use Weekly's own table for member lookup.
	/// </summary>
	public override global::Java.Interop.JniPeerMembers JniPeerMembers {
		get { return _members; }
	}

	/// <summary>
	/// Identifies $Weekly as the declaring class, so a managed subclass's base calls go to Java
	/// non-virtually.
	/// </summary>
	protected override IntPtr ThresholdClass {
		get { return _members.JniPeerType.PeerReference.Handle; }
	}

	protected override global::System.Type ThresholdType {
		get { return _members.ManagedPeerType; }
	}

	/// <summary>
	/// Wraps an existing Java Weekly; the runtime uses it when Java returns a Weekly that has no
	/// managed peer yet.
	/// </summary>
	protected Weekly (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

	/// <summary>
	/// virtual rather than override, since Weekly derives directly from Java.Lang.Object; a
	/// subclass override is reached from Java through n_GetCount.
	/// </summary>
	public virtual unsafe int Count {
		[Register ("getCount", "()I", "GetGetCountHandler")]
		get {
			const string __id = "getCount.()I";
			// Asks Java getCount on each read; the managed side stores nothing.
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
		}
	}

	static Delegate GetGetCountHandler ()
	{
		if (cb_getCount == null)
			cb_getCount = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetCount);
		return cb_getCount;
	}

	static int n_GetCount (IntPtr jnienv, IntPtr native__this)
	{
		var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter.Weekly> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		// Returns the managed Count, so a subclass override answers Java's getCount on this index.
		return __this.Count;
	}

	/// <summary>
	/// Maps a position to its CalendarDay in Java; IndexOf below goes the other way, from a day to
	/// a position.
	/// </summary>
	[Register ("getItem", "(I)Lcom/dorberel/materialcalendarview/CalendarDay;", "GetGetItem_IHandler")]
	public virtual unsafe global::DorbeRel.MaterialCalendarViewLib.CalendarDay GetItem (int position)
	{
		const string __id = "getItem.(I)Lcom/dorberel/materialcalendarview/CalendarDay;";
		JniArgumentValue* __args = stackalloc JniArgumentValue [1];
		__args [0] = new JniArgumentValue (position);
		var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
		// The returned local reference is taken over by the CalendarDay wrapper; a null Java
		// result becomes null.
		return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
	}

	static Delegate GetGetItem_IHandler ()
	{
		if (cb_getItem_I == null)
			cb_getItem_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_GetItem_I);
		return cb_getItem_I;
	}

	static IntPtr n_GetItem_I (IntPtr jnienv, IntPtr native__this, int position)
	{
		var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter.Weekly> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		// Converts the managed CalendarDay into a new local reference for Java, with a zero handle
		// for null.
		return JNIEnv.ToLocalJniHandle (__this.GetItem (position));
	}

	/// <summary>
	/// Returns the position Java gives for day; a null day is sent as a Java null.
	/// </summary>
	[Register ("indexOf", "(Lcom/dorberel/materialcalendarview/CalendarDay;)I", "GetIndexOf_Lcom_dorberel_materialcalendarview_CalendarDay_Handler")]
	public virtual unsafe int IndexOf (global::DorbeRel.MaterialCalendarViewLib.CalendarDay day)
	{
		const string __id = "indexOf.(Lcom/dorberel/materialcalendarview/CalendarDay;)I";
		JniArgumentValue* __args = stackalloc JniArgumentValue [1];
		__args [0] = new JniArgumentValue ((day == null) ? IntPtr.Zero : day.Handle);
		// The result is kept in __ret so that day stays alive until the call has finished.
		int __ret = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
		GC.KeepAlive (day);
		return __ret;
	}

	static Delegate GetIndexOf_Lcom_dorberel_materialcalendarview_CalendarDay_Handler ()
	{
		if (cb_indexOf_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
			cb_indexOf_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int>) n_IndexOf_Lcom_dorberel_materialcalendarview_CalendarDay_);
		return cb_indexOf_Lcom_dorberel_materialcalendarview_CalendarDay_;
	}

	static int n_IndexOf_Lcom_dorberel_materialcalendarview_CalendarDay_ (IntPtr jnienv, IntPtr native__this, IntPtr native_day)
	{
		var __this = global::Java.Lang.Object.GetObject<DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter.Weekly> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
		var day = global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (native_day, JniHandleOwnership.DoNotTransfer);
		// Lets a subclass override of IndexOf answer Java's indexOf for this index, with the day
		// wrapped without ownership.
		return __this.IndexOf (day);
	}

}
	}
}
