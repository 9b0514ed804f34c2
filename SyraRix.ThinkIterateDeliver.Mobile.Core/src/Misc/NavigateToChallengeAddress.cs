/*
 * Navigation address for a challenge that holds its id and reports the challenge navigation type.
 * The about-page address extends it.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public class NavigateToChallengeAddress : PushNavigationAddressBase
    {
        public NavigateToChallengeAddress(string challengeId)
        {
            ChallengeId = challengeId;
        }

        public readonly string ChallengeId;
        public override NavigationAddressType NavigationAddressType => NavigationAddressType.NavigateToChallenge;
    }
}
