/*
 * Counts of voted ideas versus total ideas with a processed flag, and a label built from them.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Votes
{
    public class ChallengeVotingInfo
    {
        private const string VOTED = "VOTED";

        public int IdeasCount { get; set; }
        public int VotedCount { get; set; }
        public bool IsProcessed { get; set; }

        /// <summary>
        /// Recomputed on each read; for 3 voted out of 10 ideas it reads "3/10 VOTED".
        /// </summary>
        public string VotedText => $"{VotedCount}/{IdeasCount} {VOTED.ToUpper()}";

        public ChallengeVotingInfo()
        {
        }

        public ChallengeVotingInfo(int ideasCount, int votedCount, bool isProcessed)
        {
            this.IdeasCount = ideasCount;
            this.VotedCount = votedCount;
            this.IsProcessed = isProcessed;
        }

    }
}
