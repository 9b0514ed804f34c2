/*
 * Idea template field kinds; Numeric is another name for Metric (1).
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum IdeaTemplateDataTypes : short
    {
        Metric = 1,
        Question,
        // names 003 uses
        Numeric = Metric
    }
}
