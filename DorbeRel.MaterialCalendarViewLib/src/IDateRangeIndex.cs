/*
 * Declares the managed view of a native index of calendar days: a count, the day stored at a
 * position, and the reverse lookup of a day's position. Each member's Register attribute ties it
 * to its Java method name and JNI signature. It also names the invoker type whose handler methods
 * connect Java calls to managed implementations.
 */
using Android.Runtime;

namespace DorbeRel.MaterialCalendarViewLib
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='DateRangeIndex']"
	[Register ("com/dorberel/materialcalendarview/DateRangeIndex", "", "DorbeRel.MaterialCalendarViewLib.IDateRangeIndexInvoker")]
	public partial interface IDateRangeIndex : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='DateRangeIndex']/method[@name='getCount' and count(parameter)=0]"
		int Count {
			// The registration sits on the getter because Java exposes the count as a method with
			// signature ()I, taking no arguments and returning an int.
			[Register ("getCount", "()I", "GetGetCountHandler:DorbeRel.MaterialCalendarViewLib.IDateRangeIndexInvoker, MaterialCalendarView")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='DateRangeIndex']/method[@name='getItem' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getItem", "(I)Lcom/dorberel/materialcalendarview/CalendarDay;", "GetGetItem_IHandler:DorbeRel.MaterialCalendarViewLib.IDateRangeIndexInvoker, MaterialCalendarView")]
		CalendarDay GetItem(int position);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='DateRangeIndex']/method[@name='indexOf' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.CalendarDay']]"
		[Register ("indexOf", "(Lcom/dorberel/materialcalendarview/CalendarDay;)I", "GetIndexOf_Lcom_dorberel_materialcalendarview_CalendarDay_Handler:DorbeRel.MaterialCalendarViewLib.IDateRangeIndexInvoker, MaterialCalendarView")]
		int IndexOf(CalendarDay day);
	}
}
