/*
 * Full challenge filter, adding ordering, pagination, categories and one excluded challenge.
 */
using System;
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think
{
    public class ChallengeFilterModel : ChallengeBasicFilterModel
    {
        /// <summary>
        /// Sets up Pagination and CategoryIds so a new filter can be used without null checks.
        /// </summary>
        public ChallengeFilterModel()
        {
            Pagination = new PagingModel();
            CategoryIds = new List<Guid>();
        }
        public ProjectRecentPopularFilter RecentPopularFilter { get; set; }
        /// <summary>
        /// The setter is private, so only this class can replace the paging object; callers change
        /// its fields instead.
        /// </summary>
        public PagingModel Pagination { get; private set; }
        public List<Guid> CategoryIds { get; set; }
        /// <summary>
        /// Null leaves no challenge excluded.
        /// </summary>
        public Guid? ExludeChallengeId { get; set; }
    }
}
