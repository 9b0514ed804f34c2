/*
 * Chat message payload naming a project, a message id and the text.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat
{
    public class ChatMessageModel
    {
        public Guid ProjectId { get; set; }

        public Guid Id { get; set; }

        public string Message { get; set; }
    }
}
