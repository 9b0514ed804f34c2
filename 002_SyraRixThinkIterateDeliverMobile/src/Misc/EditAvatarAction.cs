namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public enum EditAvatarAction
    {
        TakeFromCamera = 0,
        PickFromGallery = 1,
        Delete = 2
    }
}
