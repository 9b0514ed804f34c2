/*
 * Holds one app-wide string constant for image processing responses.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core
{
    public class Consts
    {
        public const string ImageProcessingResponseUrl = "<processing>";
    }
}
