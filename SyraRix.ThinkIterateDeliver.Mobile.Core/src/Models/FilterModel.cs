/*
 * Packs filter choices into one object through seven constructors, each of which fills one set of
 * fields. The first three serve project filters by stage, combined with status, related-to-me or
 * access type. The last four serve challenge filters by phase, progress, related filters and
 * categories. Any field a constructor does not set stays null or default, so readers must know
 * which constructor built the instance.
 */
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Categories;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class FilterModel
    {
        public List<short> ProjectStageFilter { get; set; }

        public List<ProjectStatusFilter> ProjectStatusFilter { get; set; }

        public ProjectAccessTypes ProjectAccessType { get; set; }

        public List<RelatedToMeFilter> RelatedToMeFilter { get; set; }

        public ChallengePhases FilterPhase { get; set; }

        public ChallengeProgressFilter FilterProgress { get; set; }

        public List<ChallengeRelatedFilter> FilterRelated { get; set; }

        public List<Category> CategoryFilterType { get; set; }

        /// <summary>
        /// Project-status form. The challenge fields and lists stay unset.
        /// </summary>
        public FilterModel(List<short> projectStageFilter, List<ProjectStatusFilter> projectStatusFilter)
        {
            ProjectStageFilter = projectStageFilter;
            ProjectStatusFilter = projectStatusFilter;
            RelatedToMeFilter = new List<RelatedToMeFilter>();
        }

        public FilterModel(List<short> projectStageFilter, List<RelatedToMeFilter> relatedToMeFilter)
        {
            ProjectStageFilter = projectStageFilter;
            RelatedToMeFilter = relatedToMeFilter;
            ProjectStatusFilter = new List<ProjectStatusFilter>();
        }

        /// <summary>
        /// ProjectAccessType still holds its default value when this runs, so the comparison and
        /// the OR together leave it equal to projectAccessTypeFilter in every case. When the
        /// argument is the default, the OR is skipped and the value already matches.
        /// </summary>
        public FilterModel(List<short> projectStageFilter, ProjectAccessTypes projectAccessTypeFilter)
        {
            ProjectStageFilter = projectStageFilter;

            if (ProjectAccessType != projectAccessTypeFilter)
            {
                ProjectAccessType |= projectAccessTypeFilter;
            }

            RelatedToMeFilter = new List<RelatedToMeFilter>();
            ProjectStatusFilter = new List<ProjectStatusFilter>();
        }

        /// <summary>
        /// Sets only the challenge fields. Both project lists and ProjectStageFilter stay null, and
        /// the two lists are stored by reference.
        /// </summary>
        public FilterModel(ChallengePhases filterPhase, ChallengeProgressFilter filterProgress, List<ChallengeRelatedFilter> filterRelated, List<Category> categoryFilterType)
        {
            FilterPhase = filterPhase;
            FilterProgress = filterProgress;
            FilterRelated = filterRelated;
            CategoryFilterType = categoryFilterType;
        }

        /// <summary>
        /// CategoryFilterType stays null here and in the two constructors below.
        /// </summary>
        public FilterModel(ChallengeProgressFilter stateFilterType)
        {
            FilterPhase = ChallengePhases.None;
            FilterProgress = stateFilterType;
            FilterRelated = new List<ChallengeRelatedFilter>();
        }

        /// <summary>
        /// With only a phase given, progress defaults to AllExceptClosed and the related list
        /// starts empty.
        /// </summary>
        public FilterModel(ChallengePhases filterType)
        {
            FilterPhase = filterType;
            FilterProgress = ChallengeProgressFilter.AllExceptClosed;
            FilterRelated = new List<ChallengeRelatedFilter>();
        }

        public FilterModel(ChallengePhases filterType, List<ChallengeRelatedFilter> filterRelated)
        {
            FilterPhase = filterType;
            FilterProgress = ChallengeProgressFilter.AllExceptClosed;
            FilterRelated = filterRelated;
        }
    }
}
