/*
 * Holds string constants used as data refresh keys, each wrapped in hash marks.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public static class DataRefreshKey
    {
        /// <summary>
        /// Challenges and Challange hold different values, so they name separate keys.
        /// </summary>
        public const string Challenges = "#challenges#";
        public const string Challange = "#challange#";
        public const string Atachments = "#attachments#";
        public const string ChallengeMore = "#challengeMoreDetail#";
        public const string Comment = "#comment#";
        public const string ChallengeItem = "#challengeItem#";
        public const string User = "#user#";
        public const string DeliverProjects = "#deliverProjects#";
        public const string News = "#news#";
    }
}
