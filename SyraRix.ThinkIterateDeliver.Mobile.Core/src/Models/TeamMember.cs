/*
 * Holds a team member's names, avatar, position and idea count. FullName joins first and last name
 * with one space and does no trimming.
 */
using MvvmCross.Commands;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class TeamMember : SyncModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string AvatarUrl { get; set; }
        public string Position { get; set; }
        public int CountOfIdeas { get; set; }

        public string FullName => FirstName + " " + LastName;

    }
}
