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
        // names 003 uses
        ideate = Ideate, learn = Learn, onHold = OnHold, urgent = Urgent, vote = Vote, AddSuggestion = 6, ChallengesAreIneed, CountChallengesAvailableToJoin, CountOfChallengesCreatedByUser, Discuss, InThisChallengesWithoutVote, NewIdeas, NewIdeasAvailable, YourChallenges, YourChallengesWithoutSuggestion, openInnovation
    }
}
