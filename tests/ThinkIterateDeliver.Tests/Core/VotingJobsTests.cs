/*
 * Drives the voting and results screens through the MvvmCross navigation service as an idea's
 * actions would, against the backend that AppHarness starts. Ideas are fetched fresh through
 * IChallengeIdeaService for the Vote phase of the Stage challenge, so assertions after a submit
 * read what the server stored. A voting test opens the screen, rates criteria, submits and awaits
 * the close result; tests that submit clear their votes through IVotingService in finally, so
 * later tests start without them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using ThinkIterateDeliver.Tests.Harness;
using Xunit;

namespace ThinkIterateDeliver.Tests.Core
{
    // Voting on the ideas of the Vote-phase challenge "Faster onboarding" (two criteria: Impact, required; Effort) and its results.
    public class VotingJobsTests
    {
        /// <summary>
        /// Stage is the challenge id passed with every idea and vote call; Buddy, Laptop and
        /// Checklist are ideas in it.
        /// </summary>
        static readonly Guid Stage = Guid.Parse("602c503d-4def-5f64-b0d9-9c600636610f");
        static readonly Guid Buddy = Guid.Parse("84585f6e-a317-51f1-9419-739ed4059342");
        static readonly Guid Laptop = Guid.Parse("01e12955-6f22-553a-860b-8ef987ca2a30");
        static readonly Guid Checklist = Guid.Parse("bec5a64a-ace6-5941-934e-c38fe4f50745");

        static Task<IdeaExtendedDetails> Idea(Guid id) => Mvx.IoCProvider.Resolve<IChallengeIdeaService>().GetItemAsync(id, ChallengePhases.Vote, Stage);

        /// <summary>
        /// Clears the votes on each given idea in turn.
        /// </summary>
        static async Task ClearAll(params Guid[] ideas)
        {
            foreach (var id in ideas) await Mvx.IoCProvider.Resolve<IVotingService>().ClearVotes(id, Stage);
        }

        // Opens the voting screen as an idea's vote action does; returns it once initialized and the task of its close result.
        static async Task<(VotingViewModel Voting, Task<int> Closed)> OpenVoting(IdeaExtendedDetails idea)
        {
            var shown = AppHarness.Presenter.Shown.Count;
            // Navigate with a result type returns a task that completes with the result when the
            // screen closes; it is kept, not awaited, so the test can work the open screen.
            var closed = Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<VotingViewModel, IdeaExtendedDetails, int>(idea);
            var voting = await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<VotingViewModel>().FirstOrDefault());
            // Votes is null until the screen has loaded, so criteria are rated only after that.
            await AppHarness.Until(() => voting.Votes != null);
            return (voting, closed);
        }

        static async Task<VotingResultsViewModel> OpenResults(IdeaExtendedDetails idea)
        {
            var shown = AppHarness.Presenter.Shown.Count;
            // The results screen returns nothing, so navigation is awaited; the screen is ready
            // once VoteResultsWithTotal is non-null.
            await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<VotingResultsViewModel, IdeaExtendedDetails>(idea);
            var results = await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<VotingResultsViewModel>().FirstOrDefault());
            await AppHarness.Until(() => results.VoteResultsWithTotal);
            return results;
        }

        /// <summary>
        /// Single throws when the name is missing or repeated.
        /// </summary>
        static VotingCriteriaViewModel Criterion(VotingViewModel voting, string name) => voting.Criterias.Single(c => c.Name == name);

        [Fact]
        public async Task Voting_rates_each_criterion_submits_and_clears()
        {
            await AppHarness.SignIn("alice@acme.example", "Alice123!");
            try
            {
                var (voting, closed) = await OpenVoting(await Idea(Checklist));
                // Impact is a required star criterion, Effort an optional point criterion.
                Assert.Equal(new[] { ("Impact", VotingCriteriaTypes.Star, true), ("Effort", VotingCriteriaTypes.Point, false) },
                    voting.Criterias.Select(c => (c.Name, c.CriteriaType, c.IsRequired)));
                Criterion(voting, "Impact").RateCriteria(4);
                Criterion(voting, "Effort").RateCriteria(2);
                Assert.True(voting.IsDoneEnable);
                voting.SubmitVotesCommand.Execute(null);
                // A successful submit closes the screen with result 1.
                Assert.Equal(1, await closed);

                var voted = await Idea(Checklist);
                // Ordered by name, so Effort comes first.
                Assert.Equal(new[] { ("Effort", 2.0), ("Impact", 4.0) }, voted.VotingData.UserVote.Select(v => (v.VotingCriteriaName, v.Vote)).OrderBy(v => v.Item1));

                var (again, _) = await OpenVoting(voted);
                Assert.True(again.IsClearEnable);
                // Reopened with a stored vote, each criterion shows its value and is disabled,
                // Impact then Effort.
                Assert.Equal(new[] { (4.0, false), (2.0, false) }, again.Criterias.Select(c => (c.Votes, c.IsEnabled)));
                again.ClearVoteCommand.Execute(null);
                // Clearing runs asynchronously and re-enables every criterion; the server then
                // holds no vote.
                await AppHarness.Until(() => again.Criterias.All(c => c.IsEnabled));
                Assert.Empty((await Idea(Checklist)).VotingData.UserVote);
            }
            finally { await ClearAll(Checklist); }
        }

        [Fact]
        public async Task Voting_results_count_the_votes_just_submitted()
        {
            await AppHarness.SignIn("alice@acme.example", "Alice123!");
            try
            {
                var before = await Idea(Buddy);
                var (voting, closed) = await OpenVoting(before);
                Criterion(voting, "Impact").RateCriteria(2);
                voting.SubmitVotesCommand.Execute(null);
                await closed;

                var results = await OpenResults(await Idea(Buddy));
                // The general score is the new average over one more voter: old average times old
                // voter count plus the new vote, over voters + 1. For Impact averaging 3 over 2
                // voters that is (3*2+2)/3 ≈ 2.67; unrated Effort adds 0.
                var voters = before.VotingData.VotingStatistics.IdeaVotesCount;
                double Before(string name) => before.VotingData.VotingResults.Single(v => v.VotingCriteriaName == name).Vote;
                Assert.Equal(new[] { ("Impact", 2.0, (Before("Impact") * voters + 2) / (voters + 1)), ("Effort", 0.0, Before("Effort") * voters / (voters + 1)) },
                    results.Criterias.Select(c => (c.Name, c.YourScore, c.GeneralScore)));
                // For example 2 earlier voters out of 5 users give "3 out of 5 Voted".
                Assert.Equal($"{voters + 1} out of {before.VotersCount.AllUsersCount} Voted", results.VoteResultsWithTotal);
            }
            finally { await ClearAll(Buddy); }
        }

        [Fact]
        public async Task An_idea_nobody_voted_for_shows_zero_scores()
        {
            // Expects no votes on Checklist, which holds as long as the other tests clear theirs
            // in finally.
            await AppHarness.SignIn("bob@acme.example", "Bob123!");
            var results = await OpenResults(await Idea(Checklist));
            Assert.Equal("General score: 0", results.Avarage);
            Assert.All(results.Criterias, c => Assert.Equal((0.0, 0.0), (c.YourScore, c.GeneralScore)));
        }

        [Theory]
        [InlineData("Effort", false)]
        [InlineData("Impact", true)]
        public async Task Done_waits_for_every_required_criterion(string rated, bool done)
        {
            await AppHarness.SignIn("alice@acme.example", "Alice123!");
            var (voting, _) = await OpenVoting(await Idea(Checklist));
            // Nothing is submitted, so no cleanup is needed; any rating enables Clear, but only
            // the required Impact enables Done.
            Criterion(voting, rated).RateCriteria(3);
            Assert.Equal(done, voting.IsDoneEnable);
            Assert.True(voting.IsClearEnable);
        }

        /// <summary>
        /// Columns: voting type, maximum ideas, ideas already voted, expected title. Without a
        /// maximum, multi voting offers 3; one remaining vote is spelled "one".
        /// </summary>
        [Theory]
        [InlineData(VotingTypes.MultiVoting, 2, 0, "You can vote for 2 ideas (2 votes left)")]
        [InlineData(VotingTypes.MultiVoting, 2, 1, "You can vote for 2 ideas (one vote left)")]
        [InlineData(VotingTypes.MultiVoting, 2, 2, "You can vote for 2 ideas (0 votes left)")]
        [InlineData(VotingTypes.MultiVoting, null, 0, "You can vote for 3 ideas (3 votes left)")]
        [InlineData(VotingTypes.SingleVoting, null, 0, "You can vote for 1 idea(1 vote left)")]
        [InlineData(VotingTypes.SingleVoting, null, 1, "You can vote for 1 idea(0 votes left)")]
        public async Task The_title_tells_the_votes_left(VotingTypes type, int? max, int voted, string title)
        {
            await AppHarness.SignIn("alice@acme.example", "Alice123!");
            var idea = await Idea(Checklist);
            (idea.VoteInfo.VotingType, idea.VoteInfo.MaxIdeasCount, idea.VoteInfo.VotedIdeasCount) = (type, max, voted);
            var (voting, _) = await OpenVoting(idea);
            Assert.Equal(title, voting.TitleDescription);
        }

        [Fact]
        public async Task A_vote_past_the_stages_limit_is_refused_and_the_screen_stays()
        {
            await AppHarness.SignIn("alice@acme.example", "Alice123!");
            try
            {
                // Alice votes on two ideas first; the test expects the stage to refuse a third.
                foreach (var id in new[] { Buddy, Laptop })
                {
                    var (voting, closed) = await OpenVoting(await Idea(id));
                    Criterion(voting, "Impact").RateCriteria(3);
                    voting.SubmitVotesCommand.Execute(null);
                    Assert.Equal(1, await closed);
                }
                var (third, thirdClosed) = await OpenVoting(await Idea(Checklist));
                Criterion(third, "Impact").RateCriteria(3);
                third.SubmitVotesCommand.Execute(null);
                // The refused submit leaves the two loaded votes and stops working without
                // closing; the close task stays pending and the server stores no vote on
                // Checklist.
                await AppHarness.Until(() => third.Votes.Count == 2 && !third.IsWorking);
                Assert.False(thirdClosed.IsCompleted);
                Assert.Empty((await Idea(Checklist)).VotingData.UserVote);
            }
            finally { await ClearAll(Buddy, Laptop, Checklist); }
        }
    }
}
