/*
 * Bare messenger message: publishing it tells subscribers only who sent it.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class ShowEditedInfoMessage : MvxMessage
    {
        public ShowEditedInfoMessage(object sender) : base(sender)
        {
        }
    }
}
