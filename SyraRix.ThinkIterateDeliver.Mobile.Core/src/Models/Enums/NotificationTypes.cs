/*
 * Notification kinds: Idea 0, Suggestion 1 and Vote 2.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum NotificationTypes
    {
        Idea,
        Suggestion,
        Vote
    }
}
