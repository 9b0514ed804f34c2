/*
 * Media sources numbered Camera 0, Gallery 1, CameraRoll 2 and PickFile 3.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum MediaSelectionTypes
    {
        Camera,
        Gallery,
        // names 003 uses
        CameraRoll = 2, PickFile
    }
}
