using System;
using Android.Runtime;

namespace DorbeRel.MaterialCalendarViewLib.Format {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorberel.materialcalendarview.format']/interface[@name='DayFormatter']"
	[Register ("com/dorberel/materialcalendarview/format/DayFormatter", "", "DorbeRel.MaterialCalendarViewLib.Format.IDayFormatterInvoker")]
	public partial interface IDayFormatter : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview.format']/interface[@name='DayFormatter']/method[@name='format' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.CalendarDay']]"
		[Register ("format", "(Lcom/dorberel/materialcalendarview/CalendarDay;)Ljava/lang/String;", "GetFormat_Lcom_dorberel_materialcalendarview_CalendarDay_Handler:DorbeRel.MaterialCalendarViewLib.Format.IDayFormatterInvoker, MaterialCalendarView")]
		string Format(CalendarDay day);
	}
}
