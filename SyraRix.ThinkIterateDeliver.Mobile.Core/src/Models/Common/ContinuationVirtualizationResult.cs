/*
 * Result page that adds a continuation token to the items and the has-next flag.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common
{
    public class ContinuationVirtualizationResult<T> : VirtualizationResult<T>
    {
        public string ContinuationToken { get; set; }
    }
}
