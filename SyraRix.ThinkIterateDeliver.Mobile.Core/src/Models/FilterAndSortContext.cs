/*
 * Keeps the current sort, filter and search choices for challenge lists, plus the sort order for
 * idea suggestions. SetDefaultValues resets every value. SetChallengeFiterAndSortContext replaces
 * only the five challenge filter values, and SetChallengeSearchKeyDefaultValue clears only the
 * search key.
 */
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Categories;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class FilterAndSortContext : IFilterAndSortContext
    {
        public ProjectRecentPopularFilter FilterIdeaSuggestionsRecentOrPopular { get; set; }

        //Challenge Specific filter and search
        public ProjectRecentPopularFilter FilterChallengeRecentOrPopular { get; set; }
        public ChallengeProgressFilter FilterChallengeProgress { get; set; }
        public ChallengePhases FilterChallengePhase { get; set; }
        public string ChallengeSearchKey { get; set; }
        public List<ChallengeRelatedFilter> FilterChallengeRelatedToMe { get; set; }
        public List<Category> ChallengeCategoriesFilter { get; set; }
        #region Methods for filter and sort context
        /// <summary>
        /// The lists are stored by reference, so later changes to the caller's lists show through
        /// here. The parameter order differs from the assignment order: urgentFilterType goes to
        /// FilterChallengeProgress and filterType goes to FilterChallengePhase.
        /// </summary>
        public void SetChallengeFiterAndSortContext(ProjectRecentPopularFilter sortType, ChallengeProgressFilter urgentFilterType, ChallengePhases filterType, List<ChallengeRelatedFilter> shareFilterType, List<Category> categoryFilter)
        {
            FilterChallengeRecentOrPopular = sortType;
            FilterChallengePhase = filterType;
            FilterChallengeProgress = urgentFilterType;
            FilterChallengeRelatedToMe = shareFilterType;
            ChallengeCategoriesFilter = categoryFilter;
        }
        public void SetChallengeSearchKeyDefaultValue() => ChallengeSearchKey = string.Empty;

        /// <summary>
        /// Until this runs, or until the setter above runs, both lists are null. Afterwards each
        /// holds a new empty list, the phase is None, progress covers all challenges and both sorts
        /// are most recent.
        /// </summary>
        public void SetDefaultValues()
        {
            FilterChallengeRecentOrPopular = ProjectRecentPopularFilter.MostRecent;
            FilterChallengePhase = ChallengePhases.None;
            FilterChallengeProgress = ChallengeProgressFilter.AllChallenges;
            ChallengeSearchKey = string.Empty;
            FilterIdeaSuggestionsRecentOrPopular = ProjectRecentPopularFilter.MostRecent;
            FilterChallengeRelatedToMe = new List<ChallengeRelatedFilter>();
            ChallengeCategoriesFilter = new List<Category>();
        }
        #endregion
    }
}
