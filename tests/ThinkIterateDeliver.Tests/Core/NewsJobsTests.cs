/*
 * Exercises the Activity feed's view model against the backend that AppHarness starts, signing in
 * as a seeded user before each test. Tests load NewsViewModel, wait for its initialization and
 * connectivity, then read DailyActivities and drive refresh, load more and taps on cells. Opened
 * screens are found through the recording presenter by counting what was shown before an action
 * and looking only past that count. Comments posted through IChallengeCommentService get a random
 * suffix, so a test can find its own activity among activities left by earlier tests. The push and
 * email URL parsers are checked for the address they register and the screen they lead to.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Comments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.News;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Comments;
using ThinkIterateDeliver.Tests.Harness;
using Xunit;

namespace ThinkIterateDeliver.Tests.Core
{
    // The Activity tab's feed (grouped by day, refresh, load more), tapping an activity, and push/deep links.
    public class NewsJobsTests
    {
        /// <summary>
        /// Ids of seeded entities: GreenerOffices and FeedbackLoop serve as challenge ids in links,
        /// PlantsIdea and SlowSearchSuggestion as the items opened from them, and WarehouseRobots
        /// as an entity of a project not shared with alice.
        /// </summary>
        const string GreenerOffices = "630a2a5f-1adf-5527-9768-8185c8798812";
        const string FeedbackLoop = "f0490163-6f38-5715-a338-d76a11a31c0d";
        const string WarehouseRobots = "8ab99195-f14e-5173-8ffe-0cfd12fe38ab";
        const string PlantsIdea = "ab0e577c-5a70-515f-8ae3-afe66f4edacd";
        const string SlowSearchSuggestion = "9931f176-a5e6-5f8e-b22a-84c4c6f5caf5";

        /// <summary>
        /// ViewAppeared is called only after InitializeTask completes, and the helper then polls
        /// IsConnectedToInternet, so callers always start from an initialized, connected feed.
        /// </summary>
        static async Task<NewsViewModel> OpenNews()
        {
            await AppHarness.SignIn("alice@acme.example", "Alice123!");
            var news = AppHarness.Load<NewsViewModel>();
            await news.InitializeTask;
            news.ViewAppeared();
            await AppHarness.Until(() => news.IsConnectedToInternet);
            return news;
        }

        /// <summary>
        /// Searches every loaded cell; when nothing matches and HasMoreItemsToLoad is true, it
        /// awaits LoadMore and searches again, returning null once pages run out. A predicate that
        /// never matches therefore loads every page.
        /// </summary>
        static async Task<ActivityItemCellViewModel> Find(NewsViewModel news, Func<ActivityItemCellViewModel, bool> match)
        {
            while (true)
            {
                var found = news.DailyActivities.SelectMany(d => d.ActivitiesViewModel).FirstOrDefault(match);
                if (found != null || !news.HasMoreItemsToLoad) return found;
                await news.LoadMore(null);
            }
        }

        /// <summary>
        /// Posts a comment on PlantsIdea in the Ideate phase through the app's own service; a
        /// parent id makes it a reply. The returned Guid is the new comment's id.
        /// </summary>
        static Task<Guid> Comment(string text, Guid? parent = null) =>
            Mvx.IoCProvider.Resolve<IChallengeCommentService>().AddNewItemAsync(
                new IdeaCommentDetails { IdeaId = new Guid(PlantsIdea), Message = text, ParentId = parent }, ChallengePhases.Ideate, PlantsIdea);

        /// <summary>
        /// Takes the count of shown screens before running the action, then polls for the first T
        /// shown after that count, so screens from sign-in or earlier tests are ignored. Fails
        /// after Until's default 20 seconds.
        /// </summary>
        static async Task<T> Shown<T>(Action action) where T : class
        {
            var shown = AppHarness.Presenter.Shown.Count;
            action();
            return await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<T>().FirstOrDefault());
        }

        /// <summary>
        /// Appends six hex characters of a new Guid, e.g. "Batch 3fa2c1", so text from this run
        /// differs from any earlier run's text in the shared backend.
        /// </summary>
        static string Unique(string text) => text + " " + Guid.NewGuid().ToString("N").Substring(0, 6);

        [Fact]
        public async Task The_feed_groups_the_users_activities_by_day_newest_day_first()
        {
            var news = await OpenNews();
            // Loads every page first so the day grouping is checked over the whole feed.
            await Find(news, a => false);
            var days = news.DailyActivities.ToList();
            Assert.True(days.Count > 1);
            // Each day group must hold news of a single calendar date.
            Assert.All(days, d => Assert.Single(d.News.Select(n => n.CreatedDate.Date).Distinct()));
            // The groups' dates must already be in descending order.
            Assert.Equal(days.Select(d => d.DateRange.Date).OrderByDescending(d => d), days.Select(d => d.DateRange.Date));
            // The title is the day and month as two digits and the four-digit year, separated by
            // dots.
            Assert.All(days, d => Assert.Equal(d.DateRange.ToString("dd.MM.yyyy"), d.DailyTitle));
            // Comment == null skips comment activities on the same idea, leaving the one for the
            // idea's creation.
            var idea = await Find(news, a => a.NewsDetails.EntityId == new Guid(PlantsIdea) && a.AdditionalData.Comment == null);
            // Matched exactly, including the message's five leading spaces.
            Assert.Equal("     Bob Keller added new idea Plants on every floor to project Greener offices", idea.NotificationTypeInfoData.ActivityIfoMessage);
        }

        [Fact]
        public async Task Refresh_shows_an_activity_made_since_the_feed_was_loaded()
        {
            var news = await OpenNews();
            var text = Unique("Ferns need the least care");
            await Comment(text);
            // The feed was loaded before the comment was posted, so the new activity must be
            // absent until a refresh.
            Assert.DoesNotContain(news.DailyActivities.SelectMany(d => d.ActivitiesViewModel), a => a.AdditionalData?.Comment == text);
            // The command runs asynchronously, so the new cell is polled for instead of awaited.
            news.RefreshNewsCommand.Execute(null);
            var cell = await AppHarness.Until(() => news.DailyActivities.SelectMany(d => d.ActivitiesViewModel).FirstOrDefault(a => a.AdditionalData?.Comment == text));
            // The author is shown as "You" because alice, the signed-in user, posted the comment.
            Assert.Equal($"You commented \"{text}\" on idea Plants on every floor in project Greener offices", cell.NotificationTypeInfoData.ActivityIfoMessage);
        }

        [Fact]
        public async Task Load_more_appends_the_page_after_the_first_fifty()
        {
            // Signs in first so the 51 comments are posted as alice; OpenNews then signs in again
            // and loads the feed.
            await AppHarness.SignIn("alice@acme.example", "Alice123!");
            var batch = Unique("Batch");
            // 51 comments, one more than the 50 items expected on the first page, so at least one
            // can only arrive with the second page.
            for (var i = 0; i < 51; i++) await Comment($"{batch} {i}");
            var news = await OpenNews();
            int Count() => news.DailyActivities.Sum(d => d.News.Count);
            Assert.Equal(50, Count());
            Assert.True(news.HasMoreItemsToLoad);
            news.LoadMoreCommand.Execute(null);
            // Waits for more than 50 items and for IsLoadingMore to clear, so counts are not read
            // mid-load.
            await AppHarness.Until(() => Count() > 50 && !news.IsLoadingMore);
            var comments = news.DailyActivities.SelectMany(d => d.ActivitiesViewModel).Select(a => a.AdditionalData?.Comment).Where(c => c?.StartsWith(batch) == true).ToList();
            // Both the distinct count and the plain count are 51: every batch comment appears
            // exactly once, none duplicated by the appended page.
            Assert.Equal(51, comments.Distinct().Count());
            Assert.Equal(51, comments.Count);
            // No two groups share a title, so items of an appended page join the existing group
            // for their day instead of starting a second one.
            Assert.Equal(news.DailyActivities.Count, news.DailyActivities.Select(d => d.DailyTitle).Distinct().Count());
        }

        /// <summary>
        /// Each row gives an entity id, the screen tapping should open, and what that screen shows:
        /// an item's title, or a challenge's id as text.
        /// </summary>
        [Theory]
        [InlineData(PlantsIdea, typeof(ChallengeItemDetailViewModel), "Plants on every floor")]
        [InlineData(SlowSearchSuggestion, typeof(ChallengeItemDetailViewModel), "Support tickets mention slow search")]
        [InlineData(GreenerOffices, typeof(ChallengeDetailsViewModel), GreenerOffices)]
        public async Task Tapping_an_activitys_entity_opens_its_screen(string entityId, Type screen, string shows)
        {
            var news = await OpenNews();
            var cell = await Find(news, a => a.NewsDetails.EntityId == new Guid(entityId) && a.AdditionalData.Comment == null);
            var opened = await Shown<object>(() => cell.ProcessEntityNavigation(cell.AdditionalData.EntityId));
            Assert.IsType(screen, opened);
            // The compared value depends on the screen type: Title for item details, otherwise
            // ChallengeId as a string.
            Assert.Equal(shows, opened is ChallengeItemDetailViewModel item ? item.ChallengeItem.Title : ((ChallengeDetailsViewModel)opened).ChallengeId.ToString());
        }

        [Fact]
        public async Task Tapping_a_comment_opens_the_ideas_comments_and_a_reply_its_thread()
        {
            var news = await OpenNews();
            var parentText = Unique("Which pots?");
            // The returned ids are what the feed's AdditionalData.Id holds as text for each
            // comment.
            var parent = await Comment(parentText);
            var reply = await Comment(Unique("Clay ones"), parent);
            // Awaited directly so both new comments are in the feed before searching.
            await news.RefreshNewsAsync(null);
            var commentCell = await Find(news, a => a.AdditionalData?.Id == parent.ToString());
            // A top-level comment's cell opens the comment list of the idea it was made on.
            var comments = await Shown<CommentsViewModel>(() => commentCell.ProcessEntityNavigation(commentCell.AdditionalData.Id));
            Assert.Equal(new Guid(PlantsIdea), comments.ChallengeItem.Id);

            var replyCell = await Find(news, a => a.AdditionalData?.Id == reply.ToString());
            // A reply's cell carries its parent comment's text.
            Assert.Equal(parentText, replyCell.AdditionalData.ParentComment);
            // A reply's cell opens the thread, whose Comment is the parent comment.
            var thread = await Shown<CommentViewModel>(() => replyCell.ProcessEntityNavigation(replyCell.AdditionalData.Id));
            Assert.Equal(parent, thread.Comment.Id);
        }

        [Fact]
        public async Task An_entity_of_a_project_not_shared_with_the_user_gets_the_no_access_message()
        {
            var news = await OpenNews();
            var cell = await Find(news, a => a.NewsDetails.EntityId == new Guid(WarehouseRobots));
            // The dialog is expected as text marked "[dialog]" on Console.Out, so output is
            // redirected to a StringWriter and restored in finally, even when waiting times out.
            var output = new StringWriter();
            var console = Console.Out;
            // Counted before the tap, so the last assertion proves that no screen opened.
            var shown = AppHarness.Presenter.Shown.Count;
            Console.SetOut(output);
            try
            {
                cell.ProcessEntityNavigation(cell.AdditionalData.EntityId);
                await AppHarness.Until(() => output.ToString().Contains("[dialog]"));
            }
            finally { Console.SetOut(console); }
            // Title and message are separated by a newline.
            Assert.Contains("No access:\nThis project is not shared with you, thus you cannot see it or contribute", output.ToString());
            Assert.Equal(shown, AppHarness.Presenter.Shown.Count);
        }

        [Fact]
        public async Task A_tapped_push_notification_for_an_idea_opens_the_idea()
        {
            await AppHarness.SignIn("alice@acme.example", "Alice123!");
            // With a navigation service passed, a link of the form "challenge:<id>|idea:<id>" is
            // expected to open the idea at once.
            var opened = await Shown<ChallengeItemDetailViewModel>(() => PushNotificationUrlParser.ParseAndRegisterUrl(
                $"challenge:{GreenerOffices}|idea:{PlantsIdea}", Mvx.IoCProvider.Resolve<IMvxNavigationService>()));
            Assert.Equal("Plants on every floor", opened.ChallengeItem.Title);
            PushNotificationUrlParser.ParseAndRegisterUrl(null);
        }

        [Fact]
        public async Task A_link_taken_before_the_main_screen_starts_is_opened_by_it_once()
        {
            await AppHarness.SignIn("alice@acme.example", "Alice123!");
            var shown = AppHarness.Presenter.Shown.Count;
            // The email link is parsed before any MainViewModel exists; loading one afterwards is
            // what opens the suggestion.
            EmailUrlParser.ParseAndRegisterUrl($"https://acme.ideas-portal.example/challenge/{FeedbackLoop}/workflow/learn?postId={SlowSearchSuggestion}");
            AppHarness.Load<MainViewModel>();
            var opened = await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<ChallengeItemDetailViewModel>().FirstOrDefault());
            Assert.Equal("Support tickets mention slow search", opened.ChallengeItem.Title);
            // Once opened, the registered address is an EmptyAddress, so the link is not opened a
            // second time.
            Assert.IsType<EmptyAddress>(Mvx.IoCProvider.Resolve<PushNavigationAddressBase>());
        }

        /// <summary>
        /// A trailing idea part maps to NavigateToIdea, a suggestion part to NavigateToSuggestion,
        /// and a challenge alone to NavigateToChallenge.
        /// </summary>
        [Theory]
        [InlineData("challenge:" + GreenerOffices + "|idea:" + PlantsIdea, NavigationAddressType.NavigateToIdea)]
        [InlineData("challenge:" + FeedbackLoop + "|suggestion:" + SlowSearchSuggestion, NavigationAddressType.NavigateToSuggestion)]
        [InlineData("challenge:" + GreenerOffices, NavigationAddressType.NavigateToChallenge)]
        public async Task A_push_taken_without_a_screen_to_navigate_is_registered_at_once(string url, NavigationAddressType expected)
        {
            await AppHarness.SignIn("alice@acme.example", "Alice123!");
            // Without a navigation service the parser only registers an address, which is resolved
            // from the container before the null call on the next line.
            PushNotificationUrlParser.ParseAndRegisterUrl(url);
            var address = Mvx.IoCProvider.Resolve<PushNavigationAddressBase>();
            PushNotificationUrlParser.ParseAndRegisterUrl(null);
            Assert.Equal(expected, address.NavigationAddressType);
        }
    }
}
