/*
 * Challenge address that reports the about-page navigation type while carrying only the inherited
 * challenge id.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public class NavigateToAboutChallengePageAddress : NavigateToChallengeAddress
    {
        public NavigateToAboutChallengePageAddress(string challengeId) : base(challengeId)
        {
        }

        public override NavigationAddressType NavigationAddressType => NavigationAddressType.NavigateToAboutChallengePage;
    }
}
