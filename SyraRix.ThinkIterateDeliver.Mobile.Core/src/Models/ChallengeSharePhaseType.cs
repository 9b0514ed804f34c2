/*
 * Share scopes numbered from 1; Learn to Experiment sit one above their ChallengePhases values.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public enum ChallengeSharePhaseType : long
    {
        WholeChallenge = 1,
        Learn = 2,
        Ideate = 3,
        Vote = 4,
        Experiment = 5
    }
}
