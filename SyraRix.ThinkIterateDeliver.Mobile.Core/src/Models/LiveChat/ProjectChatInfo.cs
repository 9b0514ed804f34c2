/*
 * Chat list entry for a project: id, stage type, name, image, closed flag, last change time, last
 * message and unread count.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat
{
    public class ProjectChatInfo
    {
        public Guid Id { get; set; }
        
        public PlatformStage Type { get; set; }
        
        public string Name { get; set; }
        
        public string ImgUrl { get; set; }
        
        public bool IsClosed { get; set; }
        
        public DateTimeOffset ModifiedDate { get; set; }
        
        public ChatMessageDetails LastMessage { get; set; }
        
        public int UnreadMessageCount { get; set; }
    }
}
