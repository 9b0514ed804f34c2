/*
 * Same stage numbers as the chat PlatformStage, but int-based.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge
{
    public enum PlatformStage : int
    {
        None = 0,
        Ideate,
        Iterate,
        Deliver
    }
}
