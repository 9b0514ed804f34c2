/*
 * Progress filters for challenge lists, numbered from 0, so AllChallenges is the default value.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum ChallengeProgressFilter
    {
        AllChallenges = 0,
        AllExceptClosed,
        Closed,
        InProgress,
        OnHold,
        Urgent
    }
}
