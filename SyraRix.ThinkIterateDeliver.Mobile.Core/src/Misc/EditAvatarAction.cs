/*
 * Names three avatar edit actions with fixed values 0, 1 and 2. The aliases that follow reuse
 * those values, so each alias compares equal to its base member.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public enum EditAvatarAction
    {
        TakeFromCamera = 0,
        PickFromGallery = 1,
        Delete = 2,
        // names 003 uses
        CapturePhotoAction = TakeFromCamera, PickImageFromCamera = TakeFromCamera, OpenGalleryAction = PickFromGallery, PickImageFromGallery = PickFromGallery, DeleteAvatar = Delete
    }
}
