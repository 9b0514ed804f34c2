/*
 * Page ids are grouped in blocks: 0–3, 51–52, then list/details pairs at 100, 200 and 300, with
 * each details page one above its list.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum PageType : short
    {
        Activity = 0,
        Dashboard,
        Users,
        AllProjects,
        MyIdeas = 51,
        MyDraftIdeas,
        S1ProjectList = 100,
        S1ProjectDetails,
        S2ProjectList = 200,
        S2ProjectDetails,
        S3ProjectList = 300,
        S3ProjectDetails,
    }
}
