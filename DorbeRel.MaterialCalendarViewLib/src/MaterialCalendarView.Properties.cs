/*
 * Exposes a Java calendar view's settings to C# as properties and methods, and routes calls from
 * Java back into C#. Each managed getter or setter packs at most one argument into a
 * JniArgumentValue buffer and calls the Java method named by a "name.signature" string through
 * _members.InstanceMethods. In the other direction, each Register attribute names a static
 * Get…Handler. That handler builds a delegate around an n_ method once, caches it in a static cb_
 * field and returns it. The n_ method finds the managed object for the Java this pointer and calls
 * the same virtual member, so managed overrides answer Java callers too. Object arguments cross as
 * JNI handles, so each crossing states who owns and releases the reference.
 */
using System;
using Android.Graphics.Drawables;
using Android.Runtime;
using Java.Interop;
using System.Collections.Generic;

namespace DorbeRel.MaterialCalendarViewLib
{
    public partial class MaterialCalendarView
    {
        /// <summary>
        /// Boolean setting with no C#-side storage: the getter asks Java every time, so a value set
        /// here is read back only as Java keeps it.
        /// </summary>
        public virtual unsafe bool PagingEnabled
        {
            // Register ties this accessor to the Java method and signature it mirrors; its third
            // argument names the handler method the runtime calls to obtain the callback delegate.
            [Register("isPagingEnabled", "()Z", "GetIsPagingEnabledHandler")]
            get
            {
                // The text before the dot is the Java method name and the text after it is the JNI
                // signature: "()Z" means no arguments and a boolean result, and "(Z)V" below means
                // one boolean argument and no result. _members uses the pair to look up the Java
                // method.
                return _members.InstanceMethods.InvokeVirtualBooleanMethod("isPagingEnabled.()Z", this, null);
            }
            [Register("setPagingEnabled", "(Z)V", "GetSetPagingEnabled_ZHandler")]
            set
            {
                // stackalloc puts the one-argument buffer on the stack for the length of the call;
                // the pointer must not outlive this setter, which is why the member is unsafe.
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setPagingEnabled.(Z)V", this, args);
            }
        }

        /// <summary>
        /// The first call wraps n_GetRightArrowMask with JNINativeWrapper.CreateDelegate and stores
        /// it in cb_getRightArrowMask; later calls return the same delegate. The static field also
        /// keeps the delegate reachable for as long as native code may call through it.
        /// </summary>
        private static Delegate GetGetRightArrowMaskHandler()
        {
            if (cb_getRightArrowMask == null)
                cb_getRightArrowMask = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr>(n_GetRightArrowMask));
            return cb_getRightArrowMask;
        }

        /// <summary>
        /// Entry point when Java calls getRightArrowMask on an object backed by a managed instance.
        /// DoNotTransfer means native__this is borrowed from the JNI caller and is not released
        /// here.
        /// </summary>
        private static IntPtr n_GetRightArrowMask(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The managed getter's Drawable is handed back as a new local reference, which becomes
            // the return value of the Java method.
            return JNIEnv.ToLocalJniHandle(__this.RightArrowMask);
        }

        private static Delegate GetSetRightArrowMask_Landroid_graphics_drawable_Drawable_Handler()
        {
            if (cb_setRightArrowMask_Landroid_graphics_drawable_Drawable_ == null)
                cb_setRightArrowMask_Landroid_graphics_drawable_Drawable_ = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, IntPtr>(n_SetRightArrowMask_Landroid_graphics_drawable_Drawable_));
            return cb_setRightArrowMask_Landroid_graphics_drawable_Drawable_;
        }

        /// <summary>
        /// Both handles are borrowed, so neither is released here. Assigning through the virtual
        /// property means a managed override of RightArrowMask receives the value ahead of, or
        /// instead of, the Java setter.
        /// </summary>
        private static void n_SetRightArrowMask_Landroid_graphics_drawable_Drawable_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = Java.Lang.Object.GetObject<Drawable>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.RightArrowMask = p0;
        }

        /// <summary>
        /// Mask drawable for the right arrow. Its value lives only on the Java side, so every read
        /// crosses JNI and wraps the returned handle again.
        /// </summary>
        public virtual unsafe Drawable RightArrowMask
        {
            [Register("getRightArrowMask", "()Landroid/graphics/drawable/Drawable;", "GetGetRightArrowMaskHandler")]
            get
            {
                // The call returns a local reference that this getter owns.
                var result = _members.InstanceMethods.InvokeVirtualObjectMethod("getRightArrowMask.()Landroid/graphics/drawable/Drawable;", this, null);
                // TransferLocalRef hands that reference to GetObject, which becomes responsible
                // for releasing it; passing DoNotTransfer here would leak one local reference on
                // every read.
                return Java.Lang.Object.GetObject<Drawable>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setRightArrowMask", "(Landroid/graphics/drawable/Drawable;)V", "GetSetRightArrowMask_Landroid_graphics_drawable_Drawable_Handler")]
            set
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                // A null Drawable is sent as IntPtr.Zero, which Java receives as null; otherwise
                // the wrapper's existing handle is passed without creating a new reference.
                args[0] = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setRightArrowMask.(Landroid/graphics/drawable/Drawable;)V", this, args);
                // Keeps the managed wrapper reachable until the Java call has returned; without it
                // the collector could finalize the wrapper and free its handle while Java is still
                // using it.
                GC.KeepAlive(value);
            }
        }

        private static Delegate GetGetSelectedDateHandler()
        {
            if (cb_getSelectedDate == null)
                cb_getSelectedDate = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr>(n_GetSelectedDate));
            return cb_getSelectedDate;
        }

        private static IntPtr n_GetSelectedDate(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(__this.SelectedDate);
        }

        private static Delegate GetSetSelectedDate_Lcom_dorberel_materialcalendarview_CalendarDay_Handler()
        {
            if (cb_setSelectedDate_Lcom_dorberel_materialcalendarview_CalendarDay_ == null)
                cb_setSelectedDate_Lcom_dorberel_materialcalendarview_CalendarDay_ = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, IntPtr>(n_SetSelectedDate_Lcom_dorberel_materialcalendarview_CalendarDay_));
            return cb_setSelectedDate_Lcom_dorberel_materialcalendarview_CalendarDay_;
        }

        /// <summary>
        /// native_date is borrowed from the caller; a managed override of SelectedDate receives a
        /// CalendarDay object, not the raw handle.
        /// </summary>
        private static void n_SetSelectedDate_Lcom_dorberel_materialcalendarview_CalendarDay_(IntPtr jnienv, IntPtr native__this, IntPtr native_date)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var date = Java.Lang.Object.GetObject<CalendarDay>(native_date, JniHandleOwnership.DoNotTransfer);
            __this.SelectedDate = date;
        }

        /// <summary>
        /// The single selected day as a CalendarDay. The class path in the signature,
        /// com/dorberel/materialcalendarview/CalendarDay, must match the Java class exactly, or the
        /// method lookup fails on first use.
        /// </summary>
        public virtual unsafe CalendarDay SelectedDate
        {
            [Register("getSelectedDate", "()Lcom/dorberel/materialcalendarview/CalendarDay;", "GetGetSelectedDateHandler")]
            get
            {
                var result = _members.InstanceMethods.InvokeVirtualObjectMethod("getSelectedDate.()Lcom/dorberel/materialcalendarview/CalendarDay;", this, null);
                // Same ownership rule as RightArrowMask: the returned local reference is taken
                // over by GetObject.
                return Java.Lang.Object.GetObject<CalendarDay>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setSelectedDate", "(Lcom/dorberel/materialcalendarview/CalendarDay;)V", "GetSetSelectedDate_Lcom_dorberel_materialcalendarview_CalendarDay_Handler")]
            set
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setSelectedDate.(Lcom/dorberel/materialcalendarview/CalendarDay;)V", this, args);
                // Keeps the CalendarDay wrapper alive across the Java call for the same reason as
                // in RightArrowMask.
                GC.KeepAlive(value);
            }
        }

        private static Delegate GetGetSelectedDatesHandler()
        {
            if (cb_getSelectedDates == null)
                cb_getSelectedDates = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr>(n_GetSelectedDates));
            return cb_getSelectedDates;
        }

        /// <summary>
        /// JavaList&lt;CalendarDay&gt;.ToLocalJniHandle turns the IList returned by the managed
        /// getter into a Java list handle, so an override may return any IList&lt;CalendarDay&gt;
        /// implementation.
        /// </summary>
        private static IntPtr n_GetSelectedDates(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JavaList<CalendarDay>.ToLocalJniHandle(__this.SelectedDates);
        }

        /// <summary>
        /// Read-only from C#: there is no setter, so the selection is changed through SelectedDate
        /// or from the Java side.
        /// </summary>
        public virtual unsafe IList<CalendarDay> SelectedDates
        {
            [Register("getSelectedDates", "()Ljava/util/List;", "GetGetSelectedDatesHandler")]
            get
            {
                // Java generics are erased, so the signature carries only java.util.List; the
                // CalendarDay element type comes solely from the JavaList<CalendarDay> wrapper
                // below.
                var result = _members.InstanceMethods.InvokeVirtualObjectMethod("getSelectedDates.()Ljava/util/List;", this, null);
                // FromJniHandle takes ownership of the local reference, matching the
                // TransferLocalRef rule of the object getters.
                return JavaList<CalendarDay>.FromJniHandle(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        private static Delegate GetGetSelectionColorHandler()
        {
            if (cb_getSelectionColor == null)
                cb_getSelectionColor = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, int>(n_GetSelectionColor));
            return cb_getSelectionColor;
        }

        /// <summary>
        /// Primitive ints cross JNI by value, so apart from the instance handle there is nothing to
        /// look up or release.
        /// </summary>
        private static int n_GetSelectionColor(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.SelectionColor;
        }

        private static Delegate GetSetSelectionColor_IHandler()
        {
            if (cb_setSelectionColor_I == null)
                cb_setSelectionColor_I = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, int>(n_SetSelectionColor_I));
            return cb_setSelectionColor_I;
        }

        private static void n_SetSelectionColor_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SelectionColor = p0;
        }

        /// <summary>
        /// A colour packed into one int, as Android colour values are, forwarded unchanged in both
        /// directions. No check or conversion happens here, so any int reaches Java.
        /// </summary>
        public virtual unsafe int SelectionColor
        {
            [Register("getSelectionColor", "()I", "GetGetSelectionColorHandler")]
            get
            {
                // "()I" means no arguments and an int result; "(I)V" on the setter means one int
                // argument and no result.
                return _members.InstanceMethods.InvokeVirtualInt32Method("getSelectionColor.()I", this, null);
            }
            [Register("setSelectionColor", "(I)V", "GetSetSelectionColor_IHandler")]
            set
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setSelectionColor.(I)V", this, args);
            }
        }

        private static Delegate GetGetSelectionModeHandler()
        {
            if (cb_getSelectionMode == null)
                cb_getSelectionMode = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, int>(n_GetSelectionMode));
            return cb_getSelectionMode;
        }

        private static int n_GetSelectionMode(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.SelectionMode;
        }

        private static Delegate GetSetSelectionMode_IHandler()
        {
            if (cb_setSelectionMode_I == null)
                cb_setSelectionMode_I = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, int>(n_SetSelectionMode_I));
            return cb_setSelectionMode_I;
        }

        /// <summary>
        /// p0 comes straight from the Java caller. Routing it through the property keeps managed
        /// overrides on the same path that C# callers take.
        /// </summary>
        private static void n_SetSelectionMode_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SelectionMode = p0;
        }

        /// <summary>
        /// Mode code forwarded as a raw int. Which values are accepted is decided by the Java
        /// setter; this wrapper neither checks nor maps them.
        /// </summary>
        public virtual unsafe int SelectionMode
        {
            [Register("getSelectionMode", "()I", "GetGetSelectionModeHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualInt32Method("getSelectionMode.()I", this, null);
            }
            [Register("setSelectionMode", "(I)V", "GetSetSelectionMode_IHandler")]
            set
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setSelectionMode.(I)V", this, args);
            }
        }

        private static Delegate GetGetShowOtherDatesHandler()
        {
            if (cb_getShowOtherDates == null)
                cb_getShowOtherDates = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, int>(n_GetShowOtherDates));
            return cb_getShowOtherDates;
        }

        private static int n_GetShowOtherDates(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.ShowOtherDates;
        }

        private static Delegate GetSetShowOtherDates_IHandler()
        {
            if (cb_setShowOtherDates_I == null)
                cb_setShowOtherDates_I = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, int>(n_SetShowOtherDates_I));
            return cb_setShowOtherDates_I;
        }

        private static void n_SetShowOtherDates_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.ShowOtherDates = p0;
        }

        /// <summary>
        /// Another raw int setting forwarded in both directions without checks; the meaning of each
        /// value is left to the Java side.
        /// </summary>
        public virtual unsafe int ShowOtherDates
        {
            [Register("getShowOtherDates", "()I", "GetGetShowOtherDatesHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualInt32Method("getShowOtherDates.()I", this, null);
            }
            [Register("setShowOtherDates", "(I)V", "GetSetShowOtherDates_IHandler")]
            set
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setShowOtherDates.(I)V", this, args);
            }
        }

        private static Delegate GetGetTileHeightHandler()
        {
            if (cb_getTileHeight == null)
                cb_getTileHeight = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, int>(n_GetTileHeight));
            return cb_getTileHeight;
        }

        private static int n_GetTileHeight(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.TileHeight;
        }

        private static Delegate GetSetTileHeight_IHandler()
        {
            if (cb_setTileHeight_I == null)
                cb_setTileHeight_I = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, int>(n_SetTileHeight_I));
            return cb_setTileHeight_I;
        }

        /// <summary>
        /// Same callback shape as the other int setters: a borrowed instance handle and a plain int
        /// argument.
        /// </summary>
        private static void n_SetTileHeight_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.TileHeight = p0;
        }

        /// <summary>
        /// TileHeight, TileSize and TileWidth are three independent Java properties in this class;
        /// nothing here relates them, so any link between a size and its height or width comes from
        /// the Java side.
        /// </summary>
        public virtual unsafe int TileHeight
        {
            [Register("getTileHeight", "()I", "GetGetTileHeightHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualInt32Method("getTileHeight.()I", this, null);
            }
            [Register("setTileHeight", "(I)V", "GetSetTileHeight_IHandler")]
            set
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setTileHeight.(I)V", this, args);
            }
        }

        private static Delegate GetGetTileSizeHandler()
        {
            if (cb_getTileSize == null)
                cb_getTileSize = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, int>(n_GetTileSize));
            return cb_getTileSize;
        }

        private static int n_GetTileSize(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.TileSize;
        }

        private static Delegate GetSetTileSize_IHandler()
        {
            if (cb_setTileSize_I == null)
                cb_setTileSize_I = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, int>(n_SetTileSize_I));
            return cb_setTileSize_I;
        }

        private static void n_SetTileSize_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.TileSize = p0;
        }

        /// <summary>
        /// Each set is its own synchronous Java call. Setting TileWidth and then TileHeight
        /// therefore makes two calls, in that order.
        /// </summary>
        public virtual unsafe int TileSize
        {
            [Register("getTileSize", "()I", "GetGetTileSizeHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualInt32Method("getTileSize.()I", this, null);
            }
            [Register("setTileSize", "(I)V", "GetSetTileSize_IHandler")]
            set
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setTileSize.(I)V", this, args);
            }
        }

        private static Delegate GetGetTileWidthHandler()
        {
            if (cb_getTileWidth == null)
                cb_getTileWidth = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, int>(n_GetTileWidth));
            return cb_getTileWidth;
        }

        private static int n_GetTileWidth(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.TileWidth;
        }

        private static Delegate GetSetTileWidth_IHandler()
        {
            if (cb_setTileWidth_I == null)
                cb_setTileWidth_I = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, int>(n_SetTileWidth_I));
            return cb_setTileWidth_I;
        }

        private static void n_SetTileWidth_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.TileWidth = p0;
        }

        /// <summary>
        /// Width counterpart of TileHeight, with the same pass-through int handling.
        /// </summary>
        public virtual unsafe int TileWidth
        {
            [Register("getTileWidth", "()I", "GetGetTileWidthHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualInt32Method("getTileWidth.()I", this, null);
            }
            [Register("setTileWidth", "(I)V", "GetSetTileWidth_IHandler")]
            set
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setTileWidth.(I)V", this, args);
            }
        }

        private static Delegate GetGetTitleAnimationOrientationHandler()
        {
            if (cb_getTitleAnimationOrientation == null)
                cb_getTitleAnimationOrientation = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, int>(n_GetTitleAnimationOrientation));
            return cb_getTitleAnimationOrientation;
        }

        private static int n_GetTitleAnimationOrientation(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.TitleAnimationOrientation;
        }

        private static Delegate GetSetTitleAnimationOrientation_IHandler()
        {
            if (cb_setTitleAnimationOrientation_I == null)
                cb_setTitleAnimationOrientation_I = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, int>(n_SetTitleAnimationOrientation_I));
            return cb_setTitleAnimationOrientation_I;
        }

        private static void n_SetTitleAnimationOrientation_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.TitleAnimationOrientation = p0;
        }

        /// <summary>
        /// Orientation code for the header animation, forwarded as a raw int in the same way as
        /// SelectionMode.
        /// </summary>
        public virtual unsafe int TitleAnimationOrientation
        {
            [Register("getTitleAnimationOrientation", "()I", "GetGetTitleAnimationOrientationHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualInt32Method("getTitleAnimationOrientation.()I", this, null);
            }
            [Register("setTitleAnimationOrientation", "(I)V", "GetSetTitleAnimationOrientation_IHandler")]
            set
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setTitleAnimationOrientation.(I)V", this, args);
            }
        }

        private static Delegate GetGetTopbarVisibleHandler()
        {
            if (cb_getTopbarVisible == null)
                cb_getTopbarVisible = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, bool>(n_GetTopbarVisible));
            return cb_getTopbarVisible;
        }

        /// <summary>
        /// The bool result is marshalled back to Java as a JNI boolean by the delegate that
        /// CreateDelegate built around this method.
        /// </summary>
        private static bool n_GetTopbarVisible(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.TopbarVisible;
        }

        private static Delegate GetSetTopbarVisible_ZHandler()
        {
            if (cb_setTopbarVisible_Z == null)
                cb_setTopbarVisible_Z = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, bool>(n_SetTopbarVisible_Z));
            return cb_setTopbarVisible_Z;
        }

        private static void n_SetTopbarVisible_Z(IntPtr jnienv, IntPtr native__this, bool p0)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.TopbarVisible = p0;
        }

        /// <summary>
        /// PagingEnabled maps isPagingEnabled, but this getter maps a Java method named
        /// getTopbarVisible. The name in each string must match the Java method exactly, whatever
        /// the C# property is called.
        /// </summary>
        public virtual unsafe bool TopbarVisible
        {
            [Register("getTopbarVisible", "()Z", "GetGetTopbarVisibleHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualBooleanMethod("getTopbarVisible.()Z", this, null);
            }
            [Register("setTopbarVisible", "(Z)V", "GetSetTopbarVisible_ZHandler")]
            set
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setTopbarVisible.(Z)V", this, args);
            }
        }

        private static Delegate GetAddDecorator_Lcom_dorberel_materialcalendarview_DayViewDecorator_Handler()
        {
            if (cb_addDecorator_Lcom_dorberel_materialcalendarview_DayViewDecorator_ == null)
                cb_addDecorator_Lcom_dorberel_materialcalendarview_DayViewDecorator_ = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, IntPtr>(n_AddDecorator_Lcom_dorberel_materialcalendarview_DayViewDecorator_));
            return cb_addDecorator_Lcom_dorberel_materialcalendarview_DayViewDecorator_;
        }

        /// <summary>
        /// The Java argument is typed as the interface, so GetObject&lt;IDayViewDecorator&gt;
        /// yields an object whose Handle AddDecorator can pass straight back to Java.
        /// </summary>
        private static void n_AddDecorator_Lcom_dorberel_materialcalendarview_DayViewDecorator_(IntPtr jnienv, IntPtr native__this, IntPtr native_decorator)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var decorator = Java.Lang.Object.GetObject<IDayViewDecorator>(native_decorator, JniHandleOwnership.DoNotTransfer);
            __this.AddDecorator(decorator);
        }

        /// <summary>
        /// Adds one decorator per call. Calling it twice with the same decorator sends it twice;
        /// whether the Java side keeps duplicates is up to the Java method.
        /// </summary>
        [Register("addDecorator", "(Lcom/dorberel/materialcalendarview/DayViewDecorator;)V", "GetAddDecorator_Lcom_dorberel_materialcalendarview_DayViewDecorator_Handler")]
        public virtual unsafe void AddDecorator(IDayViewDecorator decorator)
        {
            JniArgumentValue* args = stackalloc JniArgumentValue[1];
            // A null decorator is passed on as a Java null rather than rejected here.
            args[0] = new JniArgumentValue(decorator == null ? IntPtr.Zero : decorator.Handle);
            _members.InstanceMethods.InvokeVirtualVoidMethod("addDecorator.(Lcom/dorberel/materialcalendarview/DayViewDecorator;)V", this, args);
            // Keeps the decorator's wrapper alive until Java has finished with its handle.
            GC.KeepAlive(decorator);
        }

        private static Delegate GetAddDecorators_arrayLcom_dorberel_materialcalendarview_DayViewDecorator_Handler()
        {
            if (cb_addDecorators_arrayLcom_dorberel_materialcalendarview_DayViewDecorator_ == null)
                cb_addDecorators_arrayLcom_dorberel_materialcalendarview_DayViewDecorator_ = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, IntPtr>(n_AddDecorators_arrayLcom_dorberel_materialcalendarview_DayViewDecorator_));
            return cb_addDecorators_arrayLcom_dorberel_materialcalendarview_DayViewDecorator_;
        }

        /// <summary>
        /// Array callback. GetArray builds a managed IDayViewDecorator[] from the Java array, the
        /// managed method runs, and CopyArray then writes the managed elements back into the Java
        /// array. Any slot a managed override replaces is therefore seen by the Java caller.
        /// </summary>
        private static void n_AddDecorators_arrayLcom_dorberel_materialcalendarview_DayViewDecorator_(IntPtr jnienv, IntPtr native__this, IntPtr native_decorators)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var decorators = (IDayViewDecorator[])JNIEnv.GetArray(native_decorators, JniHandleOwnership.DoNotTransfer, typeof(IDayViewDecorator));
            __this.AddDecorators(decorators);
            // The copy back is skipped when decorators is null.
            if (decorators != null)
                JNIEnv.CopyArray(decorators, native_decorators);
        }

        /// <summary>
        /// params lets callers write AddDecorators(a, b); C# builds a two-element array, and
        /// NewArray turns it into a Java array of the same length.
        /// </summary>
        [Register("addDecorators", "([Lcom/dorberel/materialcalendarview/DayViewDecorator;)V", "GetAddDecorators_arrayLcom_dorberel_materialcalendarview_DayViewDecorator_Handler")]
        public virtual unsafe void AddDecorators(params IDayViewDecorator[] decorators)
        {
            // native_decorators is a local reference owned by this method; the finally block below
            // copies back and releases it.
            IntPtr native_decorators = JNIEnv.NewArray(decorators);
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(native_decorators);
                _members.InstanceMethods.InvokeVirtualVoidMethod("addDecorators.([Lcom/dorberel/materialcalendarview/DayViewDecorator;)V", this, args);
            }
            finally
            {
                // The copy back and the release happen only when an array was passed.
                if (decorators != null)
                {
                    // CopyArray reads the Java array through native_decorators, so it must run
                    // before DeleteLocalRef. Reversing the two would read through a freed
                    // reference.
                    JNIEnv.CopyArray(native_decorators, decorators);
                    JNIEnv.DeleteLocalRef(native_decorators);
                    GC.KeepAlive(decorators);
                }
            }
        }

        private static Delegate GetAddDecorators_Ljava_util_Collection_Handler()
        {
            if (cb_addDecorators_Ljava_util_Collection_ == null)
                cb_addDecorators_Ljava_util_Collection_ = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, IntPtr>(n_AddDecorators_Ljava_util_Collection_));
            return cb_addDecorators_Ljava_util_Collection_;
        }

        /// <summary>
        /// The borrowed Java collection is wrapped as a JavaCollection&lt;IDayViewDecorator&gt; and
        /// handed to the managed overload. Nothing is copied back afterwards, unlike the array
        /// callback.
        /// </summary>
        private static void n_AddDecorators_Ljava_util_Collection_(IntPtr jnienv, IntPtr native__this, IntPtr native_decorators)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var decorators = JavaCollection<IDayViewDecorator>.FromJniHandle(native_decorators, JniHandleOwnership.DoNotTransfer);
            __this.AddDecorators(decorators);
        }

        /// <summary>
        /// Overload for any ICollection. Both overloads map the Java method name addDecorators and
        /// differ only in the signature string:
        /// "([Lcom/dorberel/materialcalendarview/DayViewDecorator;)V" for the array and
        /// "(Ljava/util/Collection;)V" here.
        /// </summary>
        [Register("addDecorators", "(Ljava/util/Collection;)V", "GetAddDecorators_Ljava_util_Collection_Handler")]
        public virtual unsafe void AddDecorators(ICollection<IDayViewDecorator> decorators)
        {
            // ToLocalJniHandle yields a local reference to a Java collection holding the managed
            // items; this method owns that reference.
            IntPtr native_decorators = JavaCollection<IDayViewDecorator>.ToLocalJniHandle(decorators);
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(native_decorators);
                _members.InstanceMethods.InvokeVirtualVoidMethod("addDecorators.(Ljava/util/Collection;)V", this, args);
            }
            finally
            {
                // Unlike the array overload, this release always happens, even when the Java call
                // throws.
                JNIEnv.DeleteLocalRef(native_decorators);
                GC.KeepAlive(decorators);
            }
        }

        private static Delegate GetAllowClickDaysOutsideCurrentMonthHandler()
        {
            if (cb_allowClickDaysOutsideCurrentMonth == null)
                cb_allowClickDaysOutsideCurrentMonth = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, bool>(n_AllowClickDaysOutsideCurrentMonth));
            return cb_allowClickDaysOutsideCurrentMonth;
        }

        /// <summary>
        /// Java calls this when it asks the object whether days outside the current month can be
        /// clicked. The call is forwarded to the managed AllowClickDaysOutsideCurrentMonth method,
        /// and its bool becomes the Java result.
        /// </summary>
        private static bool n_AllowClickDaysOutsideCurrentMonth(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<MaterialCalendarView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.AllowClickDaysOutsideCurrentMonth();
        }
    }
}
