namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum MediaTypes
    {
        None = 0,
        Image,
        Video,
        Audio,
        Voice
    }
}
