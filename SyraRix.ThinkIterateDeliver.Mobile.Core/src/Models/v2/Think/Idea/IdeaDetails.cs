/*
 * Idea details that add a main status, further statuses and the user's opinion to the shared
 * challenge item fields.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea
{
    public class IdeaDetails: GenericChallengeItem
    {
        public IdeaDetails()
        {
            // Attachments comes from the base class, which leaves it null, so it is created here.
            Attachments = new List<Attachment>();
            ExtraStatuses = new List<IdeaStatuses>();
        }

        public IdeaStatuses Status { get; set; }

        public List<IdeaStatuses> ExtraStatuses { get; set; }

        public UserOpinion UserOpinion { get; set; }
    }
}
