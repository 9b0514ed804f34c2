/*
 * Carries a full set of project filter choices as one object: one ordering, one access type, and
 * lists of flow types, numeric stages, statuses, related-to-me options and categories.
 */
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Categories;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Filters
{
    public class FiltersTransferModel
    {
        public OrderBySearchState OrderBySearchStateFilter { get; set; }
        public List<ProjectFlowType> ProjectFlowTypeFilter { get; set; }
        /// <summary>
        /// Stages are raw short values here rather than an enum.
        /// </summary>
        public List<short> ProjectStageFilter { get; set; }
        public List<ProjectStatusFilter> ProjectStatusFilter { get; set; }
        public ProjectAccessTypes ProjectAccessTypeFilter { get; set; }
        public List<RelatedToMeFilter> RelatedToMeFilter { get; set; }
        public List<Category> CategoriesFilter { get; set; }
    }
}
