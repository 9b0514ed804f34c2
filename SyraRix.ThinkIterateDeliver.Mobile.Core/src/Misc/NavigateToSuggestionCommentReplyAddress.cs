/*
 * Suggestion comment address extended with a reply id that reports the suggestion-comment-reply
 * type. EmailUrlParser picks it for reply links in the learn workflow.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public class NavigateToSuggestionCommentReplyAddress : NavigateToSuggestionCommentAddress
    {
        public readonly string ReplyId;

        public NavigateToSuggestionCommentReplyAddress(string challengeId, string suggestionId, string commentId,
            string replyId) : base(challengeId, suggestionId, commentId)
        {
            ReplyId = replyId;
        }

        public override NavigationAddressType NavigationAddressType => NavigationAddressType.NavigateToSuggestionCommentReply;
    }
}
