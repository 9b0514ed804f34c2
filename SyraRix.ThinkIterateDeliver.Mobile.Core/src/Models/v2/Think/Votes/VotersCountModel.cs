/*
 * Total users versus users who have voted.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Votes
{
    public class VotersCountModel
    {
        public int AllUsersCount { get; set; }

        public int VotedUsersCount { get; set; }
    }
}
