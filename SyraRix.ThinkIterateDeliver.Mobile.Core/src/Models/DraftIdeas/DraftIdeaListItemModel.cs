/*
 * List item for a draft idea, built on the generic challenge item, that adds an idea status.
 * Attachment count, author profile and parent challenge are skipped by Newtonsoft.Json and set in
 * code.
 */
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas
{
    public class DraftIdeaListItemModel : v2.Think.Challenge.GenericChallengeItem
    {
        public DraftIdeaListItemModel()
        {
            // Attachments is inherited; this constructor gives it an empty list.
            Attachments = new List<Attachment>();
        }

        public IdeaStatuses Status { get; set; }

        [JsonIgnore]
        public int AttachmentsCount { get; set; }

        [JsonIgnore]
        public UserProfileInfoModel UserProfile { get; set; }

        [JsonIgnore]
        public ChallengeListItemModel ParentChallenge { get; set; }

    }
}
