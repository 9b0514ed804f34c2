/*
 * Holds the shared filter, sort and search state for challenge and idea lists, with setters that
 * apply a whole challenge filter set or restore the defaults.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Categories;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{

    public interface IFilterAndSortContext
    {
        ProjectRecentPopularFilter FilterIdeaSuggestionsRecentOrPopular { get; set; }
        ProjectRecentPopularFilter FilterChallengeRecentOrPopular { get; set; }
        ChallengeProgressFilter FilterChallengeProgress { get; set; }
        ChallengePhases FilterChallengePhase { get; set; }
        List<ChallengeRelatedFilter> FilterChallengeRelatedToMe { get; set; }
        List<Category> ChallengeCategoriesFilter { get; set; }
        string ChallengeSearchKey { get; set; }

        /// <summary>
        /// Parameter names differ from the property names; by type, urgentFilterType is a
        /// ChallengeProgressFilter and filterType is a ChallengePhases.
        /// </summary>
        void SetChallengeFiterAndSortContext(ProjectRecentPopularFilter sortType, ChallengeProgressFilter urgentFilterType, ChallengePhases filterType, List<ChallengeRelatedFilter> shareFilterType, List<Category> categoryFilter);
        void SetChallengeSearchKeyDefaultValue();
        void SetDefaultValues();
    }
}
