/*
 * Paging request by page size plus a continuation token rather than a skip count.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common
{
    public class ContinuationPagingModel
    {
        public int Take { get; set; }

        public string ContinuationToken { get; set; }
    }
}
