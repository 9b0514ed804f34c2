/*
 * Loads the deliver project list as a signed-in user, forces a sync with the refresh command, and
 * checks how each project cell formats its name, stage, key result count and cover. The Refreshed
 * helper and the Cell lookup are shared by every test. Cell returns null for a project that is not
 * listed, and the wait predicates use that to wait for a project to appear or disappear. The last
 * test writes rows straight into the server's DeliverProject table and refreshes again, so the
 * list follows additions and deletions.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Backend;
using Newtonsoft.Json.Linq;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Deliver;
using ThinkIterateDeliver.Tests.Harness;
using Xunit;

namespace ThinkIterateDeliver.Tests.Core
{
    // The deliver projects (synced tables DeliverProject and DeliverProjectCover) and the project details the list opens.
    // Nothing in the app navigates to the deliver list (MainActivity adds no Deliver tab), so it is run through the Core only.
    public class DeliverJobsTests
    {
        /// <summary>
        /// Ids of two projects the server data is expected to hold from the start.
        /// </summary>
        const string Led = "f73acbd0-7e39-5a4f-9026-ce7bc795ac6d", Recycling = "cceaa1fd-ddcd-5779-a410-8d764c8d77a4";

        // The deliver list of a signed-in acme user, after its refresh has synced the projects and they show.
        static async Task<DeliverViewModel> Refreshed(Func<DeliverViewModel, bool> shows)
        {
            await AppHarness.SignIn("alice@acme.example", "Alice123!");
            var deliver = AppHarness.Load<DeliverViewModel>();
            // The first load is allowed to finish before the refresh, so the refresh does not run
            // alongside it.
            await AppHarness.Until(() => !deliver.IsLoading);
            deliver.RefreshDeliverCommand.Execute(null);
            // Returns only once the caller's condition holds, since refreshed projects appear
            // after an asynchronous sync.
            await AppHarness.Until(() => shows(deliver));
            return deliver;
        }

        static DeliverProjectItemCellViewModel Cell(DeliverViewModel deliver, string id) => deliver.DeliverProjects.FirstOrDefault(p => p.Project.Id == id);

        [Fact]
        public async Task Deliver_lists_the_synced_projects_newest_first()
        {
            var deliver = await Refreshed(d => Cell(d, Led) != null && Cell(d, Recycling) != null);
            var (led, recycling) = (Cell(deliver, Led), Cell(deliver, Recycling));
            // The recycling project must come before the LED one, which is how newest-first
            // ordering is checked.
            Assert.True(deliver.DeliverProjects.IndexOf(recycling) < deliver.DeliverProjects.IndexOf(led));
            // The name and stage show in upper case, and the count is worded as a plural for 2.
            Assert.Equal(("LED RETROFIT", "Cut lighting energy by 60%", "IN PROGRESS", "2 Key Results"), (led.Name, led.Objective, led.FormattedStage, led.CountKeyResults));
            Assert.EndsWith("/led.png", led.CoverUrl);
            // A single key result uses the singular form, and a project without a cover has a null
            // cover URL.
            Assert.Equal(("RECYCLING STATIONS", "OPEN", "1 Key Result", null), (recycling.Name, recycling.FormattedStage, recycling.CountKeyResults, recycling.CoverUrl));
            // The zero-state panel stays hidden while projects are listed.
            Assert.True(deliver.IsZeroStateHidden);
        }

        [Fact]
        public async Task A_project_opens_its_details_and_about_page()
        {
            var deliver = await Refreshed(d => Cell(d, Led) != null);
            var led = Cell(deliver, Led);
            // The presenter count is taken once, so both the details and the about screen are
            // searched among the screens shown after it.
            var shown = AppHarness.Presenter.Shown.Count;
            deliver.ViewProjectDetailsCommand.Execute(led);
            var details = await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<DeliverProjectDetailsViewModel>().FirstOrDefault());
            // The details screen keeps the very cell that was tapped, not a copy.
            Assert.Same(led, details.Deliver);

            // The about command takes the details view model itself as its parameter.
            details.NavigateToAboutDeliverPage.Execute(details);
            var about = await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<AboutDeliverViewModel>().FirstOrDefault());
            Assert.Same(led, about.Deliver);
            Assert.Equal("IN PROGRESS", about.StageFormated);
        }

        [Fact]
        public async Task Refresh_brings_the_projects_the_server_added_and_drops_the_ones_it_deleted()
        {
            var id = Guid.NewGuid().ToString();
            // The row is shaped like a server record; stage 3 is shown as "COMPLETED" and a count
            // of 0 as "0 Key Results".
            var row = new JObject { ["id"] = id, ["name"] = "Solar roof", ["businessObjective"] = "Own power", ["keyResultCount"] = 0, ["stage"] = 3, ["createdBy"] = "11111111-1111-4111-8111-111111111111" };
            Tables.Stamp(row, "acme", true);
            // Added straight to the server's table, so only a sync can bring it into the app.
            Store.Data.Tables["DeliverProject"].Add(row);

            var deliver = await Refreshed(d => Cell(d, id) != null);
            Assert.Equal(("SOLAR ROOF", "COMPLETED", "0 Key Results"), (Cell(deliver, id).Name, Cell(deliver, id).FormattedStage, Cell(deliver, id).CountKeyResults));

            // The row is flagged as deleted rather than removed, and it is stamped again so the
            // next refresh picks up the change.
            row["deleted"] = true;
            Tables.Stamp(row, "acme", true);
            deliver.RefreshDeliverCommand.Execute(null);
            await AppHarness.Until(() => Cell(deliver, id) == null);
            // Only the deleted project goes; the rest of the list stays.
            Assert.NotNull(Cell(deliver, Led));
        }
    }
}
