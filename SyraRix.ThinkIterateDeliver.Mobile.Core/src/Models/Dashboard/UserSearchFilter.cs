/*
 * User search with offset paging and free text; WithImages defaults to true and Pagination to a
 * new PagingModel.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard
{
    public class UserSearchFilter
    {
        public UserSearchFilter()
        {
            Pagination = new PagingModel();
        }

        public PagingModel Pagination { get; set; }

        public bool WithImages { get; set; } = true;

        public string SearchQuery { get; set; }
    }
}
