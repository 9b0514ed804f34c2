/*
 * Offset paging request: skip this many items, then take this many.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common
{
	public class PagingModel
	{
		public PagingModel()
		{
		}

		public int Skip { get; set; }

		public int Take { get; set; }
	}
}
