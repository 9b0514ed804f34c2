/*
 * Lets the Java runtime bridge resolve the .NET type for Java classes in three calendar widget
 * packages. RegisterPackages hands TypeManager the three package names, each paired with a lookup
 * delegate. When the runtime asks a delegate about a Java class, the delegate builds its "Java
 * name:managed name" table on its first call and keeps it in a static field. It then passes the
 * table to the shared Lookup helper, which turns the matching managed name into a Type.
 * RegisterPackages must run before these packages are resolved, or no delegate is ever called.
 */
using System;
using System.Linq;
using Java.Interop;

namespace Java.Interop {
	internal class __TypeRegistrations {
		/// <summary>
		/// Each field holds one package's mapping table. It stays null until that package's
		/// delegate first runs, so a table is built only for a package the runtime actually asks
		/// about.
		/// </summary>
		static string[] package_com_dorberel_materialcalendarview_mappings;
		static string[] package_com_dorberel_materialcalendarview_format_mappings;
		static string[] package_com_dorberel_materialcalendarview_spans_mappings;

		/// <summary>
		/// The name array and the delegate array are paired by position, so the first package
		/// resolves through the first delegate. Adding a package means adding to both arrays at the
		/// same index.
		/// </summary>
		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (
					new string[]{"com/dorberel/materialcalendarview", "com/dorberel/materialcalendarview/format", "com/dorberel/materialcalendarview/spans"},
					new Converter<string, Type>[] {lookup_com_dorberel_materialcalendarview_package, lookup_com_dorberel_materialcalendarview_format_package, lookup_com_dorberel_materialcalendarview_spans_package}
			);
		}

		/// <summary>
		/// Shared by all three delegates. A miss returns null at once, so Type.GetType is never
		/// handed a null name, which would throw ArgumentNullException.
		/// </summary>
		static Type Lookup (string[] mappings, string javaType)
		{
			var managedType = TypeManager.LookupTypeMapping (mappings, javaType);
			if (managedType == null)
				return null;
			return Type.GetType (managedType);
		}

		/// <summary>
		/// An entry such as
		/// "com/dorberel/materialcalendarview/DayView:DorbeRel.MaterialCalendarViewLib.DayView"
		/// pairs a Java class with its managed name. Java inner classes use '$' on the left and '/'
		/// on the right of the colon.
		/// </summary>
		static Type lookup_com_dorberel_materialcalendarview_package (string klass) {
			if (package_com_dorberel_materialcalendarview_mappings == null) {
				package_com_dorberel_materialcalendarview_mappings = new string[] {
					"com/dorberel/materialcalendarview/CalendarDay:DorbeRel.MaterialCalendarViewLib.CalendarDay",
					"com/dorberel/materialcalendarview/CalendarMode:DorbeRel.MaterialCalendarViewLib.CalendarMode",
					"com/dorberel/materialcalendarview/CalendarPagerAdapter:DorbeRel.MaterialCalendarViewLib.CalendarPagerAdapter",
					"com/dorberel/materialcalendarview/CalendarPagerView:DorbeRel.MaterialCalendarViewLib.CalendarPagerView",
					"com/dorberel/materialcalendarview/CalendarPagerView$LayoutParams:DorbeRel.MaterialCalendarViewLib.CalendarPagerView/LayoutParams",
					"com/dorberel/materialcalendarview/CalendarUtils:DorbeRel.MaterialCalendarViewLib.CalendarUtils",
					"com/dorberel/materialcalendarview/DayView:DorbeRel.MaterialCalendarViewLib.DayView",
					"com/dorberel/materialcalendarview/DayViewFacade:DorbeRel.MaterialCalendarViewLib.DayViewFacade",
					"com/dorberel/materialcalendarview/DayViewFacade$Span:DorbeRel.MaterialCalendarViewLib.DayViewFacade/Span",
					"com/dorberel/materialcalendarview/MaterialCalendarView:DorbeRel.MaterialCalendarViewLib.MaterialCalendarView",
					"com/dorberel/materialcalendarview/MaterialCalendarView$LayoutParams:DorbeRel.MaterialCalendarViewLib.MaterialCalendarView/LayoutParams",
					"com/dorberel/materialcalendarview/MaterialCalendarView$SavedState:DorbeRel.MaterialCalendarViewLib.MaterialCalendarView/SavedState",
					"com/dorberel/materialcalendarview/MaterialCalendarView$State:DorbeRel.MaterialCalendarViewLib.MaterialCalendarView/State",
					"com/dorberel/materialcalendarview/MaterialCalendarView$StateBuilder:DorbeRel.MaterialCalendarViewLib.MaterialCalendarView/StateBuilder",
					"com/dorberel/materialcalendarview/WeekPagerAdapter:DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter",
					"com/dorberel/materialcalendarview/WeekPagerAdapter$Weekly:DorbeRel.MaterialCalendarViewLib.WeekPagerAdapter/Weekly",
					"com/dorberel/materialcalendarview/WeekView:DorbeRel.MaterialCalendarViewLib.WeekView"
				};
			}

			return Lookup (package_com_dorberel_materialcalendarview_mappings, klass);
		}
		/// <summary>
		/// Follows the same pattern as the main package but covers only the five formatter classes.
		/// Any other class name under this package finds no entry and yields null.
		/// </summary>
		static Type lookup_com_dorberel_materialcalendarview_format_package (string klass) {
			if (package_com_dorberel_materialcalendarview_format_mappings == null) {
				package_com_dorberel_materialcalendarview_format_mappings = new string[] {
					"com/dorberel/materialcalendarview/format/ArrayWeekDayFormatter:DorbeRel.MaterialCalendarViewLib.Format.ArrayWeekDayFormatter",
					"com/dorberel/materialcalendarview/format/CalendarWeekDayFormatter:DorbeRel.MaterialCalendarViewLib.Format.CalendarWeekDayFormatter",
					"com/dorberel/materialcalendarview/format/DateFormatDayFormatter:DorbeRel.MaterialCalendarViewLib.Format.DateFormatDayFormatter",
					"com/dorberel/materialcalendarview/format/DateFormatTitleFormatter:DorbeRel.MaterialCalendarViewLib.Format.DateFormatTitleFormatter",
					"com/dorberel/materialcalendarview/format/MonthArrayTitleFormatter:DorbeRel.MaterialCalendarViewLib.Format.MonthArrayTitleFormatter"
				};
			}

			return Lookup (package_com_dorberel_materialcalendarview_format_mappings, klass);
		}
		/// <summary>
		/// Holds a single entry, so every klass in this package except DotSpan resolves to null.
		/// </summary>
		static Type lookup_com_dorberel_materialcalendarview_spans_package (string klass) {
			if (package_com_dorberel_materialcalendarview_spans_mappings == null) {
				package_com_dorberel_materialcalendarview_spans_mappings = new string[] {
					"com/dorberel/materialcalendarview/spans/DotSpan:DorbeRel.MaterialCalendarViewLib.Spans.DotSpan"
				};
			}

			return Lookup (package_com_dorberel_materialcalendarview_spans_mappings, klass);
		}
	}
}
