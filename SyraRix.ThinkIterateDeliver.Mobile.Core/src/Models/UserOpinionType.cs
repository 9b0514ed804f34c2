/*
 * A user's opinion on an item: Like 0 and Dislike 1.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public enum UserOpinionType : short
    {
        Like = 0,
        Dislike
    }
}
