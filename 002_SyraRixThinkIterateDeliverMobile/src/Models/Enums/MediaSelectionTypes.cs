namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum MediaSelectionTypes
    {
        Camera,
        Gallery
    }
}
