using System.Collections.Generic;
using Android.Runtime;

namespace DorbeRel.MaterialCalendarViewLib
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='OnRangeSelectedListener']"
	[Register ("com/dorberel/materialcalendarview/OnRangeSelectedListener", "", "DorbeRel.MaterialCalendarViewLib.IOnRangeSelectedListenerInvoker")]
	public partial interface IOnRangeSelectedListener : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='OnRangeSelectedListener']/method[@name='onRangeSelected' and count(parameter)=2 and parameter[1][@type='com.dorberel.materialcalendarview.MaterialCalendarView'] and parameter[2][@type='java.util.List&lt;com.dorberel.materialcalendarview.CalendarDay&gt;']]"
		[Register ("onRangeSelected", "(Lcom/dorberel/materialcalendarview/MaterialCalendarView;Ljava/util/List;)V", "GetOnRangeSelected_Lcom_dorberel_materialcalendarview_MaterialCalendarView_Ljava_util_List_Handler:DorbeRel.MaterialCalendarViewLib.IOnRangeSelectedListenerInvoker, MaterialCalendarView")]
		void OnRangeSelected(MaterialCalendarView widget, IList<CalendarDay> dates);
	}
}
