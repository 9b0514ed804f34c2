/*
 * A date range narrowed to one user by UserId.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class UserActivityUserRangeModel : DateRange
    {
        public string UserId { get; set; }
    }
}
