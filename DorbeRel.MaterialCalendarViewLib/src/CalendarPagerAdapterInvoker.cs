/*
 * Wraps an existing Java CalendarPagerAdapter object so managed code can use it, forwarding the
 * abstract isInstanceOfView check through JNI to that Java object.
 */
using System;
using Android.Runtime;
using Java.Interop;
using DorbeRel.MaterialCalendarViewLib;

namespace DorbeRel.MaterialCalendarViewLib {
    [Register ("com/dorberel/materialcalendarview/CalendarPagerAdapter", DoNotGenerateAcw = true)]
    internal class CalendarPagerAdapterInvoker : CalendarPagerAdapter {
        /// <summary>
        /// This Java class name matches the Register attribute, so method lookups resolve against
        /// the same class.
        /// </summary>
        internal static readonly JniPeerMembers _members = new JniPeerMembers ("com/dorberel/materialcalendarview/CalendarPagerAdapter", typeof (CalendarPagerAdapterInvoker));

        /// <summary>
        /// The handle and its ownership mode go straight to the base class, which manages the JNI
        /// reference.
        /// </summary>
        public CalendarPagerAdapterInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
        {
        }

        public override JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        protected override Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        [Register ("isInstanceOfView", "(Ljava/lang/Object;)Z", "GetIsInstanceOfView_Ljava_lang_Object_Handler")]
        protected override unsafe bool IsInstanceOfView (Java.Lang.Object @object)
        {
            JniArgumentValue* args = stackalloc JniArgumentValue [1];
            // A null argument is passed as IntPtr.Zero, which Java receives as null.
            args [0] = new JniArgumentValue (@object == null ? IntPtr.Zero : @object.Handle);
            bool result = _members.InstanceMethods.InvokeAbstractBooleanMethod ("isInstanceOfView.(Ljava/lang/Object;)Z", this, args);
            // Keeps @object reachable until the call returns, so its handle stays valid during the
            // JNI call.
            GC.KeepAlive (@object);
            return result;
        }
    }
}
