/*
 * Chat search filter; unlike GroupPageFilter, its Pagination starts null.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat
{
    public class ChatFilterModel : SearchModel
    {
        public PagingModel Pagination { get; set; }
    }
}
