/*
 * Turns a push notification's deep-link text into navigation: a challenge key opens the challenge
 * screen or, together with an idea or suggestion key, that item's detail screen fetched from the
 * services, and an achievement key opens the current user's achievements screen. Alongside this it
 * registers a PushNavigationAddressBase singleton in the IoC container naming the target, or an
 * EmptyAddress for empty text, replacing any earlier registration. Every call ends by publishing a
 * NotificationBadgeVisibilityChangedMessage with true. All services are resolved from
 * Mvx.IoCProvider at call time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.NavigationParameters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Suggestion;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.News;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Comments;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public class PushNotificationUrlParser
    {
        /// <summary>
        /// Keys are matched exactly and case-sensitively by the dictionary lookups below, so only
        /// these lowercase spellings are recognised.
        /// </summary>
        private const string challengeKey = "challenge";
        private const string ideaKey = "idea";
        private const string suggestionKey = "suggestion";
        private const string achievementKey = "achievement";

        /// <summary>
        /// Being async void, it cannot be awaited and returns to its caller at the first await.
        /// Without a navigationService nothing is fetched and the target is only registered, before
        /// the call returns (MainViewModel opens it on ProcessPushNavigationMessage). The badge
        /// message is published only after all awaited navigation has finished.
        /// </summary>
        public static async void ParseAndRegisterUrl(string url, IMvxNavigationService navigationService = null)
        {
            Logger.Log(" ----- ParseAndRegisterUrl  ------- ");
            if (!string.IsNullOrEmpty(url))
            {
                //parse url: (challenge id , idea id...)
                var parsedUrl = new Dictionary<string, string>();
                // Example: "challenge:C1|idea:I1" splits on '|' into two segments, then on ':'
                // into the map {challenge: C1, idea: I1}. Empty segments such as those from "||"
                // are dropped.
                var deeplinkArray = url.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var deepLink in deeplinkArray)
                {
                    var parameters = deepLink.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    // A segment with three or more parts, such as "a:b:c", is ignored. A bare key,
                    // or "key:" whose empty part is removed, is stored with an empty value. Add
                    // throws if the same key appears twice.
                    if (parameters.Count() == 2)
                    {
                        var key = parameters[0];
                        var value = parameters[1];
                        parsedUrl.Add(key, value);
                    } 
                    else if (parameters.Count() == 1)
                    {
                        parsedUrl.Add(parameters[0], "");
                    }
                }

                var coverService = Mvx.IoCProvider.Resolve<IImageFileService>();
                // One details view model is shared by the idea and suggestion branches. Each
                // branch sets its ChallengeHeader before building the cell view model.
                var _challengeDetailsViewModel = ActivityItemCellViewModel.CreateViewModel();
                if (parsedUrl.ContainsKey(challengeKey))
                {
                    // The id text is later passed to new Guid, which throws FormatException unless
                    // it is valid Guid text.
                    var challengeId = parsedUrl[challengeKey];
                    // Declared as the base type because RegisterSingleton infers its generic
                    // argument from the variable. The address is therefore always registered under
                    // PushNavigationAddressBase, whichever subclass it holds.
                    PushNavigationAddressBase pushNavigationAddress = new NavigateToChallengeAddress(challengeId);
                    // The challenge screen opens only when challenge is the sole key. With any
                    // other key also present, only the later branches navigate.
                    if (parsedUrl.Count == 1 && navigationService != null)
                    {
                        await navigationService.Navigate<ViewModels.Think.ChallengeDetailsViewModel, ChallengeDetailNavigationParameter>(new ChallengeDetailNavigationParameter(new System.Guid(challengeId)));
                    }

                    var challengeService = Mvx.IoCProvider.Resolve<IChallengeService>();

                    if (parsedUrl.ContainsKey(ideaKey))
                    {
                        // The address is replaced before the fetch, so it names the idea even if
                        // the idea is not found and no screen opens.
                        pushNavigationAddress = new NavigateToIdeaAddress(challengeId, parsedUrl[ideaKey]);
                        IdeaExtendedDetails idea = navigationService == null ? null : await Mvx.IoCProvider
                                                            .Resolve<IChallengeIdeaService>()
                                                            .GetItemAsync(new Guid(parsedUrl[ideaKey]), ChallengePhases.Ideation);
                        // Navigation needs a loaded idea with a title. The header comes from the
                        // idea's own ChallengeId, not from the challenge id in the url.
                        if ((idea != null) && idea.Title != null)
                        {
                            ChallengeHeaderDetailsModel challengeData = await challengeService.GetChallngeHeaderById(idea.ChallengeId);
                            _challengeDetailsViewModel.ChallengeHeader = challengeData;

                            ChallengeItemCellViewModel viewModel = ChallengeItemCellViewModel.Create(_challengeDetailsViewModel, navigationService, idea);

                            // The tuple holds the item, the image service, the phase (Ideation
                            // here), an empty string, an empty sibling list, the shared details
                            // view model and the item's cell view model.
                            await navigationService.Navigate<ChallengeItemDetailViewModel, Tuple<
                                                                GenericChallengeItem,
                                                                IImageFileService,
                                                                ChallengePhases,
                                                                string,
                                                                List<ChallengeItemCellViewModel>,
                                                                ChallengeDetailsViewModel,
                                                                ChallengeItemCellViewModel
                                                                >>
                                (new Tuple<
                                        GenericChallengeItem,
                                        IImageFileService,
                                        ChallengePhases,
                                        string,
                                        List<ChallengeItemCellViewModel>,
                                        ChallengeDetailsViewModel,
                                        ChallengeItemCellViewModel
                                        >(idea, coverService, ChallengePhases.Ideation, String.Empty, new List<ChallengeItemCellViewModel>(), _challengeDetailsViewModel, viewModel));
                        }
                    }
                    // This branch is independent of the idea branch. A url carrying both keys
                    // opens the idea screen, then the suggestion screen, and the registered
                    // address ends up naming the suggestion.
                    if (parsedUrl.ContainsKey(suggestionKey))
                    {
                        pushNavigationAddress = new NavigateToSuggestionAddress(challengeId, parsedUrl[suggestionKey]);
                        SuggestionDetails suggestion = navigationService == null ? null : await Mvx.IoCProvider
                                                                .Resolve<IChallengeSuggestionService>()
                                                                .GetSuggestionAsync(new Guid(parsedUrl[suggestionKey]));
                        if ((suggestion != null) && suggestion.Title != null)
                        {
                            ChallengeHeaderDetailsModel challengeData = await challengeService.GetChallngeHeaderById(suggestion.ChallengeId);
                            _challengeDetailsViewModel.ChallengeHeader = challengeData;

                            ChallengeItemCellViewModel viewModel = ChallengeItemCellViewModel.Create(_challengeDetailsViewModel, navigationService, suggestion);

                            await navigationService.Navigate<ChallengeItemDetailViewModel, Tuple<
                                                                GenericChallengeItem,
                                                                IImageFileService,
                                                                ChallengePhases,
                                                                string,
                                                                List<ChallengeItemCellViewModel>,
                                                                ChallengeDetailsViewModel,
                                                                ChallengeItemCellViewModel
                                                                >>
                                (new Tuple<
                                        GenericChallengeItem,
                                        IImageFileService,
                                        ChallengePhases,
                                        string,
                                        List<ChallengeItemCellViewModel>,
                                        ChallengeDetailsViewModel,
                                        ChallengeItemCellViewModel
                                        >(suggestion, coverService, ChallengePhases.Suggestion, String.Empty, new List<ChallengeItemCellViewModel>(), _challengeDetailsViewModel, viewModel));
                        }
                    }
                    // Without a challenge key nothing is registered on this path.
                    Mvx.IoCProvider.RegisterSingleton(pushNavigationAddress);
                }

                // Handled apart from the challenge branch, so it also runs when a challenge key is
                // present.
                if (parsedUrl.ContainsKey(achievementKey) && navigationService != null)
                {
                    var userContext = Mvx.IoCProvider.Resolve<IUserContext>();
                    var user = await Mvx.IoCProvider.Resolve<IUserProfileService>().GetUserInfoAsync(userContext.UID);
                    await navigationService.Navigate<AchievementsViewModel, Models.Users.UserHoverInfoModel>(user);
                }
            }
            else
            {
                // An empty or null url registers an EmptyAddress under the same base type,
                // replacing any pending target.
                PushNavigationAddressBase emptyAddress = new EmptyAddress();
                Mvx.IoCProvider.RegisterSingleton(emptyAddress);
            }

            //Show notification badge
            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            // Sent on every call, including empty urls.
            messenger.Publish(new NotificationBadgeVisibilityChangedMessage(typeof(PushNotificationUrlParser), true));
        }
    }
}
