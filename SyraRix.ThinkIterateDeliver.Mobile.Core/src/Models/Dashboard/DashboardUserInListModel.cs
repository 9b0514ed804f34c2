/*
 * User row for dashboard lists: id, first and last name, job title, email and profile image URL.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard
{
    public class DashboardUserInListModel
    {
        public Guid Id { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string JobTitle { get; set; }

        public string Email { get; set; }

        public string ProfileImageUrl { get; set; }
    }
}
