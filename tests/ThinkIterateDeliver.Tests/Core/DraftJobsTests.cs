/*
 * Exercises the draft ideas screen against the server store: listing, case-insensitive search,
 * deletion after a confirmation, adding and editing drafts, and publishing a draft into a
 * challenge. OpenDrafts signs in, creates any requested drafts through the app's draft service,
 * and only then loads the list, so new drafts are part of the first load. Shown finds a newly
 * presented view model and waits for its InitializeTask, so forms are filled before use. Server
 * state is read under Backend.Store.Gate, and ServerDraft returns null once a draft is gone.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using ThinkIterateDeliver.Tests.Harness;
using Xunit;

namespace ThinkIterateDeliver.Tests.Core
{
    // Draft ideas (More tab): the user's drafts, search, delete, add and edit, and publishing one to a challenge.
    public class DraftJobsTests
    {
        /// <summary>
        /// An 8-character random suffix makes each title unique, so a search for it matches only
        /// this run's draft.
        /// </summary>
        static string NewTitle(string what) => $"{what} {Guid.NewGuid().ToString("N").Substring(0, 8)}";

        /// <summary>
        /// The store is read under its gate lock, as every server read in these tests is.
        /// </summary>
        static Backend.Draft ServerDraft(Guid id) { lock (Backend.Store.Gate) return Backend.Store.Data.Drafts.FirstOrDefault(d => d.Id == id); }

        static async Task<DraftIdeasViewModel> OpenDrafts(params string[] newTitles)
        {
            await AppHarness.SignIn("alice@acme.example", "Alice123!");
            foreach (var title in newTitles)
                await Mvx.IoCProvider.Resolve<IDraftIdeaService>().AddNewItemAsync(new DraftIdeaModel { Title = title, Description = "About " + title });
            var drafts = AppHarness.Load<DraftIdeasViewModel>();
            // Awaiting initialization means DraftIdeas is filled when the helper returns.
            await drafts.InitializeTask;
            return drafts;
        }

        static async Task<T> Shown<T>(Action action) where T : class
        {
            var shown = AppHarness.Presenter.Shown.Count;
            action();
            var viewModel = await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<T>().FirstOrDefault());
            // Besides finding the screen, this waits for its initialization, so the form's fields
            // hold their starting values before the test sets them.
            await ((MvvmCross.ViewModels.IMvxViewModel)viewModel).InitializeTask;
            return viewModel;
        }

        [Fact]
        public async Task The_drafts_list_shows_the_users_drafts_finds_one_by_search_and_deletes_it()
        {
            var title = NewTitle("Quiet corner");
            var drafts = await OpenDrafts(title);
            // The expected list is built from the server store: this user's drafts in the acme
            // org, newest first, at most 10, which is the size of the list's first page.
            Guid[] mine;
            lock (Backend.Store.Gate)
                mine = Backend.Store.Data.Drafts.Where(d => d.CreatedBy == Backend.Store.UserByEmail("alice@acme.example").Id && d.Org == "acme")
                    .OrderByDescending(d => d.CreatedDate).Take(10).Select(d => d.Id).ToArray();
            Assert.Equal(mine, drafts.DraftIdeas.Select(c => c.Idea.Id).ToArray());

            drafts.IsSearchEnable = true;
            // The key is upper-cased, so the match must ignore case.
            drafts.SearchKey = title.ToUpperInvariant();
            // Waiting for loading to end as well keeps the check from passing on a stale list that
            // happens to hold one item.
            await AppHarness.Until(() => drafts.DraftIdeas.Count == 1 && !drafts.IsLoadingData);
            var cell = drafts.DraftIdeas.Single();
            Assert.Equal(title, cell.Idea.Title);

            // The dialog answer is queued before the delete call so the confirmation is answered
            // with Delete as soon as it opens.
            AppHarness.DialogAnswers.Enqueue("Delete");
            cell.DeleteChallengeItem();
            // Deletion must reach both the server store and the visible list.
            await AppHarness.Until(() => ServerDraft(cell.Idea.Id) == null && drafts.DraftIdeas.Count == 0);
        }

        [Fact]
        public async Task A_search_that_matches_nothing_shows_the_no_result_panel()
        {
            var drafts = await OpenDrafts();
            drafts.IsSearchEnable = true;
            drafts.SearchKey = NewTitle("nothing like this");
            // With no match the empty list shows the no-result panel instead of a blank list.
            await AppHarness.Until(() => !drafts.IsNoSearchResultHidden);
            Assert.Empty(drafts.DraftIdeas);
        }

        [Fact]
        public async Task A_new_draft_is_saved_once_it_has_a_title_and_joins_the_list()
        {
            var drafts = await OpenDrafts();
            var add = await Shown<AddDraftIdeaViewModel>(() => drafts.ShowAddIdeaViewCommand.Execute(null));
            Assert.Equal("Add New Idea", add.Title);
            Assert.False(add.IsPostEnabled);
            add.Description = "Only a description";
            // A title made only of spaces does not count, so a description alone cannot enable
            // saving.
            add.IdeaTitle = "   ";
            Assert.False(add.IsPostEnabled);

            var title = NewTitle("Bike racks");
            add.IdeaTitle = title;
            Assert.True(add.IsPostEnabled);
            add.SaveAsDraftCommand.Execute(null);
            var cell = await AppHarness.Until(() => drafts.DraftIdeas.FirstOrDefault(c => c.Idea.Title == title));
            Assert.Equal("Only a description", ServerDraft(cell.Idea.Id).Description);
            // Saving closes the add screen.
            Assert.Contains(add, AppHarness.Presenter.Closed);
        }

        [Fact]
        public async Task Editing_a_draft_needs_a_change_and_saves_it_on_the_server()
        {
            var title = NewTitle("Plants");
            var drafts = await OpenDrafts(title);
            var cell = drafts.DraftIdeas.First(c => c.Idea.Title == title);
            var edit = await Shown<AddDraftIdeaViewModel>(cell.EditChallengeItem);
            Assert.Equal("Edit Idea", edit.Title);
            Assert.Equal(title, edit.IdeaTitle);
            // An edit screen opened with unchanged values keeps saving disabled until a field
            // differs.
            Assert.False(edit.IsPostEnabled);

            edit.IdeaTitle = title + " everywhere";
            Assert.True(edit.IsPostEnabled);
            edit.SaveAsDraftCommand.Execute(null);
            await AppHarness.Until(() => ServerDraft(cell.Idea.Id).Title == title + " everywhere");
        }

        [Fact]
        public async Task Publishing_a_draft_makes_it_an_idea_of_the_chosen_challenge_and_takes_it_out_of_the_drafts()
        {
            var title = NewTitle("Reusable cups");
            var drafts = await OpenDrafts(title);
            var cell = drafts.DraftIdeas.First(c => c.Idea.Title == title);
            var publish = await Shown<PublishToChallengeViewModel>(() => cell.PublishToChallengeCommand.Execute(null));
            Assert.False(publish.IsPublishCanExecute);
            // Learn-phase challenges are never offered as publish targets.
            Assert.DoesNotContain(publish.ChallengesForPublish, c => c.Challenge.Phase == ChallengePhases.Learn);

            publish.ChallengeForPublish = publish.ChallengesForPublish.First(c => c.Challenge.Name == "Greener offices").Challenge;
            Assert.True(publish.IsPublishCanExecute);
            // The challenge asks its template questions: the idea form opens with the draft in it.
            var form = await Shown<AddIdeaViewModel>(() => publish.PublishCommand.Execute(null));
            form.PostCommand.Execute(null);

            await AppHarness.Until(() => AppHarness.Presenter.Closed.Contains(publish));
            lock (Backend.Store.Gate)
            {
                // The published idea keeps the draft's id, which is how it is found on the server.
                var idea = Backend.Store.Data.Ideas.Single(i => i.Id == cell.Idea.Id);
                Assert.Equal(title, idea.Title);
                Assert.Equal("Greener offices", Backend.Store.ChallengeById(idea.ChallengeId).Name);
            }
            Assert.Null(ServerDraft(cell.Idea.Id));
            // The draft's cell also leaves the open drafts list, without a reload.
            Assert.DoesNotContain(cell, drafts.DraftIdeas);
        }
    }
}
