/*
 * Challenge details for an about view: phase, dates, stage schedule, categories, creator, assigned
 * users, contributors and attachments.
 */
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Categories;
using System;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge
{
    public class ChallengeAboutModel
    {
        /// <summary>
        /// Initialises four lists so they are empty rather than null. Attachments is not set here
        /// and stays null until assigned.
        /// </summary>
        public ChallengeAboutModel()
        {
            Stages = new List<ChallengePhaseDurationModel>();
            Categories = new List<CategoryBasicListItemModel>();
            AssignedUsers = new List<UserProfile>();
            Contributors = new List<UserProfile>();
        }

        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public ChallengePhases Phase { get; set; }
        public DateTimeOffset CreatedDate { get; set; }
        public DateTimeOffset? StartDate { get; set; }
        /// <summary>
        /// EndDate is a DateTime while StartDate is a DateTimeOffset, so comparing them needs a
        /// conversion first.
        /// </summary>
        public DateTime? EndDate { get; set; }
        public List<ChallengePhaseDurationModel> Stages { get; set; }
        public List<CategoryBasicListItemModel> Categories { get; set; }
        public UserProfile Creator { get; set; }
        public List<UserProfile> AssignedUsers { get; set; }
        public List<UserProfile> Contributors { get; set; }
        public List<ChallengeAttachment> Attachments { get; set; }
    }
}
