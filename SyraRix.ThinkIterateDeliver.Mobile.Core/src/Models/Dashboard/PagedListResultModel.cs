/*
 * Page of reference-type items with an integer Count; Items starts as an empty list.
 */
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard
{
    public class PagedListResultModel<T> where T : class
    {
        public PagedListResultModel()
        {
            Items = new List<T>();
        }

        public int Count { get; set; }

        public List<T> Items { get; set; }
    }
}
