/*
 * Checks the parsers that turn e-mail and push links into a PushNavigationAddressBase registered
 * in the container, and the two strategies that insert a cell into an already sorted list. Mail
 * links are parsed after sign-in and the registered address is read back with Resolve; a push link
 * given a navigation service also opens the challenge screen. xUnit calls Dispose after each test,
 * which registers a null push URL.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.InsertSortedChallengeItremStrategy;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.News;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using ThinkIterateDeliver.Tests.Harness;
using Xunit;

namespace ThinkIterateDeliver.Tests.Core
{
    // The e-mail/push link parsers and the sorted inserts that the lists and link jobs rest on.
    public class NavigationRulesTests : IDisposable
    {
        // A registered target would be opened by the next main screen that starts.
        public void Dispose() => PushNotificationUrlParser.ParseAndRegisterUrl(null);

        /// <summary>
        /// Seeded challenge id placed in every link below.
        /// </summary>
        const string Challenge = "2b9c2f64-5a3e-4d8e-9a41-1c1d7f0a0001";

        /// <summary>
        /// Signs in, registers the link's address through the mail parser and returns whatever the
        /// container now resolves for PushNavigationAddressBase.
        /// </summary>
        static async Task<PushNavigationAddressBase> ParseMailLink(string url)
        {
            await AppHarness.SignIn("bob@acme.example", "Bob123!");
            EmailUrlParser.ParseAndRegisterUrl(url);
            return Mvx.IoCProvider.Resolve<PushNavigationAddressBase>();
        }

        [Theory]
        [InlineData("https://acme.ideas-portal.example/challenge/" + Challenge, NavigationAddressType.NavigateToChallenge)]
        [InlineData("https://acme.ideas-portal.example/challenge/" + Challenge + "/about", NavigationAddressType.NavigateToChallenge)]
        [InlineData("https://acme.ideas-portal.example/challenge/" + Challenge + "/workflow/ideate?postId=P1", NavigationAddressType.NavigateToIdea)]
        [InlineData("https://acme.ideas-portal.example/challenge/" + Challenge + "/workflow/learn?postId=P1", NavigationAddressType.NavigateToSuggestion)]
        [InlineData("https://acme.ideas-portal.example/challenge/" + Challenge + "/workflow/ideate?postId=P1&commentId=C1", NavigationAddressType.NavigateToIdeaComment)]
        [InlineData("https://acme.ideas-portal.example/challenge/" + Challenge + "/workflow/learn?postId=P1&commentId=C1&replyId=R1", NavigationAddressType.NavigateToSuggestionCommentReply)]
        [InlineData("not a link", NavigationAddressType.DoNotNavigate)]
        public async Task Mail_links_name_the_screen_they_open(string url, NavigationAddressType expected)
        {
            // The path picks the screen: a bare or /about challenge link opens the challenge,
            // workflow/ideate an idea, workflow/learn a suggestion; commentId or replyId in the
            // query narrows that to a comment or reply, and text that is not a link gives
            // DoNotNavigate.
            var address = await ParseMailLink(url);
            Assert.Equal(expected, address.NavigationAddressType);
        }

        [Fact]
        public async Task A_mail_link_keeps_its_ids()
        {
            // Assert.IsType also casts, so the challenge and post ids are read from the typed idea
            // address.
            var address = Assert.IsType<NavigateToIdeaAddress>(await ParseMailLink(
                "https://acme.ideas-portal.example/challenge/" + Challenge + "/workflow/ideate?postId=P7"));
            Assert.Equal((Challenge, "P7"), (address.ChallengeId, address.IdeaId));
        }

        [Fact]
        public async Task A_push_with_only_a_challenge_opens_its_details()
        {
            await AppHarness.SignIn("bob@acme.example", "Bob123!");
            var shown = AppHarness.Presenter.Shown.Count;
            var id = Guid.NewGuid();
            // Push URLs here are 'challenge:' followed by a Guid; with the navigation service
            // passed, the parser opens the details screen as well as registering the address.
            PushNotificationUrlParser.ParseAndRegisterUrl("challenge:" + id, Mvx.IoCProvider.Resolve<IMvxNavigationService>());
            var details = await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<ChallengeDetailsViewModel>().FirstOrDefault());
            Assert.Equal(id, details.ChallengeId);
            // Polled rather than asserted once, so the address may be registered after the screen
            // shows.
            await AppHarness.Until(() => Mvx.IoCProvider.Resolve<PushNavigationAddressBase>() is NavigateToChallengeAddress);
        }

        [Fact]
        public void An_empty_push_clears_the_pending_address()
        {
            AppHarness.EnsureStarted();
            // A null push registers EmptyAddress instead of leaving the previous address in place.
            PushNotificationUrlParser.ParseAndRegisterUrl(null);
            Assert.IsType<EmptyAddress>(Mvx.IoCProvider.Resolve<PushNavigationAddressBase>());
        }

        /// <summary>
        /// Builds an idea cell with the given likes and creation date; the title only labels it as
        /// likes/day of month, e.g. 5 likes on day 10 gives '5/10'.
        /// </summary>
        static ChallengeItemCellViewModel Cell(int likes, DateTime created)
        {
            var details = ActivityItemCellViewModel.CreateViewModel();
            details.ChallengeHeader = new ChallengeHeaderDetailsModel();
            return ChallengeItemCellViewModel.Create(details, Mvx.IoCProvider.Resolve<IMvxNavigationService>(),
                new IdeaExtendedDetails { Title = $"{likes}/{created:dd}", LikesCount = likes, CreatedDate = created });
        }

        [Fact]
        public void Sorted_inserts_place_a_cell_before_the_first_it_beats()
        {
            AppHarness.EnsureStarted();
            var day = new DateTime(2026, 1, 10);
            var popular = new ExtendedObservableCollection<ChallengeItemCellViewModel> { Cell(9, day), Cell(5, day), Cell(1, day) };
            // A later 5-like cell lands after the existing 5, which stays at index 1, so equal
            // likes keep the earlier-placed cell first; the 0-like cell goes to the end.
            new InsertMostPopularChallengeItemStrategy().InsertSorted(popular, Cell(5, day.AddDays(1)));
            new InsertMostPopularChallengeItemStrategy().InsertSorted(popular, Cell(0, day));
            Assert.Equal(new[] { 9, 5, 5, 1, 0 }, popular.Select(c => c.ChallengeItem.LikesCount));
            Assert.Equal(day, popular[1].ChallengeItem.CreatedDate);

            var recent = new ExtendedObservableCollection<ChallengeItemCellViewModel> { Cell(0, day.AddDays(2)), Cell(0, day) };
            // Newest first: the base+1 cell goes between base+2 and base, and the base-1 cell goes
            // last, giving days of month 12, 11, 10, 9.
            new InsertMostRecentChallengeItemStrategy().InsertSorted(recent, Cell(0, day.AddDays(1)));
            new InsertMostRecentChallengeItemStrategy().InsertSorted(recent, Cell(0, day.AddDays(-1)));
            Assert.Equal(new[] { 12, 11, 10, 9 }, recent.Select(c => c.ChallengeItem.CreatedDate.Day));
        }
    }
}
