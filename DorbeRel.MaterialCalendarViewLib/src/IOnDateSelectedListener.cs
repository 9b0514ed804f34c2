using Android.Runtime;

namespace DorbeRel.MaterialCalendarViewLib
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='OnDateSelectedListener']"
	[Register ("com/dorberel/materialcalendarview/OnDateSelectedListener", "", "DorbeRel.MaterialCalendarViewLib.IOnDateSelectedListenerInvoker")]
	public partial interface IOnDateSelectedListener : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='OnDateSelectedListener']/method[@name='onDateSelected' and count(parameter)=3 and parameter[1][@type='com.dorberel.materialcalendarview.MaterialCalendarView'] and parameter[2][@type='com.dorberel.materialcalendarview.CalendarDay'] and parameter[3][@type='boolean']]"
		[Register ("onDateSelected", "(Lcom/dorberel/materialcalendarview/MaterialCalendarView;Lcom/dorberel/materialcalendarview/CalendarDay;Z)V", "GetOnDateSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_ZHandler:DorbeRel.MaterialCalendarViewLib.IOnDateSelectedListenerInvoker, MaterialCalendarView")]
		void OnDateSelected(MaterialCalendarView widget, CalendarDay date, bool selected);
	}
}
