/*
 * Messenger message carrying only its sender; subscribers respond to its type alone.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class RequestCropImageMassage : MvxMessage
    {
        public RequestCropImageMassage(object sender) : base(sender)
        {
        }
    }
}
