/*
 * Holds one settable flag, IsDialogVisible, shared by code that reads and writes it.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
	public class UpdateAppDialogState
	{
		public bool IsDialogVisible { get; set; }
	}
}
