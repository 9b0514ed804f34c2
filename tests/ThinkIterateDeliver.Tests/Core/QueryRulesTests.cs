/*
 * Runs the challenge filter and sort extensions on a query from an Azure Mobile Apps sync table
 * backed by a new SQLite file, so they are evaluated by that library's offline query as in the
 * app. Every test builds its own table of four challenges that differ in phase, idea count, update
 * time, urgency and hold status, then compares the names returned.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.SQLiteStore;
using Microsoft.WindowsAzure.MobileServices.Sync;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Extensions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using Xunit;

namespace ThinkIterateDeliver.Tests.Core
{
    // The challenge filter and sort extensions, run as the app runs them: over a local sync table.
    public class QueryRulesTests
    {
        /// <summary>
        /// A new temporary database file per call keeps tests independent; only the local store is
        /// written and queried.
        /// </summary>
        static async Task<IMobileServiceSyncTable<Challenge>> Challenges()
        {
            var store = new MobileServiceSQLiteStore(Path.Combine(Path.GetTempPath(), $"tid-query-{Guid.NewGuid():N}.db"));
            store.DefineTable<Challenge>();
            var client = new MobileServiceClient("http://127.0.0.1:9");
            // DefineTable has to come before InitializeAsync, which sets up the store's tables;
            // StoreTrackingOptions.None turns off change tracking.
            await client.SyncContext.InitializeAsync(store, null, StoreTrackingOptions.None);
            var table = client.GetSyncTable<Challenge>();
            // Update times a day apart give LastActivity order: vote (now), ideate (-1),
            // urgent-held (-2), learn (-3).
            var now = DateTimeOffset.UtcNow;
            await table.InsertAsync(new Challenge { Name = "learn", Stage = ChallengePhases.Learn, IdeasCount = 2, UpdatedAt = now.AddDays(-3) });
            await table.InsertAsync(new Challenge { Name = "ideate", Stage = ChallengePhases.Ideate, IdeasCount = 9, UpdatedAt = now.AddDays(-1), IsUrgent = true });
            await table.InsertAsync(new Challenge { Name = "vote", Stage = ChallengePhases.Vote, IdeasCount = 5, UpdatedAt = now, OnHoldStatus = ChallengeOnHoldStatuses.Manually });
            // Both urgent and manually on hold, the case that separates the Urgent filter from
            // plain urgency.
            await table.InsertAsync(new Challenge { Name = "urgent-held", Stage = ChallengePhases.Experiment, IdeasCount = 0, UpdatedAt = now.AddDays(-2), IsUrgent = true, OnHoldStatus = ChallengeOnHoldStatuses.Manually });
            return table;
        }

        [Theory]
        [InlineData(FilterType.All, "learn,ideate,vote,urgent-held")]
        [InlineData(FilterType.Ideate, "ideate")]
        [InlineData(FilterType.Experiment, "urgent-held")]
        public async Task A_phase_filter_keeps_that_phase(FilterType filter, string names)
        {
            var result = await (await Challenges()).CreateQuery().FilterBy(filter).ToListAsync();
            // Both sides are sorted by name, since filters promise no order.
            Assert.Equal(names.Split(',').OrderBy(n => n), result.Select(c => c.Name).OrderBy(n => n));
        }

        [Theory]
        [InlineData(StateFilterType.Urgent, "ideate")]
        [InlineData(StateFilterType.OnHold, "urgent-held,vote")]
        public async Task Urgent_leaves_out_what_is_on_hold(StateFilterType filter, string names)
        {
            var result = await (await Challenges()).CreateQuery().FilterByState(filter).ToListAsync();
            // Expected names are listed alphabetically, so they are compared with the sorted
            // result as given. Urgent leaves out urgent-held because it is on hold.
            Assert.Equal(names.Split(','), result.Select(c => c.Name).OrderBy(n => n));
        }

        [Theory]
        [InlineData(SortType.Popular, "ideate,vote,learn,urgent-held")]
        [InlineData(SortType.LastActivity, "vote,ideate,urgent-held,learn")]
        public async Task Sorts_order_by_ideas_or_by_last_update(SortType sort, string names)
        {
            // Popular orders by IdeasCount descending: 9, 5, 2, 0 gives ideate, vote, learn,
            // urgent-held. The order is compared as returned.
            var result = await (await Challenges()).CreateQuery().SortBy(sort).ToListAsync();
            Assert.Equal(names.Split(','), result.Select(c => c.Name));
        }

        [Fact]
        public async Task An_unknown_filter_is_refused()
        {
            var query = (await Challenges()).CreateQuery();
            // Assert.Throws is synchronous, so the exception must come from FilterBy itself, not
            // from running the query.
            Assert.Throws<NotImplementedException>(() => query.FilterBy((FilterType)42));
        }
    }
}
