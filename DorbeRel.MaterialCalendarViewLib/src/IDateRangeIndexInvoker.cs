/*
 * Wraps a Java object that implements DateRangeIndex so .NET code can use it as IDateRangeIndex.
 * The constructor checks the object's type and keeps a global reference to its runtime class.
 * Count, GetItem and IndexOf look up their Java method IDs on that class on first use and cache
 * them per instance. The static n_ callbacks carry calls the other way, from Java into a .NET
 * implementation. Dispose releases the class reference.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DorbeRel.MaterialCalendarViewLib
{
	[Register("com/dorberel/materialcalendarview/DateRangeIndex",
		DoNotGenerateAcw = true)]
	internal class IDateRangeIndexInvoker : Java.Lang.Object, IDateRangeIndex
	{
		/// <summary>
		/// Member table for the interface itself; java_class_ref is taken from it, and Validate
		/// checks instances against it.
		/// </summary>
		internal static readonly JniPeerMembers _members = new JniPeerMembers("com/dorberel/materialcalendarview/DateRangeIndex", typeof(IDateRangeIndexInvoker));

		/// <summary>
		/// Global reference to the wrapped object's own class, not to the interface; ThresholdClass
		/// returns it and method IDs are looked up on it.
		/// </summary>
		private IntPtr class_ref;
		private static Delegate cb_getCount;
		private IntPtr id_getCount;
		private static Delegate cb_getItem_I;
		private IntPtr id_getItem_I;
		private static Delegate cb_indexOf_Lcom_dorberel_materialcalendarview_CalendarDay_;
		private IntPtr id_indexOf_Lcom_dorberel_materialcalendarview_CalendarDay_;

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

		/// <summary>
		/// Turns a JNI handle into an IDateRangeIndex through the runtime's peer lookup; transfer
		/// decides whether the caller's reference is handed over.
		/// </summary>
		public static IDateRangeIndex GetObject(IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IDateRangeIndex>(handle, transfer);
		}

		/// <summary>
		/// Runs inside the base-constructor call, so an object of the wrong type throws
		/// InvalidCastException before this wrapper takes the handle.
		/// </summary>
		private static IntPtr Validate(IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
				throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
					JNIEnv.GetClassNameFromInstance(handle), "com.dorberel.materialcalendarview.DateRangeIndex"));
			return handle;
		}

		protected override void Dispose(bool disposing)
		{
			// The field is zeroed after deletion so a second Dispose does not delete the reference
			// twice.
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef(class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose(disposing);
		}

		public IDateRangeIndexInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
		{
			// GetObjectClass gives a local reference that is only valid in the current JNI frame.
			// It is promoted to a global one so later calls can use it, and the local one is freed
			// at once.
			IntPtr localRef = JNIEnv.GetObjectClass(Handle);
			class_ref = JNIEnv.NewGlobalRef(localRef);
			JNIEnv.DeleteLocalRef(localRef);
		}

		private static Delegate GetGetCountHandler()
		{
			if (cb_getCount == null)
				cb_getCount = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, int>)n_GetCount);
			return cb_getCount;
		}

		private static int n_GetCount(IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<IDateRangeIndex>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Count;
		}

		public int Count
		{
			get
			{
				// The method ID is found once and reused; it stays valid while class_ref holds the
				// class.
				if (id_getCount == IntPtr.Zero)
					id_getCount = JNIEnv.GetMethodID(class_ref, "getCount", "()I");
				return JNIEnv.CallIntMethod(Handle, id_getCount);
			}
		}

		private static Delegate GetGetItem_IHandler()
		{
			if (cb_getItem_I == null)
				cb_getItem_I = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, int, IntPtr>)n_GetItem_I);
			return cb_getItem_I;
		}

		private static IntPtr n_GetItem_I(IntPtr jnienv, IntPtr native__this, int position)
		{
			var __this = Java.Lang.Object.GetObject<IDateRangeIndex>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The CalendarDay goes back to Java as a new local reference, which Java then owns.
			return JNIEnv.ToLocalJniHandle(__this.GetItem(position));
		}

		public unsafe CalendarDay GetItem(int position)
		{
			if (id_getItem_I == IntPtr.Zero)
				id_getItem_I = JNIEnv.GetMethodID(class_ref, "getItem", "(I)Lcom/dorberel/materialcalendarview/CalendarDay;");
			JValue* __args = stackalloc JValue[1];
			__args[0] = new JValue(position);
			// TransferLocalRef lets the CalendarDay wrapper take over the local reference Java
			// returned, so it is not leaked.
			return Java.Lang.Object.GetObject<CalendarDay>(JNIEnv.CallObjectMethod(Handle, id_getItem_I, __args), JniHandleOwnership.TransferLocalRef);
		}

		private static Delegate GetIndexOf_Lcom_dorberel_materialcalendarview_CalendarDay_Handler()
		{
			if (cb_indexOf_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
				cb_indexOf_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr, int>)n_IndexOf_Lcom_dorberel_materialcalendarview_CalendarDay_);
			return cb_indexOf_Lcom_dorberel_materialcalendarview_CalendarDay_;
		}

		private static int n_IndexOf_Lcom_dorberel_materialcalendarview_CalendarDay_(IntPtr jnienv, IntPtr native__this, IntPtr native_day)
		{
			var __this = Java.Lang.Object.GetObject<IDateRangeIndex>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var day = Java.Lang.Object.GetObject<CalendarDay>(native_day, JniHandleOwnership.DoNotTransfer);
			return __this.IndexOf(day);
		}

		public unsafe int IndexOf(CalendarDay day)
		{
			if (id_indexOf_Lcom_dorberel_materialcalendarview_CalendarDay_ == IntPtr.Zero)
				id_indexOf_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNIEnv.GetMethodID(class_ref, "indexOf", "(Lcom/dorberel/materialcalendarview/CalendarDay;)I");
			JValue* __args = stackalloc JValue[1];
			// A null day is sent to Java as null.
			__args[0] = new JValue((day == null) ? IntPtr.Zero : day.Handle);
			return JNIEnv.CallIntMethod(Handle, id_indexOf_Lcom_dorberel_materialcalendarview_CalendarDay_, __args);
		}
	}
}
