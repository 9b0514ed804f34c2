/*
 * Counts active and total users and total contributions.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard
{
    public class BasicOverallStatisticsModel
    {
        public long ActiveUsersCount { get; set; }

        public long TotalUsersCount { get; set; }

        /// <summary>
        /// Average contributions per active user, or 0 unless both counts are positive; e.g. 50
        /// contributions over 20 active users give 2.5.
        /// </summary>
        public double UserContributions
        {
            get
            {
                if(TotalContributions > 0 && ActiveUsersCount > 0)
                {
                    return (double)TotalContributions / ActiveUsersCount;

                }

                return 0;
            }

        }

        public long TotalContributions { get; set; }
    }
}
