/*
 * Media kinds from None (0) to Voice (4), then AllFile 5 through Text 8.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum MediaTypes
    {
        None = 0,
        Image,
        Video,
        Audio,
        Voice,
        // names 003 uses
        AllFile = 5, Default, Record, Text
    }
}
