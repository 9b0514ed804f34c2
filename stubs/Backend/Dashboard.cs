// Part of the plain stand-in of the platform's servers: dashboard statistics and graphs, counted from the challenges, posts, comments, votes and likes held.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;

namespace Backend
{
    /// <summary>
    /// Builds dashboard figures on each request from the stored challenges, votes, ideas,
    /// suggestions, DeliverProject rows and the contributions list of Store. Ranking orders an
    /// organization's users by score, breaking ties by last name, and feeds the top-contributors
    /// endpoint, the derived TopContributor table and the Achievements leaderboard. Dates from the
    /// app go through ParseDate, which tries fixed invariant formats before a general parse and
    /// reads them as UTC. Period defaults to the seven days ending today and turns a reversed range
    /// into its end day alone. Daily then gives one count per calendar day with both ends included,
    /// so a period from day 1 to day 7 yields seven numbers. ProjectStatistics counts what existed
    /// before the day after its end date, and counts as new what was created from its start up to
    /// then.
    /// </summary>
    public static class Dashboard
    {
        public static void Map(WebApplication app)
        {
            app.On("GET", "/api/Dashboard/topcontributors", c => new JArray(Ranking(c.Org.Key).Take(5).Select(x => new JObject
            { ["UserId"] = x.User.Id, ["FirstName"] = x.User.FirstName, ["LastName"] = x.User.LastName, ["ProfileImageUrl"] = x.User.ProfileImageUrl })));
            Tables.Derived["TopContributor"] = c => Ranking(c.Org.Key).Take(10).Select(x => new JObject
            {
                ["id"] = x.User.Id.ToString(), ["points"] = x.Score, ["userId"] = x.User.Id.ToString(), ["fullName"] = (x.User.FirstName + " " + x.User.LastName).Trim(),
                ["avatarUrl"] = x.User.ProfileImageUrl, ["createdAt"] = Store.Today, ["updatedAt"] = Store.Now, ["version"] = Store.Version(x.Score + 1), ["deleted"] = false
            });
            app.On("GET", "/api/Dashboard/challengeanalytics", ChallengeAnalytics);
            app.On("POST", "/api/Dashboard/projectstatistics", ProjectStatistics);
            app.On("GET", "/api/Dashboard/graph/overall", Overall);
            app.On("GET", "/api/Dashboard/graph/challenge/{id}", ChallengeGraph);
            app.On("GET", "/api/Dashboard/graph/team", TeamGraph);
        }

        public static IEnumerable<(User User, int Score)> Ranking(string org) =>
            Store.OrgUsers(org).Select(u => (u, Store.Score(u))).OrderByDescending(x => x.Item2).ThenBy(x => x.u.LastName);

        private static object ChallengeAnalytics(Ctx c)
        {
            var me = c.Me.Id;
            var all = c.Query("allChallenges") == "true";
            var list = Store.Data.Challenges.Where(ch => Think.Visible(c, ch) && (all || Think.Member(ch, me))).ToList();
            var active = list.Where(ch => !ch.IsClosed).ToList();
            int Phase(short p) => active.Count(ch => ch.Phase == p);
            return new JObject
            {
                ["ActiveChallengeCount"] = active.Count, ["ExperimentChallengeCount"] = Phase(Think.Experiment), ["VoteChallengeCount"] = Phase(Think.VotePhase),
                ["IdeateChallengeCount"] = Phase(Think.Ideate), ["LearnChallengeCount"] = Phase(Think.Learn),
                ["CountOfchallengeWithoutUserIdeas"] = active.Count(ch => ch.Phase == Think.Ideate && Think.Member(ch, me) && !Store.Ideas(ch.Id).Any(i => i.CreatedBy == me)),
                ["CountOfchallengeWithoutUserSuggestion"] = active.Count(ch => ch.Phase == Think.Learn && Think.Member(ch, me) && !Store.Suggestions(ch.Id).Any(i => i.CreatedBy == me)),
                ["CountOfchallengeWithoutUserVote"] = active.Count(ch => ch.Phase == Think.VotePhase && Think.Member(ch, me)
                    && Think.ActiveStage(ch) is Stage st && !Store.Data.Votes.Any(v => v.SubStageId == st.Id && v.UserId == me)),
                ["CountOpenToJoinChallenge"] = Store.Data.Challenges.Count(ch => ch.Org == c.Org.Key && ch.IsPublic && !ch.IsClosed && !Think.Member(ch, me)),
                ["OnHoldChallengesCount"] = active.Count(ch => ch.IsOnHold), ["UrgentChallengesCount"] = active.Count(ch => ch.IsUrgent)
            };
        }

        private static DateTime? ParseDate(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            var formats = new[] { "MM/dd/yyyy", "MM/dd/yyyy HH:mm:ss", "MM/dd/yyyy h:mm:ss tt", "MM.dd.yyyy", "yyyy-MM-dd", "o" };
            return DateTime.TryParseExact(text.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var d) ? d
                : DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out d) ? d : null;
        }

        // The app sends a JSON string whose text is the JSON object {startDate, endDate}. Counted are the challenges and projects that
        // existed by the period's end; new items are those created within it.
        private static object ProjectStatistics(Ctx c)
        {
            var body = c.Body;
            if (body?.Type == JTokenType.String)
            {
                try { body = JToken.Parse(body.ToString()); } catch (Newtonsoft.Json.JsonException) { return Web.Bad("The period is not JSON"); }
            }
            var from = ParseDate((string)Web.Get(body, "startDate")) ?? DateTime.MinValue;
            var to = (ParseDate((string)Web.Get(body, "endDate")) ?? DateTime.MaxValue.AddDays(-2)).Date.AddDays(1);
            var list = Store.Data.Challenges.Where(ch => Think.Visible(c, ch) && ch.CreatedDate < to).ToList();
            var open = list.Where(ch => !ch.IsClosed).ToList();
            var projects = Store.Data.Tables["DeliverProject"].Where(r => r.Value<string>("_org") == c.Org.Key && r.Value<bool?>("deleted") != true && Existed(r["createdAt"])).ToList();
            bool Existed(JToken date) => !DateTime.TryParse(date?.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var d) || d < to;
            bool InPeriod(JToken date) => DateTime.TryParse(date?.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var d) && d >= from && d < to;
            return new JObject
            {
                ["ChallengeProjectStatistics"] = new JObject
                {
                    ["LearnPhaseCount"] = open.Count(ch => ch.Phase == Think.Learn), ["IdeatePhaseCount"] = open.Count(ch => ch.Phase == Think.Ideate),
                    ["VotePhaseCount"] = open.Count(ch => ch.Phase == Think.VotePhase), ["ExperimentPhaseCount"] = open.Count(ch => ch.Phase == Think.Experiment),
                    ["CompletedCount"] = list.Count(ch => ch.IsClosed), ["NewItemsCount"] = list.Count(ch => ch.CreatedDate >= from && ch.CreatedDate < to)
                },
                // No Iterate projects are held.
                ["IterateProjectStatistics"] = new JObject { ["OpenProjectsCount"] = 0, ["InProgressProjectsCount"] = 0, ["ClosedProjectsCount"] = 0, ["NewItemsCount"] = 0 },
                ["DeliverProjectStatistics"] = new JObject
                {
                    ["RequestedProjectsCount"] = projects.Count(p => p.Value<int?>("stage") is null or 0 or 1),
                    ["InProgressProjectsCount"] = projects.Count(p => p.Value<int?>("stage") == 2),
                    ["CompletedProjectsCount"] = projects.Count(p => p.Value<int?>("stage") == 3),
                    ["NewItemsCount"] = projects.Count(p => InPeriod(p["createdAt"]))
                }
            };
        }

        private static (DateTime, DateTime) Period(Ctx c)
        {
            var to = (ParseDate(c.Query("EndDate")) ?? Store.Today).Date;
            var from = (ParseDate(c.Query("StartDate")) ?? to.AddDays(-6)).Date;
            return from > to ? (to, to) : (from, to);
        }

        // Contributions per day from the first day to the last (both included).
        private static JArray Daily(IEnumerable<(Guid User, DateTime Date, Guid Challenge)> items, DateTime from, DateTime to) =>
            new(Enumerable.Range(0, (int)(to - from).TotalDays + 1).Select(i => (long)items.Count(x => x.Date.Date == from.AddDays(i))));

        private static object Overall(Ctx c)
        {
            var (from, to) = Period(c);
            var items = Store.Contributions(c.Org.Key).Where(x => x.Date.Date >= from && x.Date.Date <= to).ToList();
            return new JObject
            {
                ["ActiveUsersCount"] = items.Select(x => x.User).Distinct().Count(), ["TotalUsersCount"] = Store.OrgUsers(c.Org.Key).Count(),
                ["TotalContributions"] = items.Count, ["UserActivityStatistic"] = Daily(items, from, to)
            };
        }

        private static object ChallengeGraph(Ctx c)
        {
            var ch = Store.ChallengeById(c.Id());
            if (ch == null || !Think.Visible(c, ch)) return Web.NotFound();
            var from = ch.Stages.Count == 0 ? ch.CreatedDate.Date : ch.Stages.Min(s => s.StartDate).Date;
            var end = ch.Stages.Count == 0 ? Store.Today : ch.Stages.Max(s => s.EndDate).Date;
            var to = end < Store.Today ? end : Store.Today;
            var items = Store.Contributions(c.Org.Key).Where(x => x.Challenge == ch.Id).ToList();
            JObject PhaseOf(short phase) => ch.Stages.Where(s => s.Phase == phase).OrderBy(s => s.Order).Select(s => new JObject
            { ["Id"] = s.Id, ["StartDate"] = s.StartDate, ["EndDate"] = s.EndDate, ["StageId"] = s.StageId, ["VotingCriterias"] = new JArray() }).FirstOrDefault();
            return new JObject
            {
                ["ChallengeId"] = ch.Id, ["ChallengeName"] = ch.Name, ["StartDate"] = from, ["EndDate"] = end, ["ClosedDate"] = ch.IsClosed ? end : null,
                ["ChallengePhasesModel"] = new JObject
                { ["LearnPhase"] = PhaseOf(Think.Learn), ["IdeatePhase"] = PhaseOf(Think.Ideate), ["VotePhase"] = PhaseOf(Think.VotePhase), ["ExperimentPhase"] = PhaseOf(Think.Experiment) },
                ["UserActivityModels"] = Daily(items, from, to < from ? from : to),
                ["ActiveUsersCount"] = items.Select(x => x.User).Distinct().Count(), ["TotalUsersCount"] = Think.Members(ch).Count(), ["TotalContributions"] = items.Count
            };
        }

        // ?UserId=... answers one user's activity, ?GroupId=... a team's.
        private static object TeamGraph(Ctx c)
        {
            var (from, to) = Period(c);
            var items = Store.Contributions(c.Org.Key).Where(x => x.Date.Date >= from && x.Date.Date <= to).ToList();
            if (Guid.TryParse(c.Query("UserId"), out var userId))
            {
                var mine = items.Where(x => x.User == userId).ToList();
                return new JObject
                {
                    ["UserActivityUserStatistic"] = Daily(mine, from, to), ["AverageContributionsPerDay"] = mine.Count / ((long)(to - from).TotalDays + 1),
                    ["TotalContributions"] = mine.Count, ["UserId"] = userId.ToString(), ["DateRangeStartDate"] = from, ["DateRangeEndDate"] = to
                };
            }
            var team = Store.Data.Teams.FirstOrDefault(t => t.Org == c.Org.Key && t.Id.ToString() == c.Query("GroupId"));
            if (team == null) return Web.NotFound();
            var theirs = items.Where(x => team.Members.Contains(x.User)).ToList();
            return new JObject
            {
                ["UserActivityTeamStatistic"] = Daily(theirs, from, to), ["ActiveUsersCount"] = theirs.Select(x => x.User).Distinct().Count(),
                ["TotalUsersCount"] = team.Members.Count, ["TotalContributions"] = theirs.Count
            };
        }
    }
}
