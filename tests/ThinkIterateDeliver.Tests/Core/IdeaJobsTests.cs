/*
 * Adds ideas and suggestions from a challenge's details screen, opens an idea's detail to like,
 * dislike and comment, and checks each result both in the view models and through the app's
 * services against the server. OpenChallenge navigates to a challenge with the navigation service
 * and waits for its header and items. OpenFreshIdea creates an idea through the idea service
 * first, so every detail test starts from an idea with no likes or comments. Server-side counts
 * can trail the screen, so they are polled with Eventually, while screens are found with Opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.NavigationParameters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Comments;
using ThinkIterateDeliver.Tests.Harness;
using Xunit;

namespace ThinkIterateDeliver.Tests.Core
{
    // Ideas and suggestions added from a challenge's details, an item's detail with likes/dislikes, and its comments.
    public class IdeaJobsTests
    {
        static readonly Guid GreenerOffices = new Guid("630a2a5f-1adf-5527-9768-8185c8798812");
        static readonly Guid FeedbackLoop = new Guid("f0490163-6f38-5715-a338-d76a11a31c0d");

        /// <summary>
        /// A 6-character random suffix keeps titles unique between runs, so items can be found by
        /// title.
        /// </summary>
        static string Unique(string text) => text + " " + Guid.NewGuid().ToString("N").Substring(0, 6);

        static async Task<T> Opened<T>(Action command) where T : class
        {
            var shown = AppHarness.Presenter.Shown.Count;
            command();
            return await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<T>().FirstOrDefault());
        }

        static async Task<ChallengeDetailsViewModel> OpenChallenge(Guid id)
        {
            await AppHarness.SignIn("alice@acme.example", "Alice123!");
            var details = await Opened<ChallengeDetailsViewModel>(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>()
                .Navigate<ChallengeDetailsViewModel, ChallengeDetailNavigationParameter>(new ChallengeDetailNavigationParameter(id)));
            // The header and at least one item must be loaded, because callers look up item cells
            // right away.
            await AppHarness.Until(() => details.ChallengeHeader != null && details.ChallengeItemDetails.Count > 0);
            return details;
        }

        static async Task<AddIdeaViewModel> OpenAddIdea(ChallengeDetailsViewModel details)
        {
            var add = await Opened<AddIdeaViewModel>(() => details.ShowAddIdeaInfoViewCommand.Execute(null));
            // Fullname is filled once the form has loaded the user, so the form is ready after
            // this wait.
            await AppHarness.Until(() => add.Fullname != null);
            return add;
        }

        // A fresh idea of Alice's in "Greener offices" (through the app's idea service), opened in its detail.
        static async Task<ChallengeItemDetailViewModel> OpenFreshIdea(List<AttachmentModel> attachments = null)
        {
            await AppHarness.SignIn("alice@acme.example", "Alice123!");
            // Attachments, template answers and tags are given as empty lists when nothing is
            // passed.
            var idea = await Mvx.IoCProvider.Resolve<IChallengeIdeaService>().AddNewItemAsync(new IdeaModel
            {
                Title = Unique("Rain water"), Description = "Water the plants with rain water.", ChallengeId = GreenerOffices,
                Attachments = attachments ?? new List<AttachmentModel>(), TemplateAnswers = new List<IdeaTemplateAnswerModel>(),
                Tags = new List<IdNamePairModel>()
            });
            var details = await OpenChallenge(GreenerOffices);
            // The new idea is found in the challenge by its id, then its detail is opened from
            // that cell.
            var cell = details.ChallengeItemDetails.Single(c => c.ChallengeItem.Id == idea.Id);
            return await Opened<ChallengeItemDetailViewModel>(() => cell.ShowChallengeItemDetailCommand.Execute(null));
        }

        /// <summary>
        /// Reads the idea back through the app's idea service in the Ideate phase, so the checks
        /// see what the server stored.
        /// </summary>
        static Task<IdeaExtendedDetails> FromServer(Guid ideaId) =>
            Mvx.IoCProvider.Resolve<IChallengeIdeaService>().GetItemAsync(ideaId, ChallengePhases.Ideate);

        static async Task Eventually(Func<Task<bool>> probe)
        {
            // Probes up to 100 times, 100 ms apart, about ten seconds in all, then asserts one
            // final probe so a timeout fails the test.
            for (var i = 0; i < 100 && !await probe(); i++) await Task.Delay(100);
            Assert.True(await probe());
        }

        // What the text field's binding does with what the user types.
        static void Typed(object viewModel, string property, string text) => viewModel.GetType().GetProperty(property).SetValue(viewModel, text);

        [Fact]
        public async Task An_idea_with_title_description_and_template_answers_is_posted_to_its_challenge()
        {
            var details = await OpenChallenge(GreenerOffices);
            var add = await OpenAddIdea(details);
            var title = Unique("Bike racks");
            add.IdeaTitle = title;
            add.Description = "Covered racks by the door.";
            var templates = add.IdeaDetail.ChallengeIdeaTemplates;
            // The challenge must have at least two templates: the first gets a numeric metric
            // answer and the second a text answer.
            add.IdeaTemplateMetrix = new List<IdeaTemplateAnswerModel>
            {
                new IdeaTemplateAnswerModel { QuestionId = templates[0].Id, Question = templates[0], MetricValue = 300 },
                new IdeaTemplateAnswerModel { QuestionId = templates[1].Id, Question = templates[1], QuestionValue = "Cyclists" }
            };
            add.PostCommand.Execute(null);

            var cell = await AppHarness.Until(() => details.ChallengeItemDetails.FirstOrDefault(c => c.ChallengeItem.Title == title));
            var posted = await FromServer(cell.ChallengeItem.Id);
            Assert.Equal("Covered racks by the door.", posted.Description);
            // Metric values come back as decimals, hence 300m.
            Assert.Equal(300m, posted.TemplateAnswers.Single(a => a.QuestionId == templates[0].Id).MetricValue);
            Assert.Equal("Cyclists", posted.TemplateAnswers.Single(a => a.QuestionId == templates[1].Id).QuestionValue);
        }

        [Fact]
        public async Task Post_stays_disabled_without_a_title_and_a_tap_on_it_does_not_block_the_later_post()
        {
            var details = await OpenChallenge(GreenerOffices);
            var add = await OpenAddIdea(details);
            add.Description = "No title yet";
            Assert.False(add.IsPostEnabled);
            add.PostCommand.Execute(null);
            // A tap on the disabled post leaves the form open and unchanged, and posting still
            // works once a title is set.
            Assert.Equal("Add New Idea", add.Title);

            var title = Unique("Late title");
            add.IdeaTitle = title;
            Assert.True(add.IsPostEnabled);
            add.PostCommand.Execute(null);
            await AppHarness.Until(() => details.ChallengeItemDetails.Any(c => c.ChallengeItem.Title == title));
        }

        [Fact]
        public async Task An_idea_saved_as_draft_is_a_draft_and_not_in_its_challenge()
        {
            var details = await OpenChallenge(GreenerOffices);
            var add = await OpenAddIdea(details);
            var title = Unique("Solar roof");
            add.IdeaTitle = title;
            add.Description = "Panels on the roof.";
            add.SaveAsDraftCommand.Execute(null);
            await AppHarness.Until(() => AppHarness.Presenter.Closed.Contains(add));

            // Drafts are read through the draft service for the signed-in user's id, up to 100
            // items.
            var drafts = await Mvx.IoCProvider.Resolve<IDraftIdeaService>().GetDraftIdeas(Mvx.IoCProvider.Resolve<IUserContext>().UID, 100);
            Assert.Contains(drafts.Items, d => d.Title == title);
            // The challenge is refreshed and the test waits for loading to end, so the check runs
            // on fresh items.
            details.RefreshChallengeCommand.Execute(null);
            await AppHarness.Until(() => !details.IsInitialLoading);
            Assert.DoesNotContain(details.ChallengeItemDetails, c => c.ChallengeItem.Title == title);
        }

        [Fact]
        public async Task A_suggestion_is_posted_with_the_mentions_and_hashtags_the_server_suggests()
        {
            var details = await OpenChallenge(FeedbackLoop);
            var add = await Opened<AddSuggestionViewModel>(() => details.ShowAddIdeaInfoViewCommand.Execute(null));
            await AppHarness.Until(() => add.Fullname != null);
            add.MentionSearchKey = "Bo";
            await AppHarness.Until(() => add.SearchUsers.Any(u => u.FullName == "Bob Keller"));
            add.TagSearchKey = "gre";
            await AppHarness.Until(() => add.SearchTags.Any());
            // The tag key "gre" must yield exactly one suggestion, "green".
            Assert.Equal(new[] { "green" }, add.SearchTags.Select(t => t.Name));

            var title = Unique("Chat logs show churn");
            add.IdeaTitle = title;
            add.Description = "Ask @Bob Keller about #green";
            add.PostCommand.Execute(null);
            var cell = await AppHarness.Until(() => details.ChallengeItemDetails.FirstOrDefault(c => c.ChallengeItem.Title == title));
            // The mention and hashtag text is stored exactly as typed.
            Assert.Equal("Ask @Bob Keller about #green", cell.ChallengeItem.Description);
        }

        [Fact]
        public async Task The_item_detail_shows_its_texts_and_attachments_and_a_like_counts()
        {
            // The file URL points at the harness server, so the attachment can be fetched.
            var file = new AttachmentModel { Id = Guid.NewGuid(), FileName = "rack-plan.txt", Size = 21, Url = AppHarness.ServerUrl + "/files/rack-plan.txt" };
            var detail = await OpenFreshIdea(new List<AttachmentModel> { file });
            Assert.StartsWith("Rain water", detail.Title);
            Assert.Equal("Water the plants with rain water.", detail.Description);
            Assert.Equal("Alice Martin", detail.Author);
            Assert.Equal(new[] { "rack-plan.txt" }, detail.Attachments.Select(a => a.Attachment.FileName));

            detail.SendLike.Execute(null);
            // The like count updates on screen at once, before the server has it.
            Assert.Equal(1, detail.LikesCount);
            await Eventually(async () => (await FromServer(detail.ChallengeItem.Id)).LikesCount == 1);
        }

        [Theory]
        [InlineData("like like", 0, 0)]
        [InlineData("like dislike", 0, 1)]
        [InlineData("dislike like", 1, 0)]
        public async Task A_second_opinion_takes_the_first_back_or_replaces_it(string taps, int likes, int dislikes)
        {
            var detail = await OpenFreshIdea();
            // Taps are spaced 300 ms apart. Repeating an opinion takes it back and the other
            // opinion replaces it, so "like dislike" ends at 0 likes and 1 dislike.
            foreach (var tap in taps.Split(' '))
            {
                (tap == "like" ? detail.SendLike : detail.SendDislike).Execute(null);
                await Task.Delay(300);
            }
            Assert.Equal((likes, dislikes), (detail.LikesCount, detail.DislikesCount));
            var stored = await FromServer(detail.ChallengeItem.Id);
            // The server must end with the same counts as the screen.
            Assert.Equal((likes, dislikes), (stored.LikesCount, stored.DislikesCount));
        }

        [Fact]
        public async Task Comments_are_added_replied_edited_and_deleted_and_the_counts_follow()
        {
            var detail = await OpenFreshIdea();
            // The comments screen is opened with true as its parameter.
            var comments = await Opened<CommentsViewModel>(() => detail.ShowCommentsCommand.Execute(true));
            await AppHarness.Until(() => !comments.IsLoading);
            Typed(comments, "Comment", "Ferns are easy");
            comments.Post.Execute(null);
            var cell = await AppHarness.Until(() => comments.Comments.FirstOrDefault(c => c.Message.Contains("Ferns are easy")));
            // The detail screen's comment count follows the new comment without a reload.
            Assert.Equal(1, detail.CommentsCount);

            var replies = await Opened<CommentViewModel>(() => cell.OpenReplies.Execute(null));
            await AppHarness.Until(() => !replies.IsLoading);
            Typed(replies, "Message", "Agreed");
            replies.Post.Execute(null);
            await AppHarness.Until(() => replies.Subcomments.Count == 1);
            Assert.Equal(1, cell.Comment.ChildCommentsCount);
            // One reply is worded in the singular, "1 Reply".
            Assert.Equal("1 Reply", cell.Replies);

            cell.EditComment();
            comments.CommentForEdit = "Ferns and snake plants are easy";
            comments.Update.Execute(null);
            // The edit is done when the comments screen leaves edit mode.
            await AppHarness.Until(() => !comments.IsEdit);

            var service = Mvx.IoCProvider.Resolve<IChallengeCommentService>();
            var stored = (await service.GetFirstLevelComments(ChallengePhases.Ideate, detail.ChallengeItem.Id.ToString(), 0, 10, true)).Items.Single();
            // The server stores the edited text wrapped in a paragraph tag.
            Assert.Equal("<p>Ferns and snake plants are easy</p>", stored.Message);
            Assert.Equal(1, (await FromServer(detail.ChallengeItem.Id)).CommentsCount);

            // A cancelled confirmation keeps the comment; the fixed 500 ms wait gives a deletion
            // time to show before the count is checked.
            AppHarness.DialogAnswers.Enqueue("Cancel");
            cell.DeleteComment();
            await Task.Delay(500);
            Assert.Single(comments.Comments);
            AppHarness.DialogAnswers.Enqueue("Delete");
            cell.DeleteComment();
            // After the confirmed delete, the list, the detail count and the server count all drop
            // to zero.
            await AppHarness.Until(() => comments.Comments.Count == 0);
            Assert.Equal(0, detail.CommentsCount);
            await Eventually(async () => (await FromServer(detail.ChallengeItem.Id)).CommentsCount == 0);
        }
    }
}
