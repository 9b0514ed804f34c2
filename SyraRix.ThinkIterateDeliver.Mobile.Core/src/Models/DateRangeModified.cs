/*
 * Carries a single integer Index and nothing else.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class DateRangeModified
    {
        public int Index { get; set; }
    }
}
