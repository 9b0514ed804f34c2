/*
 * Header data for a project chat: identity, stage type, name, image, unread and participant
 * counts, closed and responsible flags and an announcement message.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat
{
    public class ProjectHeaderInfo
    {
        public Guid Id { get; set; }

        public PlatformStage Type { get; set; }

        public string Name { get; set; }

        public string ImgUrl { get; set; }

        public int UnreadMessageCount { get; set; }

        public int ParticipantsCount { get; set; }

        public bool IsClosed { get; set; }

        public bool IsResponsible { get; set; }

        public ChatMessageDetails Announcement { get; set; }
    }
}
