/*
 * A date range narrowed to one group by GroupId.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class UserActivityTeamRangeModel : DateRange
    {
        public string GroupId { get; set; }
    }
}
