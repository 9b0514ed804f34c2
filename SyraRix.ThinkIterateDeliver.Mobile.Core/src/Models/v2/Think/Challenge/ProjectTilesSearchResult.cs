/*
 * Project tile search result that adds a flag telling whether another page follows.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge
{
    public class ProjectTilesSearchResult : GlobalSearchResult<ProjectTileListItem>
    {
        public bool HasNext { get; set; }
    }
}
