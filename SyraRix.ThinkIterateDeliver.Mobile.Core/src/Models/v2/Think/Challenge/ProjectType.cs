/*
 * Project types with the same numbers as ProjectFlowType's main names, without its older
 * spellings.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge
{
    public enum ProjectType : short
    {
        IdeationChallenge = 0,
        Hackathon = 1,
        IdeaBank = 2,
        ProblemFraming = 3,
        Brainstorming = 4,
        OpenChallenge = 5,
        ValidationProject = 100,
        ImplementationProject = 200,
        FullFlow = 300
    }
}
