/*
 * Wraps a Java object that implements the Experimental annotation so .NET can use it as both
 * IExperimental and IAnnotation. It carries only the four Java annotation methods: annotationType,
 * equals, hashCode and toString. Each has a static n_ callback for calls from Java and an instance
 * method that calls into Java using a method ID cached on first use. Like the other invokers, it
 * keeps a global class reference made in the constructor and freed in Dispose.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DorbeRel.MaterialCalendarViewLib
{
	/// <summary>
	/// Implements IAnnotation as well, since every Java annotation type extends
	/// java.lang.annotation.Annotation.
	/// </summary>
	[Register("com/dorberel/materialcalendarview/Experimental",
		DoNotGenerateAcw = true)]
	internal class IExperimentalInvoker : Java.Lang.Object, IExperimental, Java.Lang.Annotation.IAnnotation
	{
		internal static readonly JniPeerMembers _members = new JniPeerMembers("com/dorberel/materialcalendarview/Experimental", typeof(IExperimentalInvoker));

		private IntPtr class_ref;
		private static Delegate cb_annotationType;
		private IntPtr id_annotationType;
		private static Delegate cb_equals_Ljava_lang_Object_;
		private IntPtr id_equals_Ljava_lang_Object_;
		private static Delegate cb_hashCode;
		private IntPtr id_hashCode;
		private static Delegate cb_toString;
		private IntPtr id_toString;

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

		public static IExperimental GetObject(IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IExperimental>(handle, transfer);
		}

		private static IntPtr Validate(IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
				throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
					JNIEnv.GetClassNameFromInstance(handle), "com.dorberel.materialcalendarview.Experimental"));
			return handle;
		}

		protected override void Dispose(bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef(class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose(disposing);
		}

		public IExperimentalInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
		{
			// Keeps a global reference to the object's class so the cached method IDs stay usable;
			// the temporary local reference is freed right away.
			IntPtr localRef = JNIEnv.GetObjectClass(Handle);
			class_ref = JNIEnv.NewGlobalRef(localRef);
			JNIEnv.DeleteLocalRef(localRef);
		}

		private static Delegate GetAnnotationTypeHandler()
		{
			if (cb_annotationType == null)
				cb_annotationType = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_AnnotationType);
			return cb_annotationType;
		}

		private static IntPtr n_AnnotationType(IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<IExperimental>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The cast selects the IAnnotation member. The resulting Class goes back to Java as a
			// new local reference.
			return JNIEnv.ToLocalJniHandle(((Java.Lang.Annotation.IAnnotation)__this).AnnotationType());
		}

		public Java.Lang.Class AnnotationType()
		{
			if (id_annotationType == IntPtr.Zero)
				id_annotationType = JNIEnv.GetMethodID(class_ref, "annotationType", "()Ljava/lang/Class;");
			// The local reference from CallObjectMethod is handed to the Class wrapper with
			// TransferLocalRef, so it is not left behind.
			return Java.Lang.Object.GetObject<Java.Lang.Class>(JNIEnv.CallObjectMethod(Handle, id_annotationType), JniHandleOwnership.TransferLocalRef);
		}

		private static Delegate GetEquals_Ljava_lang_Object_Handler()
		{
			if (cb_equals_Ljava_lang_Object_ == null)
				cb_equals_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr, bool>)n_Equals_Ljava_lang_Object_);
			return cb_equals_Ljava_lang_Object_;
		}

		private static bool n_Equals_Ljava_lang_Object_(IntPtr jnienv, IntPtr native__this, IntPtr native_obj)
		{
			var __this = Java.Lang.Object.GetObject<IExperimental>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var obj = Java.Lang.Object.GetObject<Java.Lang.Object>(native_obj, JniHandleOwnership.DoNotTransfer);
			// Casting to IAnnotation picks Equals(Java.Lang.Object) rather than
			// System.Object.Equals. The argument is looked up without taking its reference.
			return ((Java.Lang.Annotation.IAnnotation)__this).Equals(obj);
		}

		/// <summary>
		/// Declared with new to hide the inherited Equals. The answer comes from the Java object's
		/// own equals, not from managed identity.
		/// </summary>
		public new unsafe bool Equals(Java.Lang.Object obj)
		{
			if (id_equals_Ljava_lang_Object_ == IntPtr.Zero)
				id_equals_Ljava_lang_Object_ = JNIEnv.GetMethodID(class_ref, "equals", "(Ljava/lang/Object;)Z");
			JValue* __args = stackalloc JValue[1];
			__args[0] = new JValue((obj == null) ? IntPtr.Zero : obj.Handle);
			return JNIEnv.CallBooleanMethod(Handle, id_equals_Ljava_lang_Object_, __args);
		}

		private static Delegate GetGetHashCodeHandler()
		{
			if (cb_hashCode == null)
				cb_hashCode = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, int>)n_GetHashCode);
			return cb_hashCode;
		}

		private static int n_GetHashCode(IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<IExperimental>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return ((Java.Lang.Annotation.IAnnotation)__this).GetHashCode();
		}

		/// <summary>
		/// Also hides the inherited member with new. The value is Java's hashCode for the same
		/// object, just as Equals uses Java's equals.
		/// </summary>
		public new int GetHashCode()
		{
			if (id_hashCode == IntPtr.Zero)
				id_hashCode = JNIEnv.GetMethodID(class_ref, "hashCode", "()I");
			return JNIEnv.CallIntMethod(Handle, id_hashCode);
		}

		private static Delegate GetToStringHandler()
		{
			if (cb_toString == null)
				cb_toString = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_ToString);
			return cb_toString;
		}

		private static IntPtr n_ToString(IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<IExperimental>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// NewString turns the managed text into a Java string and returns it to Java as a
			// local reference.
			return JNIEnv.NewString(((Java.Lang.Annotation.IAnnotation)__this).ToString());
		}

		public new string ToString()
		{
			if (id_toString == IntPtr.Zero)
				id_toString = JNIEnv.GetMethodID(class_ref, "toString", "()Ljava/lang/String;");
			// GetString converts the Java string to a .NET string and, under TransferLocalRef,
			// releases the local reference it was given.
			return JNIEnv.GetString(JNIEnv.CallObjectMethod(Handle, id_toString), JniHandleOwnership.TransferLocalRef);
		}
	}
}
