using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge
{
    public class ProjectsSearchSpecification
    {
        public ProjectsSearchSpecification()
        {
            ProjectsViewType = ProjectsViewType.Tiles;
            RecentPopularFilter = OrderBySearchState.Recent;
            SearchQuery += "*";
            Pagination = new PagingModel { Skip = 0, Take = 30 };
            ProjectType = new[] { SearchEntityType.Challenge, SearchEntityType.Iterate, SearchEntityType.Deliver };
            ProjectFlowType = new ProjectFlowType[] { }; // no one is chosen by default
            ProjectAccessType = ProjectAccessTypes.All;
            RelatedToMe = new RelatedToMeFilter[] { }; // no one is chosen by default;
            ProjectStatus = new[] { ProjectStatusFilter.Active, ProjectStatusFilter.Urgent, ProjectStatusFilter.OnHold };
            ProjectStage = new short[] { }; // no one is chosen by default;
            Categories = new string[] { }; // no one is chosen by default;
            RelatedTo = new RelatedToFilter[] { }; // no one is chosen by default;
            Users = new string[] { }; // no one is chosen by default;
            Teams = new string[] { }; // no one is chosen by default;
        }

        public ProjectsViewType ProjectsViewType { get; set; }
        public PagingModel Pagination { get; set; }
        public string SearchQuery { get; set; }



        // Filters
        public SearchEntityType[] ProjectType { get; set; }
        public ProjectFlowType[] ProjectFlowType { get; set; }
        public ProjectAccessTypes ProjectAccessType { get; set; }
        public ProjectStatusFilter[] ProjectStatus { get; set; }
        public short[] ProjectStage { get; set; }
        public string[] Categories { get; set; }
        public DateRangeModified DateRange { get; set; }
        public RelatedToMeFilter[] RelatedToMe { get; set; }
        public RelatedToFilter[] RelatedTo { get; set; }
        public string[] Users { get; set; }
        public string[] Teams { get; set; }
        public OrderBySearchState RecentPopularFilter { get; set; }
    }
}
