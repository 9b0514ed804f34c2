/*
 * Navigation address for a suggestion within a challenge that keeps both ids. The suggestion
 * comment and reply addresses inherit from it.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public class NavigateToSuggestionAddress : PushNavigationAddressBase
    {
        public NavigateToSuggestionAddress(string challengeId, string suggestionId)
        {
            ChallengeId = challengeId;
            SuggestionId = suggestionId;
        }
        public readonly string ChallengeId;
        public readonly string SuggestionId;

        public override NavigationAddressType NavigationAddressType => NavigationAddressType.NavigateToSuggestion;
    }
}
