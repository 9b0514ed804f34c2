/*
 * Event data holding one integer progress value, given in the constructor and settable afterwards.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices
{
	using System;

	public class ProgressChangedEventArgs : EventArgs
	{
		public int ProgressValue { get; set; }

		public ProgressChangedEventArgs(int progresValue)
		{
			ProgressValue = progresValue;
		}
	}
}
