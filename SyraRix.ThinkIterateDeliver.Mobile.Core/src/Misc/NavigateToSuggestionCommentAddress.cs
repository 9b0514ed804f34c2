/*
 * Suggestion address that adds the id of a comment on that suggestion and reports the
 * suggestion-comment navigation type.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public class NavigateToSuggestionCommentAddress : NavigateToSuggestionAddress
    {
        public NavigateToSuggestionCommentAddress(string challengeId, string suggestionId, string commentId) : base(
            challengeId, suggestionId)
        {
            CommentId = commentId;
        }

        public readonly string CommentId;

        public override NavigationAddressType NavigationAddressType => NavigationAddressType.NavigateToSuggestionComment;
    }
}
