/*
 * Holds leaderboard rows plus an integer user count; Items starts as an empty list.
 */
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Achievements
{
    public class LeadersBoardModel
    {
        public LeadersBoardModel()
        {
            Items = new List<LeadersBoardItem>();
        }

        public List<LeadersBoardItem> Items { get; set; }

        public int UserCount { get; set; }
    }
}
