/*
 * Project list layouts; Default is Tiles, value 2, not None.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum ProjectsViewType
    {
        None = 0,
        Flows,
        Tiles,
        IdNameList,
        Default = Tiles
    }
}
