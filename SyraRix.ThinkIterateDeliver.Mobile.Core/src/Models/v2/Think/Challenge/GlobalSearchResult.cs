/*
 * A search result page: total count, facet buckets keyed by string, and the matched items of type
 * T.
 */
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge
{
    public class GlobalSearchResult<T>
    {
        public long? Count { get; set; }

        public IDictionary<string, IList<FacetValue>> Facets { get; set; }            

        public List<T> Results { get; set; }
    }
}
