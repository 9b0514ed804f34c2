/*
 * Lets .NET code carry the library's Java Experimental annotation.
 */
using Android.Runtime;

namespace DorbeRel.MaterialCalendarViewLib
{
	[Annotation("com.dorberel.materialcalendarview.Experimental")]
	public class ExperimentalAttribute : System.Attribute
	{
		public ExperimentalAttribute()
		{
		}
	}
}
