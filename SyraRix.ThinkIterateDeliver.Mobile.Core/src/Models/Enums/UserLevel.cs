/*
 * User experience levels from Beginner (0) to Pro (3).
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum UserLevel : short
    {
        Beginner = 0,
        Intermediate,
        Advanced,
        Pro
    }
}
