/*
 * Opens an image, given its original URL, in full screen.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices
{
    public interface IScaleImageService
    {
        void OpenImageIntoFullScreen(string originalImageUrl);
    }
}
