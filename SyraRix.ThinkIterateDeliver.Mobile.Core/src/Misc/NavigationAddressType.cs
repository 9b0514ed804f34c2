/*
 * Lists the navigation targets a caller can pick, from challenge, idea and suggestion pages down
 * to comment replies, plus UnlinkIdea and DoNotNavigate.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public enum NavigationAddressType
    {
        NavigateToChallenge,
        NavigateToIdea,
        NavigateToSuggestion,
        NavigateToLinkedIdeasList,
        UnlinkIdea,
        NavigateToIdeaComment,
        NavigateToIdeaCommentReply,
        NavigateToSuggestionComment,
        NavigateToSuggestionCommentReply,
        NavigateToAboutChallengePage,
        DoNotNavigate
    }
}
