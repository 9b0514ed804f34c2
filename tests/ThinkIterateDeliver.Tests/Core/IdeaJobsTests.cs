using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.NavigationParameters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using ThinkIterateDeliver.Tests.Harness;
using Xunit;

namespace ThinkIterateDeliver.Tests.Core
{
    // Ideas and suggestions, their detail, likes/dislikes and comments, from a challenge's details.
    public class IdeaJobsTests
    {
        const string GreenerOffices = "630a2a5f-1adf-5527-9768-8185c8798812";
        const string FeedbackLoop = "f0490163-6f38-5715-a338-d76a11a31c0d";

        static async Task<ChallengeDetailsViewModel> OpenChallenge(string id)
        {
            System.Diagnostics.Trace.Listeners.Add(new System.Diagnostics.TextWriterTraceListener(new System.IO.StreamWriter("/tmp/ideas-trace-" + System.DateTime.Now.Ticks + ".txt") { AutoFlush = true }) ); System.Diagnostics.Trace.AutoFlush = true; //DEBUG
            await AppHarness.SignIn("alice@acme.example", "Alice123!");
            var shown = AppHarness.Presenter.Shown.Count;
            _ = Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<ChallengeDetailsViewModel, ChallengeDetailNavigationParameter>(new ChallengeDetailNavigationParameter(new Guid(id)));
            var details = await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<ChallengeDetailsViewModel>().FirstOrDefault());
            await AppHarness.Until(() => details.ChallengeHeader != null && details.ChallengeItemDetails.Count > 0);
            return details;
        }

        static async Task<T> Open<T>(Action command) where T : class
        {
            var shown = AppHarness.Presenter.Shown.Count;
            command();
            return await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<T>().FirstOrDefault());
        }

        [Fact]
        public async Task An_idea_with_title_description_and_template_answers_is_posted_to_its_challenge()
        {
            var details = await OpenChallenge(GreenerOffices);
            var add = await Open<AddIdeaViewModel>(() => details.ShowAddIdeaInfoViewCommand.Execute(null));
            await AppHarness.Until(() => add.Fullname != null);
            Assert.False(add.IsPostEnabled);
            var title = "Bike racks " + Guid.NewGuid().ToString("N").Substring(0, 6);
            add.IdeaTitle = title;
            add.Description = "Covered racks by the door.";
            var templates = add.IdeaDetail.ChallengeIdeaTemplates;
            add.IdeaTemplateMetrix = new List<IdeaTemplateAnswerModel>
            {
                new IdeaTemplateAnswerModel { QuestionId = templates[0].Id, Question = templates[0], MetricValue = 300 },
                new IdeaTemplateAnswerModel { QuestionId = templates[1].Id, Question = templates[1], QuestionValue = "Cyclists" }
            };
            Assert.True(add.IsPostEnabled);
            add.PostCommand.Execute(null);
            var cell = await AppHarness.Until(() => details.ChallengeItemDetails.FirstOrDefault(c => c.ChallengeItem.Title == title));
            Assert.Equal("Covered racks by the door.", cell.ChallengeItem.Description);
        }
    }
}
