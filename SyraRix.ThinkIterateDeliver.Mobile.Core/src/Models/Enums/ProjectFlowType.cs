/*
 * Project flow types: the platform 1 flows take 0–5, platform 2 takes 100, platform 3 takes 200
 * and the full flow takes 300. The older spellings are aliases, so parsing either spelling gives
 * the same value.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum ProjectFlowType : short
    {
        // Platform 1
        IdeationChallenge = 0,
        Hackathon = 1,
        IdeaBank = 2,
        ProblemFraming = 3,
        Brainstorming = 4,
        OpenChallenge = 5,

        // older spellings of the same types
        Ideation = IdeationChallenge,
        Ideabank = IdeaBank,
        Problemframing = ProblemFraming,
        Openchallenge = OpenChallenge,

        // Platform 2
        ValidationProject = 100,

        // Platform 3
        ImplementationProject = 200,

        // Full Flow
        FullFlow = 300
    }
}
