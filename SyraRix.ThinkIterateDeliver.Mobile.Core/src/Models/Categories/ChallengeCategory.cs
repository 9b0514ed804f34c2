/*
 * Sync record linking a challenge id to a category id, with the category object attached.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Categories
{
    public class ChallengeCategory : SyncModel
    {
        public string ChallengeId { get; set; }

        public string CategoryId { get; set; }

        public Category Category { get; set; }
    }
}
