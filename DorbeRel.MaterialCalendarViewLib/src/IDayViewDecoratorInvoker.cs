/*
 * Wraps a Java object that implements DayViewDecorator so .NET can call ShouldDecorate and
 * Decorate on it. The static n_ callbacks send Java calls to those two methods into a .NET
 * implementation. Like the other invokers, it holds a global reference to the object's class, made
 * in the constructor and freed in Dispose, plus method IDs cached on first use. ShouldDecorate
 * takes a CalendarDay and returns a boolean; Decorate passes a DayViewFacade.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DorbeRel.MaterialCalendarViewLib
{
	/// <summary>
	/// This invoker gets no Java wrapper class; it only stands in for Java objects that already
	/// implement the interface.
	/// </summary>
	[Register("com/dorberel/materialcalendarview/DayViewDecorator",
		DoNotGenerateAcw = true)]
	internal class IDayViewDecoratorInvoker : Java.Lang.Object, IDayViewDecorator
	{
		internal static readonly JniPeerMembers _members = new JniPeerMembers("com/dorberel/materialcalendarview/DayViewDecorator", typeof(IDayViewDecoratorInvoker));

		/// <summary>
		/// Global reference to the wrapped object's runtime class; ThresholdClass returns it and
		/// both method IDs are looked up on it.
		/// </summary>
		private IntPtr class_ref;
		private static Delegate cb_decorate_Lcom_dorberel_materialcalendarview_DayViewFacade_;
		private IntPtr id_decorate_Lcom_dorberel_materialcalendarview_DayViewFacade_;
		private static Delegate cb_shouldDecorate_Lcom_dorberel_materialcalendarview_CalendarDay_;
		private IntPtr id_shouldDecorate_Lcom_dorberel_materialcalendarview_CalendarDay_;

		private static IntPtr java_class_ref
		{
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override JniPeerMembers JniPeerMembers
		{
			get { return _members; }
		}

		protected override IntPtr ThresholdClass
		{
			get { return class_ref; }
		}

		protected override Type ThresholdType
		{
			get { return _members.ManagedPeerType; }
		}

		public static IDayViewDecorator GetObject(IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IDayViewDecorator>(handle, transfer);
		}

		/// <summary>
		/// Called before the base constructor, so a handle of the wrong type fails with
		/// InvalidCastException before any ownership is taken.
		/// </summary>
		private static IntPtr Validate(IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
				throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
					JNIEnv.GetClassNameFromInstance(handle), "com.dorberel.materialcalendarview.DayViewDecorator"));
			return handle;
		}

		protected override void Dispose(bool disposing)
		{
			// Zeroing after deletion makes a repeated Dispose harmless for this reference.
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef(class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose(disposing);
		}

		public IDayViewDecoratorInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
		{
			// The class comes back as a local reference; it is promoted to a global one for use
			// after this frame, then the local one is freed.
			IntPtr localRef = JNIEnv.GetObjectClass(Handle);
			class_ref = JNIEnv.NewGlobalRef(localRef);
			JNIEnv.DeleteLocalRef(localRef);
		}

		private static Delegate GetDecorate_Lcom_dorberel_materialcalendarview_DayViewFacade_Handler()
		{
			if (cb_decorate_Lcom_dorberel_materialcalendarview_DayViewFacade_ == null)
				cb_decorate_Lcom_dorberel_materialcalendarview_DayViewFacade_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_Decorate_Lcom_dorberel_materialcalendarview_DayViewFacade_);
			return cb_decorate_Lcom_dorberel_materialcalendarview_DayViewFacade_;
		}

		private static void n_Decorate_Lcom_dorberel_materialcalendarview_DayViewFacade_(IntPtr jnienv, IntPtr native__this, IntPtr native_view)
		{
			var __this = Java.Lang.Object.GetObject<IDayViewDecorator>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The facade from Java is wrapped without taking its reference, since Java keeps
			// ownership for the length of the call.
			var view = Java.Lang.Object.GetObject<DayViewFacade>(native_view, JniHandleOwnership.DoNotTransfer);
			__this.Decorate(view);
		}

		public unsafe void Decorate(DayViewFacade view)
		{
			if (id_decorate_Lcom_dorberel_materialcalendarview_DayViewFacade_ == IntPtr.Zero)
				id_decorate_Lcom_dorberel_materialcalendarview_DayViewFacade_ = JNIEnv.GetMethodID(class_ref, "decorate", "(Lcom/dorberel/materialcalendarview/DayViewFacade;)V");
			JValue* __args = stackalloc JValue[1];
			// Passes the facade's existing JNI handle, so the Java decorator works on the same
			// object this wrapper points to.
			__args[0] = new JValue((view == null) ? IntPtr.Zero : view.Handle);
			JNIEnv.CallVoidMethod(Handle, id_decorate_Lcom_dorberel_materialcalendarview_DayViewFacade_, __args);
		}

		private static Delegate GetShouldDecorate_Lcom_dorberel_materialcalendarview_CalendarDay_Handler()
		{
			if (cb_shouldDecorate_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
				cb_shouldDecorate_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr, bool>)n_ShouldDecorate_Lcom_dorberel_materialcalendarview_CalendarDay_);
			return cb_shouldDecorate_Lcom_dorberel_materialcalendarview_CalendarDay_;
		}

		private static bool n_ShouldDecorate_Lcom_dorberel_materialcalendarview_CalendarDay_(IntPtr jnienv, IntPtr native__this, IntPtr native_day)
		{
			var __this = Java.Lang.Object.GetObject<IDayViewDecorator>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var day = Java.Lang.Object.GetObject<CalendarDay>(native_day, JniHandleOwnership.DoNotTransfer);
			// The boolean result goes back to Java unchanged as the JNI return value.
			return __this.ShouldDecorate(day);
		}

		public unsafe bool ShouldDecorate(CalendarDay day)
		{
			// Looked up on the first call and cached in this instance for later calls.
			if (id_shouldDecorate_Lcom_dorberel_materialcalendarview_CalendarDay_ == IntPtr.Zero)
				id_shouldDecorate_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNIEnv.GetMethodID(class_ref, "shouldDecorate", "(Lcom/dorberel/materialcalendarview/CalendarDay;)Z");
			JValue* __args = stackalloc JValue[1];
			__args[0] = new JValue((day == null) ? IntPtr.Zero : day.Handle);
			return JNIEnv.CallBooleanMethod(Handle, id_shouldDecorate_Lcom_dorberel_materialcalendarview_CalendarDay_, __args);
		}
	}
}
