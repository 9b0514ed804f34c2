/*
 * One facet bucket: an untyped value and its optional count.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge
{
    public class FacetValue
    {
        public object value { get; set; }

        public long? count { get; set; }
    }
}
