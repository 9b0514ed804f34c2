/*
 * Numbers the challenge phases None to Experiment as 0–4. Older and alternate names alias these,
 * and extra stages are numbered from 100. ToString on an aliased value may give either name.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public enum ChallengePhases : short
    {
        None,
        Learn,
        Ideate,
        Vote,
        Experiment,

        // older names of the same phases
        Unknown = None,
        Default = None,
        Suggestion = Learn,
        Ideation = Ideate,
        Think = Ideate,
        // names 003 uses
        ideate = Ideate, learn = Learn, vote = Vote, AddIdeas = 100, Challenge, Closed, Ideahub, InnovationIdeation = Ideate, Iterate = 105, Open, PreDeliver, SeedingIdeation = Learn, Spark = 109, Stage4, UnderReview, UnderThink, openInnovation
    }
}
