/*
 * Navigation address for an idea inside a challenge that holds both ids. The idea comment address
 * builds on it to add a comment id.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public class NavigateToIdeaAddress : PushNavigationAddressBase
    {
        public NavigateToIdeaAddress(string challengeId, string ideaId)
        {
            ChallengeId = challengeId;
            IdeaId = ideaId;
        }

        public readonly string ChallengeId;
        public readonly string IdeaId;

        public override NavigationAddressType NavigationAddressType => NavigationAddressType.NavigateToIdea;
    }
}
