/*
 * Offset paging request for draft ideas with an extra search query.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas
{
    public class DraftIdeasFilterModel : PagingModel
    {
        public string SearchQuery { get; set; }
    }
}
