using Android.Runtime;

namespace DorbeRel.MaterialCalendarViewLib
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='OnDateLongClickListener']"
	[Register ("com/dorberel/materialcalendarview/OnDateLongClickListener", "", "DorbeRel.MaterialCalendarViewLib.IOnDateLongClickListenerInvoker")]
	public partial interface IOnDateLongClickListener : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='OnDateLongClickListener']/method[@name='onDateLongClick' and count(parameter)=2 and parameter[1][@type='com.dorberel.materialcalendarview.MaterialCalendarView'] and parameter[2][@type='com.dorberel.materialcalendarview.CalendarDay']]"
		[Register ("onDateLongClick", "(Lcom/dorberel/materialcalendarview/MaterialCalendarView;Lcom/dorberel/materialcalendarview/CalendarDay;)V", "GetOnDateLongClick_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_Handler:DorbeRel.MaterialCalendarViewLib.IOnDateLongClickListenerInvoker, MaterialCalendarView")]
		void OnDateLongClick(MaterialCalendarView widget, CalendarDay date);
	}
}
