/*
 * Short user profile for analytics, adding a string Id.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Mentions
{
    public class UsersForAnalytics : UserProfileShortModel
    {
        public string Id { get; set; }
    }
}
