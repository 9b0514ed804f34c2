/*
 * Messenger message whose Url property subscribers can read but only this class can set.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class OpenSafariMessage : MvxMessage
    {
        public string Url { get; private set; }

        public OpenSafariMessage(object sender) : base(sender)
        {
        }
    }
}
