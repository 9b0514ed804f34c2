/*
 * Binds a Java class that stands for one calendar day cell, so .NET code can add a span, set
 * background and selection drawables, and turn days on or off. Each public method packs its
 * arguments into JNI values and calls the Java method through the shared _members table. Java can
 * also call back the other way: the static cb_ delegates and n_ callbacks send Java calls into a
 * .NET subclass's override. The nested Span class wraps its own Java class, and its public
 * constructor builds a new Java Span around a given object.
 */
using System;
using Android.Graphics.Drawables;
using Android.Runtime;
using Java.Interop;

namespace DorbeRel.MaterialCalendarViewLib
{
	/// <summary>
	/// Binds a Java class that already exists; DoNotGenerateAcw stops a Java wrapper class being
	/// made for this type itself, though .NET subclasses still get one.
	/// </summary>
	[Register("com/dorberel/materialcalendarview/DayViewFacade", DoNotGenerateAcw = true)]
	public class DayViewFacade : Java.Lang.Object
	{
		/// <summary>
		/// Shared JNI lookup table for the Java class. Every Invoke call below finds its method by
		/// a "name.signature" string through this cache, so those strings must match the Java
		/// declarations exactly.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers("com/dorberel/materialcalendarview/DayViewFacade", typeof(DayViewFacade));

		/// <summary>
		/// Connector delegates are made once, on first request. Keeping them in statics keeps the
		/// marshalled callbacks reachable while Java may still call them.
		/// </summary>
		private static Delegate cb_addSpan_Ljava_lang_Object_;
		private static Delegate cb_areDaysDisabled;
		private static Delegate cb_setBackgroundDrawable_Landroid_graphics_drawable_Drawable_;
		private static Delegate cb_setDaysDisabled_Z;
		private static Delegate cb_setSelectionDrawable_Landroid_graphics_drawable_Drawable_;

		internal static IntPtr class_ref
		{
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override JniPeerMembers JniPeerMembers
		{
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType mark this binding's Java class and managed type. This
		/// lets a call made on a .NET subclass reach the Java implementation instead of looping
		/// back into a managed override.
		/// </summary>
		protected override IntPtr ThresholdClass
		{
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override Type ThresholdType
		{
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The runtime uses this constructor to wrap an existing Java object; transfer says whether
		/// this wrapper takes over the JNI reference.
		/// </summary>
		protected DayViewFacade(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Named in AddSpan's Register attribute. The runtime asks it for the delegate that binds
		/// Java's addSpan to n_AddSpan when a .NET subclass overrides the method.
		/// </summary>
		private static Delegate GetAddSpan_Ljava_lang_Object_Handler()
		{
			if (cb_addSpan_Ljava_lang_Object_ == null)
				cb_addSpan_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_AddSpan_Ljava_lang_Object_);
			return cb_addSpan_Ljava_lang_Object_;
		}

		/// <summary>
		/// Entry point from Java. Both handles are looked up without taking ownership because Java
		/// still holds the references. The call then goes to AddSpan, which may be overridden.
		/// </summary>
		private static void n_AddSpan_Ljava_lang_Object_(IntPtr jnienv, IntPtr native__this, IntPtr native_span)
		{
			var __this = Java.Lang.Object.GetObject<DayViewFacade>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var span = Java.Lang.Object.GetObject<Java.Lang.Object>(native_span, JniHandleOwnership.DoNotTransfer);
			__this.AddSpan(span);
		}

		[Register("addSpan", "(Ljava/lang/Object;)V", "GetAddSpan_Ljava_lang_Object_Handler")]
		public virtual unsafe void AddSpan(Java.Lang.Object span)
		{
			// One argument slot on the stack; a null span reaches Java as a null reference.
			JniArgumentValue* __args = stackalloc JniArgumentValue[1];
			__args[0] = new JniArgumentValue((span == null) ? IntPtr.Zero : span.Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod("addSpan.(Ljava/lang/Object;)V", this, __args);
			// Keeps span's managed wrapper reachable until the Java call returns, so its handle
			// stays valid during the call.
			GC.KeepAlive(span);
		}

		private static Delegate GetAreDaysDisabledHandler()
		{
			if (cb_areDaysDisabled == null)
				cb_areDaysDisabled = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, bool>)n_AreDaysDisabled);
			return cb_areDaysDisabled;
		}

		private static bool n_AreDaysDisabled(IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<DayViewFacade>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.AreDaysDisabled();
		}

		[Register("areDaysDisabled", "()Z", "GetAreDaysDisabledHandler")]
		public virtual unsafe bool AreDaysDisabled()
		{
			return _members.InstanceMethods.InvokeVirtualBooleanMethod("areDaysDisabled.()Z", this, null);
		}

		private static Delegate GetSetBackgroundDrawable_Landroid_graphics_drawable_Drawable_Handler()
		{
			if (cb_setBackgroundDrawable_Landroid_graphics_drawable_Drawable_ == null)
				cb_setBackgroundDrawable_Landroid_graphics_drawable_Drawable_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_SetBackgroundDrawable_Landroid_graphics_drawable_Drawable_);
			return cb_setBackgroundDrawable_Landroid_graphics_drawable_Drawable_;
		}

		private static void n_SetBackgroundDrawable_Landroid_graphics_drawable_Drawable_(IntPtr jnienv, IntPtr native__this, IntPtr native_drawable)
		{
			var __this = Java.Lang.Object.GetObject<DayViewFacade>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var drawable = Java.Lang.Object.GetObject<Drawable>(native_drawable, JniHandleOwnership.DoNotTransfer);
			__this.SetBackgroundDrawable(drawable);
		}

		[Register("setBackgroundDrawable", "(Landroid/graphics/drawable/Drawable;)V", "GetSetBackgroundDrawable_Landroid_graphics_drawable_Drawable_Handler")]
		public virtual unsafe void SetBackgroundDrawable(Drawable drawable)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue[1];
			// The cast reads the drawable's JNI handle; a null drawable becomes a Java null.
			__args[0] = new JniArgumentValue((drawable == null) ? IntPtr.Zero : ((Java.Lang.Object)drawable).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod("setBackgroundDrawable.(Landroid/graphics/drawable/Drawable;)V", this, __args);
			GC.KeepAlive(drawable);
		}

		private static Delegate GetSetDaysDisabled_ZHandler()
		{
			if (cb_setDaysDisabled_Z == null)
				cb_setDaysDisabled_Z = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, bool>)n_SetDaysDisabled_Z);
			return cb_setDaysDisabled_Z;
		}

		private static void n_SetDaysDisabled_Z(IntPtr jnienv, IntPtr native__this, bool daysDisabled)
		{
			var __this = Java.Lang.Object.GetObject<DayViewFacade>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetDaysDisabled(daysDisabled);
		}

		[Register("setDaysDisabled", "(Z)V", "GetSetDaysDisabled_ZHandler")]
		public virtual unsafe void SetDaysDisabled(bool daysDisabled)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue[1];
			// The bool goes over as a JNI boolean. No object handle is passed, so nothing needs
			// GC.KeepAlive here.
			__args[0] = new JniArgumentValue(daysDisabled);
			_members.InstanceMethods.InvokeVirtualVoidMethod("setDaysDisabled.(Z)V", this, __args);
		}

		private static Delegate GetSetSelectionDrawable_Landroid_graphics_drawable_Drawable_Handler()
		{
			if (cb_setSelectionDrawable_Landroid_graphics_drawable_Drawable_ == null)
				cb_setSelectionDrawable_Landroid_graphics_drawable_Drawable_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_SetSelectionDrawable_Landroid_graphics_drawable_Drawable_);
			return cb_setSelectionDrawable_Landroid_graphics_drawable_Drawable_;
		}

		private static void n_SetSelectionDrawable_Landroid_graphics_drawable_Drawable_(IntPtr jnienv, IntPtr native__this, IntPtr native_drawable)
		{
			var __this = Java.Lang.Object.GetObject<DayViewFacade>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var drawable = Java.Lang.Object.GetObject<Drawable>(native_drawable, JniHandleOwnership.DoNotTransfer);
			__this.SetSelectionDrawable(drawable);
		}

		[Register("setSelectionDrawable", "(Landroid/graphics/drawable/Drawable;)V", "GetSetSelectionDrawable_Landroid_graphics_drawable_Drawable_Handler")]
		public virtual unsafe void SetSelectionDrawable(Drawable drawable)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue[1];
			__args[0] = new JniArgumentValue((drawable == null) ? IntPtr.Zero : ((Java.Lang.Object)drawable).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod("setSelectionDrawable.(Landroid/graphics/drawable/Drawable;)V", this, __args);
			GC.KeepAlive(drawable);
		}

		/// <summary>
		/// Binds the nested Java class DayViewFacade$Span the same way as the outer class, with its
		/// own member table.
		/// </summary>
		[Register("com/dorberel/materialcalendarview/DayViewFacade$Span", DoNotGenerateAcw = true)]
		public class Span : Java.Lang.Object
		{
			internal static readonly JniPeerMembers _members = new XAPeerMembers("com/dorberel/materialcalendarview/DayViewFacade$Span", typeof(Span));

			internal static IntPtr class_ref
			{
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			public override JniPeerMembers JniPeerMembers
			{
				get { return _members; }
			}

			protected override IntPtr ThresholdClass
			{
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override Type ThresholdType
			{
				get { return _members.ManagedPeerType; }
			}

			protected Span(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}

			[Register(".ctor", "(Ljava/lang/Object;)V", "")]
			public unsafe Span(Java.Lang.Object span) : base(
				IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// A non-zero handle means a Java object is already attached to this instance, so
				// returning here keeps it to one Java object per wrapper.
				if (Handle != IntPtr.Zero)
					return;

				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				__args[0] = new JniArgumentValue((span == null) ? IntPtr.Zero : span.Handle);
				// Creation runs in a fixed order. First the Java object is allocated for
				// GetType(), which may be a .NET subclass. Then its local reference is attached to
				// this wrapper. Last, the Java constructor runs, and it needs the handle already
				// set.
				var __r = _members.InstanceMethods.StartCreateInstance("(Ljava/lang/Object;)V", GetType(), __args);
				SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance("(Ljava/lang/Object;)V", this, __args);
				GC.KeepAlive(span);
			}
		}
	}
}
