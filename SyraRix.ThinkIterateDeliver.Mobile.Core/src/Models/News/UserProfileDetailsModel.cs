/*
 * Extends the basic user profile details with external and active flags, an office Guid and a
 * location string.
 */
using System;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.News
{
    public class UserProfileDetailsModel : UserProfileBasicDetailsModel
    {
        public bool IsExternal { get; set; }
        public bool IsActive { get; set; }

        public Guid OfficeId { get; set; }

        public string Location { get; set; }
    }
}
