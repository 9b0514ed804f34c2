/*
 * Base filter holding a single free-text search query string.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common
{
    public class SearchModel
    {
        public string SearchQuery { get; set; }
    }
}
