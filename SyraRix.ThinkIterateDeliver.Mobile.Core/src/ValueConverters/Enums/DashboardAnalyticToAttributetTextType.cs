/*
 * Enumerates dashboard analytic text kinds; the lowercase and descriptive names below are aliases
 * that share the numeric values of the six main members.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters.Enums
{
    public enum DashboardAnalyticToAttributetTextType
    {
        Learn,
        Ideate,
        Vote,
        OnHold,
        Urgent,
        IsPublic,
        // names 003 uses, each the sentence of the count that it is bound to
        ideate = Ideate, learn = Learn, onHold = OnHold, urgent = Urgent, vote = Vote, openInnovation = IsPublic + 1,
        /// <summary>
        /// Values resolve as Ideate is 1, Learn 0 and openInnovation 6 (IsPublic 5 plus 1), so
        /// YourChallenges equals AddSuggestion; with duplicate values, Enum.ToString may return any
        /// name that shares a value.
        /// </summary>
        YourChallenges = Ideate, AddSuggestion = Ideate, YourChallengesWithoutSuggestion = Learn, Discuss = Learn, InThisChallengesWithoutVote = Vote,
        NewIdeas = OnHold, NewIdeasAvailable = Urgent, CountOfChallengesCreatedByUser = Urgent, ChallengesAreIneed = openInnovation, CountChallengesAvailableToJoin = openInnovation
    }
}
