/*
 * Wraps a Java day value so managed code can build days from year, month and day parts, from a
 * Calendar or from a long. It can read a day back as parts, as a Calendar or as a Date, compare
 * days and write them to a Parcel. Every member forwards over JNI through the _members table using
 * a "name.signature" key. Any returned Java object is wrapped with TransferLocalRef, so the
 * wrapper owns the local reference. Argument wrappers are held with GC.KeepAlive until each call
 * returns. Implementing IParcelable together with the static Creator lets Android rebuild
 * instances from a Parcel.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace DorbeRel.MaterialCalendarViewLib
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarDay']"
	[global::Android.Runtime.Register ("com/dorberel/materialcalendarview/CalendarDay", DoNotGenerateAcw=true)]
	public sealed partial class CalendarDay : global::Java.Lang.Object, global::Android.OS.IParcelable
	{
		// Metadata.xml XPath field reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarDay']/field[@name='CREATOR']"
		[Register ("CREATOR")]
		public static global::Android.OS.IParcelableCreator Creator {
			// Reads the Java static CREATOR field on every access, so each get crosses JNI;
			// callers that need it repeatedly can keep the result.
			get {
				// The key is the field name, a dot and the field's JNI type,
				// android/os/Parcelable$Creator.
				const string __id = "CREATOR.Landroid/os/Parcelable$Creator;";
				
				var __v = _members.StaticFields.GetObjectValue (__id);
				// TransferLocalRef lets the returned wrapper take over the local reference that
				// GetObjectValue produced.
				return global::Java.Lang.Object.GetObject<global::Android.OS.IParcelableCreator> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
		
		/// <summary>
		/// This is the JNI class reference for CalendarDay. The new modifier hides the inherited
		/// class_ref, so code using this type resolves to CalendarDay rather than java/lang/Object.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Points the base Java.Lang.Object machinery at this class's member table instead of the
		/// inherited one.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, this tells the base class which Java class and managed type
		/// this peer belongs to, which it uses when deciding how to dispatch calls.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// The managed type registered in _members, which here is CalendarDay itself.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer says whether the wrapper takes ownership of
		/// it. GetObject relies on this constructor when it materializes a CalendarDay from a
		/// handle.
		/// </summary>
		internal CalendarDay (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarDay']/constructor[@name='CalendarDay' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		[Obsolete ("deprecated")]
		public unsafe CalendarDay () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base constructor ran with IntPtr.Zero, so Handle is normally zero here. If a
			// Java instance is already bound, creating a second one is skipped.
			if (Handle != IntPtr.Zero)
				return;
			
			// ()V means no arguments and a void return, that is, the Java no-argument constructor.
			const string __id = "()V";
try {
				// StartCreateInstance creates the Java object for this managed type, and SetHandle
				// binds and takes over its local reference. FinishCreateInstance then completes
				// creation against that bound handle, so SetHandle must stay between the other two
				// calls.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, null);
			} finally {
			}
		}
		
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarDay']/constructor[@name='CalendarDay' and count(parameter)=1 and parameter[1][@type='java.util.Calendar']]"
		[Register (".ctor", "(Ljava/util/Calendar;)V", "")]
		[Obsolete ("deprecated")]
		public unsafe CalendarDay (global::Java.Util.Calendar calendar) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same early return as the no-argument constructor when a Java object is already
			// attached.
			if (Handle != IntPtr.Zero)
				return;
			
			// (Ljava/util/Calendar;)V selects the Java constructor taking one Calendar.
			const string __id = "(Ljava/util/Calendar;)V";
try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null calendar is passed to the Java constructor as null.
				__args [0] = new JniArgumentValue ((calendar == null) ? IntPtr.Zero : ((global::Java.Lang.Object) calendar).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// Keeps the Calendar wrapper alive through creation, since its handle sits in
				// __args until FinishCreateInstance returns.
				GC.KeepAlive (calendar);
			}
		}
		
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarDay']/constructor[@name='CalendarDay' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[Register (".ctor", "(III)V", "")]
		[Obsolete ("deprecated")]
		public unsafe CalendarDay (int year, int month, int day) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation when a handle is already bound, as the other constructors do.
			if (Handle != IntPtr.Zero)
				return;
			
			const string __id = "(III)V";
try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				// Arguments go in Java parameter order: year, month, day. All three are int, so
				// swapping two of them still compiles and builds a different day.
				__args [0] = new JniArgumentValue (year);
				__args [1] = new JniArgumentValue (month);
				__args [2] = new JniArgumentValue (day);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
			}
		}
		
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarDay']/constructor[@name='CalendarDay' and count(parameter)=1 and parameter[1][@type='android.os.Parcel']]"
		[Register (".ctor", "(Landroid/os/Parcel;)V", "")]
		public unsafe CalendarDay (global::Android.OS.Parcel source) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The Parcel constructor skips creation when already bound; unlike the other
			// constructors it is not marked obsolete.
			if (Handle != IntPtr.Zero)
				return;
			
			// (Landroid/os/Parcel;)V selects the Java constructor taking a Parcel.
			const string __id = "(Landroid/os/Parcel;)V";
try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((source == null) ? IntPtr.Zero : ((global::Java.Lang.Object) source).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// Keeps the Parcel wrapper reachable until its handle is no longer needed by the
				// Java constructor.
				GC.KeepAlive (source);
			}
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarDay']/method[@name='getCalendar' and count(parameter)=0]"
		public unsafe global::Java.Util.Calendar Calendar {
			// Register maps this getter to Java getCalendar; each read crosses JNI and wraps
			// whatever Java returns.
			[Register ("getCalendar", "()Ljava/util/Calendar;", "GetGetCalendarHandler")]
			get {
				const string __id = "getCalendar.()Ljava/util/Calendar;";
				
				// The wrapper takes over the returned local reference through TransferLocalRef.
				return global::Java.Lang.Object.GetObject<global::Java.Util.Calendar> (_members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarDay']/method[@name='getDate' and count(parameter)=0]"
		public unsafe global::Java.Util.Date Date {
			// Maps to Java getDate; each read is a separate JNI call that returns a Java.Util.Date
			// wrapper.
			[Register ("getDate", "()Ljava/util/Date;", "GetGetDateHandler")]
			get {
				const string __id = "getDate.()Ljava/util/Date;";
				
				return global::Java.Lang.Object.GetObject<global::Java.Util.Date> (_members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarDay']/method[@name='getDay' and count(parameter)=0]"
		public unsafe int Day {
			// Day, Month and Year each make their own JNI call, so reading all three costs three
			// crossings.
			[Register ("getDay", "()I", "GetGetDayHandler")]
			get {
				const string __id = "getDay.()I";
				
				return _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
			}
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarDay']/method[@name='getMonth' and count(parameter)=0]"
		public unsafe int Month {
			// The int is returned as Java gives it, with no offset applied here.
			[Register ("getMonth", "()I", "GetGetMonthHandler")]
			get {
				const string __id = "getMonth.()I";
				
				return _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
			}
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarDay']/method[@name='getYear' and count(parameter)=0]"
		public unsafe int Year {
			// Returns the Java int unchanged, read on every access.
			[Register ("getYear", "()I", "GetGetYearHandler")]
			get {
				const string __id = "getYear.()I";
				
				return _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
			}
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarDay']/method[@name='copyTo' and count(parameter)=1 and parameter[1][@type='java.util.Calendar']]"
		[Register ("copyTo", "(Ljava/util/Calendar;)V", "")]
		public unsafe void CopyTo (global::Java.Util.Calendar calendar)
		{
			// The caller's Calendar object itself is passed by reference, not a copy, so whatever
			// Java writes into it is visible to the caller afterwards.
			const string __id = "copyTo.(Ljava/util/Calendar;)V";
try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((calendar == null) ? IntPtr.Zero : ((global::Java.Lang.Object) calendar).Handle);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				// Keeps the target Calendar alive until the JNI call returns.
				GC.KeepAlive (calendar);
			}
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarDay']/method[@name='describeContents' and count(parameter)=0]"
		[Register ("describeContents", "()I", "")]
		public unsafe int DescribeContents ()
		{
			// Part of the IParcelable contract; the int comes straight from Java.
			const string __id = "describeContents.()I";
			
			return _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarDay']/method[@name='from' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[Register ("from", "(III)Lcom/dorberel/materialcalendarview/CalendarDay;", "")]
		public static unsafe global::DorbeRel.MaterialCalendarViewLib.CalendarDay From (int year, int month, int day)
		{
			// Static factory: it goes through StaticMethods, so no instance is needed, and the new
			// day comes back as a local reference taken over by the wrapper.
			const string __id = "from.(III)Lcom/dorberel/materialcalendarview/CalendarDay;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (year);
				__args [1] = new JniArgumentValue (month);
				__args [2] = new JniArgumentValue (day);
				// The three ints are passed in Java order year, month, day, matching the (III)
				// signature.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarDay']/method[@name='from' and count(parameter)=1 and parameter[1][@type='java.util.Calendar']]"
		[Register ("from", "(Ljava/util/Calendar;)Lcom/dorberel/materialcalendarview/CalendarDay;", "")]
		public static unsafe global::DorbeRel.MaterialCalendarViewLib.CalendarDay From (global::Java.Util.Calendar calendar)
		{
			// This overload takes a Calendar; a null one is sent as IntPtr.Zero.
			const string __id = "from.(Ljava/util/Calendar;)Lcom/dorberel/materialcalendarview/CalendarDay;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((calendar == null) ? IntPtr.Zero : ((global::Java.Lang.Object) calendar).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps the Calendar wrapper alive while Java reads it.
				GC.KeepAlive (calendar);
			}
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarDay']/method[@name='from' and count(parameter)=1 and parameter[1][@type='long']]"
		[Register ("from", "(J)Lcom/dorberel/materialcalendarview/CalendarDay;", "")]
		public static unsafe global::DorbeRel.MaterialCalendarViewLib.CalendarDay From (long date)
		{
			// In the (J) overload the long passes through unchanged as a 64-bit Java long.
			const string __id = "from.(J)Lcom/dorberel/materialcalendarview/CalendarDay;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (date);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarDay']/method[@name='isAfter' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.CalendarDay']]"
		[Register ("isAfter", "(Lcom/dorberel/materialcalendarview/CalendarDay;)Z", "")]
		public unsafe bool IsAfter (global::DorbeRel.MaterialCalendarViewLib.CalendarDay other)
		{
			// other.Handle is read without a cast because CalendarDay already derives from
			// Java.Lang.Object; a null other becomes IntPtr.Zero.
			const string __id = "isAfter.(Lcom/dorberel/materialcalendarview/CalendarDay;)Z";
try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((other == null) ? IntPtr.Zero : other.Handle);
				// The boolean comes straight back from Java's isAfter.
				return _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (other);
			}
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarDay']/method[@name='isBefore' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.CalendarDay']]"
		[Register ("isBefore", "(Lcom/dorberel/materialcalendarview/CalendarDay;)Z", "")]
		public unsafe bool IsBefore (global::DorbeRel.MaterialCalendarViewLib.CalendarDay other)
		{
			// Mirrors IsAfter but calls Java isBefore; both take one CalendarDay argument.
			const string __id = "isBefore.(Lcom/dorberel/materialcalendarview/CalendarDay;)Z";
try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((other == null) ? IntPtr.Zero : other.Handle);
				return _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (other);
			}
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarDay']/method[@name='isInRange' and count(parameter)=2 and parameter[1][@type='com.dorberel.materialcalendarview.CalendarDay'] and parameter[2][@type='com.dorberel.materialcalendarview.CalendarDay']]"
		[Register ("isInRange", "(Lcom/dorberel/materialcalendarview/CalendarDay;Lcom/dorberel/materialcalendarview/CalendarDay;)Z", "")]
		public unsafe bool IsInRange (global::DorbeRel.MaterialCalendarViewLib.CalendarDay minDate, global::DorbeRel.MaterialCalendarViewLib.CalendarDay maxDate)
		{
			// Both bounds go as separate arguments in the order minDate, maxDate; either may be
			// sent as null through IntPtr.Zero.
			const string __id = "isInRange.(Lcom/dorberel/materialcalendarview/CalendarDay;Lcom/dorberel/materialcalendarview/CalendarDay;)Z";
try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((minDate == null) ? IntPtr.Zero : minDate.Handle);
				__args [1] = new JniArgumentValue ((maxDate == null) ? IntPtr.Zero : maxDate.Handle);
				return _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, __args);
			} finally {
				// Both bound wrappers are kept alive until the call ends, since both of their
				// handles sit in __args.
				GC.KeepAlive (minDate);
				GC.KeepAlive (maxDate);
			}
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarDay']/method[@name='today' and count(parameter)=0]"
		[Register ("today", "()Lcom/dorberel/materialcalendarview/CalendarDay;", "")]
		public static unsafe global::DorbeRel.MaterialCalendarViewLib.CalendarDay Today ()
		{
			// There are no arguments, so null is passed instead of an argument block.
			const string __id = "today.()Lcom/dorberel/materialcalendarview/CalendarDay;";
			try {
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				return global::Java.Lang.Object.GetObject<global::DorbeRel.MaterialCalendarViewLib.CalendarDay> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/class[@name='CalendarDay']/method[@name='writeToParcel' and count(parameter)=2 and parameter[1][@type='android.os.Parcel'] and parameter[2][@type='int']]"
		[Register ("writeToParcel", "(Landroid/os/Parcel;I)V", "")]
		public unsafe void WriteToParcel (global::Android.OS.Parcel dest, [global::Android.Runtime.GeneratedEnum] global::Android.OS.ParcelableWriteFlags flags)
		{
			// The flags enum is cast to int because the JNI signature's second parameter is I, a
			// Java int.
			const string __id = "writeToParcel.(Landroid/os/Parcel;I)V";
try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((dest == null) ? IntPtr.Zero : ((global::Java.Lang.Object) dest).Handle);
				__args [1] = new JniArgumentValue ((int) flags);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				// Keeps the destination Parcel reachable until Java has finished writing to it.
				GC.KeepAlive (dest);
			}
		}
		
		/// <summary>
		/// The member table for com/dorberel/materialcalendarview/CalendarDay; every __id key in
		/// this class is looked up through it.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/dorberel/materialcalendarview/CalendarDay", typeof (CalendarDay));
	}
}
