/*
 * Event data carrying one changed chat message, set only in the constructor.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat
{
    public class MessageChangedEventArgs : EventArgs
    {
        public ChatMessageDetails Message { get; private set; }

        public MessageChangedEventArgs(ChatMessageDetails messageDetails)
        {
            Message = messageDetails;
        }
    }
}
