using Android.Runtime;

namespace DorbeRel.MaterialCalendarViewLib
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='OnMonthChangedListener']"
	[Register ("com/dorberel/materialcalendarview/OnMonthChangedListener", "", "DorbeRel.MaterialCalendarViewLib.IOnMonthChangedListenerInvoker")]
	public partial interface IOnMonthChangedListener : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='OnMonthChangedListener']/method[@name='onMonthChanged' and count(parameter)=2 and parameter[1][@type='com.dorberel.materialcalendarview.MaterialCalendarView'] and parameter[2][@type='com.dorberel.materialcalendarview.CalendarDay']]"
		[Register ("onMonthChanged", "(Lcom/dorberel/materialcalendarview/MaterialCalendarView;Lcom/dorberel/materialcalendarview/CalendarDay;)V", "GetOnMonthChanged_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Lcom_dorberel_materialcalendarview_CalendarDay_Handler:DorbeRel.MaterialCalendarViewLib.IOnMonthChangedListenerInvoker, MaterialCalendarView")]
		void OnMonthChanged(MaterialCalendarView widget, CalendarDay date);
	}
}
