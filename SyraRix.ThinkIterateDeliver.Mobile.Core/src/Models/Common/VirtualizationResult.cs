/*
 * One page of items plus a flag saying whether more items follow.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common
{
    public class VirtualizationResult<T>
    {
        public VirtualizationResult()
        {

        }

        public IEnumerable<T> Items { get; set; }

        public bool HasNext { get; set; }

        /// <summary>
        /// This JsonIgnore comes from System.Text.Json, not Newtonsoft.Json, so only that
        /// serializer skips Facets.
        /// </summary>
        [JsonIgnore]
        public IDictionary<string, IList<FacetValue>> Facets { get; set; }
    }
}
