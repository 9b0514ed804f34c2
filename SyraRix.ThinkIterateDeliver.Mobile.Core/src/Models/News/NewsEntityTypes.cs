/*
 * Entity kinds a news item can refer to, numbered from Challenge (1) to ExperimentArtifact (11).
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.News
{
    public enum NewsEntityTypes
    {
        Challenge = 1,
        Suggestion,
        Idea,
        XdWorkshop,
        IterateProject,
        Assumption,
        DeliverProject,
        KeyResult,
        Platform,
        Experiment,
        ExperimentArtifact
    }
}
