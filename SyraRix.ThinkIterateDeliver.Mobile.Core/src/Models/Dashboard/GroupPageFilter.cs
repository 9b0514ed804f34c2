/*
 * Search filter with offset paging; Pagination starts as a PagingModel with Skip and Take at 0.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard
{
    public class GroupPageFilter : SearchModel
    {
        public GroupPageFilter()
        {
            Pagination = new PagingModel();
        }

        public PagingModel Pagination { get; set; }
    }
}
