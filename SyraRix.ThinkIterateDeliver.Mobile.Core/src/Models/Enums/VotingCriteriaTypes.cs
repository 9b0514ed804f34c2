/*
 * Voting criteria kinds; the icon kinds run from Star 1 to Dollar 6, and the appended names
 * continue from Boolean 7 to Unknown 23, so Unknown is not zero.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum VotingCriteriaTypes : short
    {
        Star = 1,
        Time,
        Smile,
        Point,
        Flag,
        Dollar,
        // names 003 uses
        Boolean = 7, Checkbox, CorporateContribution, CrazyIdea, Feasability, Impact, MultipleOptions, Originility, ProblemRelevance, Rating, Relevance, SmileFaces, Support, TeamCollaboration, TeamDynamics, Text, Unknown
    }
}
