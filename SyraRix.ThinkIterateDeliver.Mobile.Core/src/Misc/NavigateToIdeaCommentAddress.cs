/*
 * Idea address that adds the id of one comment on that idea and reports the idea-comment
 * navigation type.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public class NavigateToIdeaCommentAddress : NavigateToIdeaAddress
    {
        public readonly string CommentId;

        public NavigateToIdeaCommentAddress(string challengeId, string ideaId, string commentId) : base(challengeId, ideaId)
        {
            CommentId = commentId;
        }

        public override NavigationAddressType NavigationAddressType => NavigationAddressType.NavigateToIdeaComment;
    }
}
