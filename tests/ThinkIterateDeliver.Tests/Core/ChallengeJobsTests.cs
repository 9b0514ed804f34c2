/*
 * Drives the app's challenge screens end to end through AppHarness: each test signs in, loads or
 * navigates to a view model, runs its commands and then polls with AppHarness.Until for the
 * asynchronous result before asserting. New screens are found by counting
 * AppHarness.Presenter.Shown before a command and searching only the entries added after it. Some
 * expectations are read from Backend.Store under its Gate lock, so they follow the server's
 * current data rather than fixed values. The first Fact tests walk whole jobs; the later ones pin
 * single rules those jobs depend on.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.NavigationParameters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using ThinkIterateDeliver.Tests.Harness;
using Xunit;

namespace ThinkIterateDeliver.Tests.Core
{
    // The challenge list, its sort and filters, a challenge's details, more details and linked ideas, through the app's view models.
    public class ChallengeJobsTests
    {
        /// <summary>
        /// Challenge ids, each parsed with new Guid both for navigation and for store lookups.
        /// </summary>
        const string GreenerOffices = "630a2a5f-1adf-5527-9768-8185c8798812";
        const string FasterOnboarding = "d7746b4d-6b96-5869-8454-3f0cc345e5d5";
        const string RobotsPilot = "8ab99195-f14e-5173-8ffe-0cfd12fe38ab";
        const string PaperlessInvoices = "edde8ecc-c180-5fd7-a30b-372b4fb543d1";
        const string MentoringProgram = "e43a7c7b-b979-59e1-925b-e45bd38bfc98";

        /// <summary>
        /// Initialization must finish before ViewAppeared, so the first page is requested only once
        /// the view model is ready; the defaults sign in as alice.
        /// </summary>
        static async Task<ThinkViewModel> OpenList(string email = "alice@acme.example", string password = "Alice123!")
        {
            await AppHarness.SignIn(email, password);
            var think = AppHarness.Load<ThinkViewModel>();
            await think.InitializeTask;
            think.ViewAppeared();
            return think;
        }

        /// <summary>
        /// The count taken before the command makes the poll search only screens shown after it, so
        /// an older screen of type T is never returned; with 3 shown before, the search starts at
        /// index 3.
        /// </summary>
        static async Task<T> Open<T>(Action command) where T : class
        {
            var shown = AppHarness.Presenter.Shown.Count;
            command();
            return await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<T>().FirstOrDefault());
        }

        /// <summary>
        /// Awaiting InitializeTask lets the page's counts and current selections load before a test
        /// changes or reads them.
        /// </summary>
        static async Task<FilterViewModel> OpenFilter(ThinkViewModel think)
        {
            var filter = await Open<FilterViewModel>(() => think.OpenFilterPage.Execute(null));
            await filter.InitializeTask;
            return filter;
        }

        /// <summary>
        /// Navigates through the IoC navigation service instead of the list, so any challenge opens
        /// without paging the list to find it.
        /// </summary>
        static async Task<ChallengeDetailsViewModel> OpenChallenge(string id, string email = "alice@acme.example", string password = "Alice123!")
        {
            await AppHarness.SignIn(email, password);
            var details = await Open<ChallengeDetailsViewModel>(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>()
                .Navigate<ChallengeDetailsViewModel, ChallengeDetailNavigationParameter>(new ChallengeDetailNavigationParameter(new Guid(id))));
            await details.InitializeTask;
            return details;
        }

        /// <summary>
        /// The change is expected to start a reload, and the wait ends once IsInitialLoading is
        /// false.
        /// </summary>
        static async Task Reloaded(ChallengeDetailsViewModel details, Action change)
        {
            change();
            await AppHarness.Until(() => !details.IsInitialLoading);
        }

        [Fact]
        public async Task The_list_shows_its_cells_pages_past_ten_refreshes_and_finds_by_text()
        {
            var think = await OpenList();
            // The first page holds exactly ten cells.
            Assert.Equal(10, think.Challenges.Count);
            var greener = think.Challenges.Single(c => c.Name == "Greener offices");
            Assert.Equal((ChallengePhases.Ideate, "Creator", "Internal challenge", "Ideation challenge"), (greener.Stage, greener.AccessType, greener.AccessLevel, greener.ProjectType));

            // The wait also needs IsLoadingMore to end, so HasMoreItemsToLoad is read after the
            // second page has landed; the distinct-id check shows the appended page repeats no
            // cell.
            think.LoadMoreCommand.Execute(null);
            await AppHarness.Until(() => think.Challenges.Count > 10 && !think.IsLoadingMore);
            Assert.False(think.HasMoreItemsToLoad);
            Assert.Equal(think.Challenges.Count, think.Challenges.Select(c => c.Challenge.Id).Distinct().Count());

            // Refresh replaces the paged list with a single page of ten again.
            think.RefreshChallengesCommand.Execute(null);
            await AppHarness.Until(() => think.Challenges.Count == 10 && !think.IsLoading);

            // Search is switched on before the key is set; "robot" is expected to leave one title.
            think.IsSearchEnable = true;
            think.SearchKey = "robot";
            await AppHarness.Until(() => think.Challenges.Count == 1);
            Assert.Equal("Warehouse robots pilot", think.Challenges[0].Name);
        }

        [Fact]
        public async Task Chosen_filters_narrow_the_list_show_as_chips_and_come_off_one_by_one_or_all_at_once()
        {
            var think = await OpenList();
            var filter = await OpenFilter(think);
            // The wait below shows that stage (short)1 leaves only Learn cells.
            filter.SetProjectStageFilter.Execute((short)1);
            filter.SetProjectStatusFilter.Execute(ProjectStatusFilter.Active);
            filter.SetOrderBySearchStateFilter.Execute(OrderBySearchState.ByVisitCount);
            // Complete applies the choices; the chips come in the order sort, stage, status, as
            // asserted next.
            filter.Complete.Execute(null);
            await AppHarness.Until(() => think.SelectedFilters.Count == 3 && think.Challenges.All(c => c.Stage == ChallengePhases.Learn));
            Assert.Equal(new[] { "MOST  POPULAR", "Learn", "Active" }, think.SelectedFilters.Select(f => f.FilterName));

            // Deleting the Learn chip lifts only the stage filter: Ideate cells return, while the
            // Active status still keeps closed challenges out.
            think.SelectedFilters.Single(f => f.FilterName == "Learn").DeleteSelectedFilter.Execute(null);
            await AppHarness.Until(() => think.SelectedFilters.Count == 2 && think.Challenges.Any(c => c.Stage == ChallengePhases.Ideate));
            Assert.DoesNotContain(think.Challenges, c => c.Challenge.IsClosed);

            filter = await OpenFilter(think);
            // Reset on a reopened page clears all three filters, so closed challenges return and
            // the list is back to one page of ten.
            filter.ResetAllFiltersCommand.Execute(null);
            filter.Complete.Execute(null);
            await AppHarness.Until(() => think.SelectedFilters.Count == 0 && think.Challenges.Any(c => c.Challenge.IsClosed));
            Assert.Equal(10, think.Challenges.Count);
        }

        [Fact]
        public async Task A_challenge_shows_its_header_the_ideas_of_the_chosen_phase_in_either_sort_and_what_the_user_may_do()
        {
            var details = await OpenChallenge(GreenerOffices);
            Assert.Equal(("Greener offices", ChallengePhases.Ideate), (details.ChallengeHeader.Name, details.CurrentTabPhase));
            string newest; // other tests add ideas to this challenge, so its seeded ones may lie past the first page
            // The newest idea is read under the store lock so another test's insert cannot race
            // the query.
            lock (Backend.Store.Gate) newest = Backend.Store.Ideas(new Guid(GreenerOffices)).OrderByDescending(i => i.CreatedDate).First().Title;
            Assert.Contains(details.ChallengeItemDetails, c => c.ChallengeItem.Title == newest);
            // For alice on this challenge: the add-post flag is true, chat is open and joining is
            // not offered.
            Assert.True(details.IsAddPostButtonHidden && details.CanJoinToChat && !details.CanJoinToChallenge);

            // Ascendant maps to MostPopular; pinned ideas are left out of the order check, and the
            // rest must run from most to fewest likes.
            await Reloaded(details, () => details.ApplyFilter.Execute(SortType.Ascendant));
            Assert.Equal(ProjectRecentPopularFilter.MostPopular, details.ActiveIdeaSuggestionsSortType);
            var likes = details.ChallengeItemDetails.Where(c => !c.ChallengeItem.IsPinned).Select(c => c.ChallengeItem.LikesCount).ToList();
            Assert.Equal(likes.OrderByDescending(n => n), likes);

            // Switching the tab reloads; for the Learn phase with no posts the zero state shows
            // and the add-post flag turns false.
            await Reloaded(details, () => details.CurrentTabPhase = ChallengePhases.Learn);
            Assert.True(details.ShowZeroState);
            Assert.Equal(("Learn is over", "No posts yet"), (details.PhaseStateMessageTitle, details.ZeroStateTitle));
            Assert.False(details.IsAddPostButtonHidden);
        }

        [Fact]
        public async Task More_details_show_the_phase_dates_and_success_criteria_and_a_linked_idea_opens_its_list()
        {
            var details = await OpenChallenge(GreenerOffices);
            var more = await Open<ChallengeMoreDetailsViewModel>(() => details.ShowMoreChallengeDetailsCommand.Execute(null));
            await more.InitializeTask;
            var learn = details.ChallengeHeader.Stages.Single(s => s.Phase == ChallengePhases.Learn);
            // The quoted slashes keep the format from using the culture's date separator; a null
            // end date gives null on both sides.
            Assert.Equal(learn.EndDate?.ToString("MM'/'dd'/'yyyy"), more.ChallengePhasesDuration.LearnPhaseDurationEnd);
            Assert.Equal(new[] { "Impact", "Effort" }, more.VotingCriterias.Select(c => c.Name));
            Assert.Contains(more.Categories, c => c.CategoryName == "Sustainability");

            details = await OpenChallenge(FasterOnboarding);
            // Single fails if the title is missing or appears twice among this challenge's ideas.
            var parent = details.ChallengeItemDetails.Single(c => c.ChallengeItem.Title == "Onboarding checklist app");
            var linked = await Open<LinkedIdeasViewModel>(() => parent.ShowLinkedIdeasCommand.Execute(null));
            // The title carries the count in singular form for one linked idea.
            Assert.Equal("1 Linked Idea", linked.Title);
            Assert.Equal("Laptop ready on day one", linked.LinkedIdeas.Single().ChallengeItem.Title);
        }

        // ---- rules the jobs rest on ----

        [Theory]
        [InlineData(RelatedToMeFilter.Created)]
        [InlineData(RelatedToMeFilter.Participate)]
        [InlineData(RelatedToMeFilter.CanJoin)]
        [InlineData(ProjectStatusFilter.Closed)]
        [InlineData(ProjectStatusFilter.Urgent)]
        [InlineData(ProjectAccessTypes.Private)]
        public async Task Each_filter_the_filter_page_offers_keeps_only_the_challenges_it_names(object chosen)
        {
            var think = await OpenList();
            var filter = await OpenFilter(think);
            // Each chosen value maps to the test every remaining cell must pass; the default arm
            // covers Private, meaning neither public nor external.
            Func<SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.ChallengeListItemModel, bool> keeps = chosen switch
            {
                RelatedToMeFilter.Created => c => c.IsCreator,
                RelatedToMeFilter.Participate => c => c.IsContributor,
                RelatedToMeFilter.CanJoin => c => c.IsPublic && !c.IsCreator && !c.IsResponsible && !c.IsContributor,
                ProjectStatusFilter.Closed => c => c.IsClosed,
                ProjectStatusFilter.Urgent => c => c.IsUrgent,
                _ => c => !c.IsPublic && !c.IsExternal,
            };
            // InlineData passes the value as object, so pattern matching picks the command that
            // takes its enum type.
            if (chosen is RelatedToMeFilter related) filter.SetRelatedToMeFilter.Execute(related);
            else if (chosen is ProjectStatusFilter status) filter.SetProjectStatusFilter.Execute(status);
            else filter.SetProjectAccessTypeFilter.Execute((ProjectAccessTypes)chosen);
            filter.Complete.Execute(null);
            // The wait needs exactly one chip and loading finished before every cell is checked
            // against the predicate.
            await AppHarness.Until(() => think.SelectedFilters.Count == 1 && !think.IsLoading && think.Challenges.All(c => keeps(c.Challenge)));
            // CanJoin may leave nothing for alice, so only the other filters must keep at least
            // one challenge.
            if (chosen is not RelatedToMeFilter.CanJoin) Assert.NotEmpty(think.Challenges);
        }

        [Fact]
        public async Task The_filter_page_counts_what_the_list_holds_per_phase()
        {
            var think = await OpenList();
            // Paging to the end first makes the list hold every challenge, so the filter page's
            // counts, kept as strings, can be matched against it.
            think.LoadMoreCommand.Execute(null);
            await AppHarness.Until(() => !think.HasMoreItemsToLoad && !think.IsLoadingMore);
            var filter = await OpenFilter(think);
            Assert.Equal(think.Challenges.Count(c => c.Stage == ChallengePhases.Learn).ToString(), filter.LearnCount);
            Assert.Equal(think.Challenges.Count(c => c.Challenge.IsClosed).ToString(), filter.ClosedCount);
            // Close leaves the page without applying any filter.
            filter.Close.Execute(null);
        }

        [Theory]
        [InlineData(ChallengePhases.Vote)]
        [InlineData(ChallengePhases.Experiment)]
        public async Task A_phase_that_has_not_started_hides_its_ideas_and_says_when_it_starts(ChallengePhases phase)
        {
            var details = await OpenChallenge(GreenerOffices);
            // The enum name fills the message, e.g. "Vote has not started yet", shown as both
            // title and zero-state title, with the start date in the same slash format as the
            // description.
            await Reloaded(details, () => details.CurrentTabPhase = phase);
            var start = details.ChallengeHeader.Stages.First(s => s.Phase == phase).StartDate?.ToString("MM'/'dd'/'yyyy");
            var message = $"{phase} has not started yet";
            Assert.Equal((message, $"Starts on {start}", message), (details.PhaseStateMessageTitle, details.PhaseStateMessageDescription, details.ZeroStateTitle));
            Assert.True(details.IsHiddenStageEnabled && !details.IsAddPostButtonHidden);
        }

        [Fact]
        public async Task A_closed_challenge_says_so_and_offers_neither_adding_nor_joining()
        {
            // This challenge is closed, so the big overlay message is shown and neither adding nor
            // joining is offered.
            var details = await OpenChallenge(RobotsPilot);
            Assert.True(details.NeedToShowBigMessage);
            Assert.Equal("This project is closed.", details.OverlayMessage);
            Assert.False(details.IsAddPostButtonHidden || details.CanJoinToChallenge);
        }

        [Theory]
        [InlineData("Cancel", true)]
        [InlineData("Join", false)]
        public async Task A_user_outside_a_public_challenge_may_join_it_and_then_add_and_chat(string answer, bool stillOutside)
        {
            // Each case opens its own challenge as bob, so the Join case's new membership cannot
            // change what the Cancel case sees.
            var details = await OpenChallenge(stillOutside ? PaperlessInvoices : MentoringProgram, "bob@acme.example", "Bob123!");
            Assert.True(details.CanJoinToChallenge && !details.CanJoinToChat && !details.IsAddPostButtonHidden);
            // The queued answer is taken by the confirmation dialog the join command shows.
            AppHarness.DialogAnswers.Enqueue(answer);
            details.JoinToChallengeCommand.Execute(null);
            // On Cancel the wait ends once the dialog has taken the answer; on Join it ends once
            // chat becomes available.
            await AppHarness.Until(() => stillOutside ? AppHarness.DialogAnswers.IsEmpty : details.CanJoinToChat);
            Assert.Equal(stillOutside, details.CanJoinToChallenge);
            // After joining, the flags match a member's: no join offer and the add-post flag true,
            // as seen for alice above.
            Assert.Equal(!stillOutside, details.IsAddPostButtonHidden);
        }
    }
}
