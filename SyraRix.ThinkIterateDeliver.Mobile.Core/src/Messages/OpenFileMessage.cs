/*
 * Messenger message whose file path is fixed at construction, alongside a freely settable Uri of
 * any object type.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class OpenFileMessage : MvxMessage
    {
        public string FilePath { get; private set; }

        public System.Object Uri { get; set; }

        public OpenFileMessage(object sender, string filePath) : base(sender)
        {
            FilePath = filePath;
        }
    }
}
