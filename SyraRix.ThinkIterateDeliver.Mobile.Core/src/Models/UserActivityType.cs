/*
 * Activity report groupings take 0–3, with the appended names running from Challenge 4 to Users
 * 13.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public enum UserActivityType
    {
        Overall = 0,
        ByUser = 1,
        ByChallenge = 2,
        ByTeam = 3,
        // names 003 uses
        Challenge = 4, Commnity, Post, Team, TeamActionInitiators, Timeline, TopTeamParticipationActionInitiators, TotalContribution, UserActionInitiators, Users
    }
}
