/*
 * Idea comment address extended with a reply id that reports the idea-comment-reply type.
 * EmailUrlParser builds it only when all four ids are present.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public class NavigateToIdeaCommentReplyAddress : NavigateToIdeaCommentAddress
    {
        public readonly string ReplyId;

        public NavigateToIdeaCommentReplyAddress(string challengeId, string ideaId, string commentId, string replyId)
            : base(challengeId, ideaId, commentId)
        {
            ReplyId = replyId;
        }

        public override NavigationAddressType NavigationAddressType => NavigationAddressType.NavigateToIdeaCommentReply;
    }
}
