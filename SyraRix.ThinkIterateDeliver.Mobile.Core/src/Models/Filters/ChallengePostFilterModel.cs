/*
 * Paging request for challenge posts, adding a recent-or-popular ordering and an optional
 * sub-stage Guid.
 */
using System;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Filters
{
    public class ChallengePostFilterModel : PagingModel
    {
        public ProjectRecentPopularFilter RecentPopularFilter { get; set; }
        /// <summary>
        /// Null leaves the sub-stage unset.
        /// </summary>
        public Guid? SubStageId { get; set; }
    }
}
