using Android.Runtime;

namespace DorbeRel.MaterialCalendarViewLib
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='DayViewDecorator']"
	[Register ("com/dorberel/materialcalendarview/DayViewDecorator", "", "DorbeRel.MaterialCalendarViewLib.IDayViewDecoratorInvoker")]
	public partial interface IDayViewDecorator : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='DayViewDecorator']/method[@name='decorate' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.DayViewFacade']]"
		[Register ("decorate", "(Lcom/dorberel/materialcalendarview/DayViewFacade;)V", "GetDecorate_Lcom_dorberel_materialcalendarview_DayViewFacade_Handler:DorbeRel.MaterialCalendarViewLib.IDayViewDecoratorInvoker, MaterialCalendarView")]
		void Decorate(DayViewFacade view);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dorberel.materialcalendarview']/interface[@name='DayViewDecorator']/method[@name='shouldDecorate' and count(parameter)=1 and parameter[1][@type='com.dorberel.materialcalendarview.CalendarDay']]"
		[Register ("shouldDecorate", "(Lcom/dorberel/materialcalendarview/CalendarDay;)Z", "GetShouldDecorate_Lcom_dorberel_materialcalendarview_CalendarDay_Handler:DorbeRel.MaterialCalendarViewLib.IDayViewDecoratorInvoker, MaterialCalendarView")]
		bool ShouldDecorate(CalendarDay day);
	}
}
