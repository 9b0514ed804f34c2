// Part of the plain stand-in of the platform's servers: badges and the leaderboard, computed from each user's activity.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;

namespace Backend
{
    /// <summary>
    /// Serves the achievement endpoints from counts computed on each request: Counts yields eight
    /// figures per user, in the order of the Badges names, and Earned turns each figure into a
    /// progress level equal to how many Steps thresholds it reaches, dropping badges at zero.
    /// Badges already announced are kept as name:progress keys in the user's ViewedBadges, so
    /// reaching a higher step makes a badge new again. The leaderboard pages Dashboard's ranking
    /// and numbers places from one.
    /// </summary>
    public static class Achievements
    {
        // Badge numbers as the app's Badges enum: Explorer, Researcher, WelcomeToJungle, EarlyBird, BallotMaterial, BladeRunner, DownTheRabbitHole, TheForceAwakens.
        private static readonly string[] Badges = { "Explorer", "Researcher", "WelcomeToJungle", "EarlyBird", "BallotMaterial", "BladeRunner", "DownTheRabbitHole", "TheForceAwakens" };
        // A badge's progress is the number of these thresholds its count has reached.
        private static readonly int[] Steps = { 1, 5, 10, 25, 50 };

        public static void Map(WebApplication app)
        {
            app.On("POST", "/api/Achievement/disablepopup", c => { c.Me.ShowAchievementPopup = false; return Web.Empty(); });
            app.On("POST", "/api/Achievement/enablepopup", c => { c.Me.ShowAchievementPopup = true; return Web.Empty(); });
            app.On("GET", "/api/Achievement/settings", c => new JObject { ["ScoreSettings"] = new JArray(Store.Data.Settings.ScoreLevels), ["ShowPopUp"] = c.Me.ShowAchievementPopup });
            app.On("GET", "/api/Achievement/earned/list", c => new JArray(Earned(c.Me).Select(b => Json(c.Me, b))));
            // New badges to announce; none while the user has turned the popup off.
            app.On("GET", "/api/Achievement/missing/list", c => new JArray(Earned(c.Me).Where(b => c.Me.ShowAchievementPopup && !c.Me.ViewedBadges.Contains(Key(b))).Select(b => Json(c.Me, b))));
            app.On("POST", "/api/Achievement/missing/setviewed/{badge}", c =>
            {
                var name = c.Route("badge");
                var index = short.TryParse(name, out var n) ? n : Array.FindIndex(Badges, b => b.Equals(name, StringComparison.OrdinalIgnoreCase));
                if (index < 0 || index >= Badges.Length) return Web.NotFound();
                foreach (var b in Earned(c.Me).Where(b => b.Badge == index && !c.Me.ViewedBadges.Contains(Key(b)))) c.Me.ViewedBadges.Add(Key(b));
                return Web.Empty();
            });
            app.On("POST", "/api/Achievement/leadersboard/list", c =>
            {
                var ranking = Dashboard.Ranking(c.Org.Key).ToList();
                var skip = c.I("Skip");
                var take = c.I("Take", 10);
                return new JObject
                {
                    ["UserCount"] = ranking.Count,
                    ["Items"] = new JArray(ranking.Select((x, i) => (x, i)).Skip(skip).Take(take <= 0 ? ranking.Count : take).Select(p => new JObject
                    {
                        ["OrderNumber"] = p.i + 1, ["RoleNames"] = string.Join(", ", p.x.User.Roles), ["UserId"] = p.x.User.Id, ["FirstName"] = p.x.User.FirstName,
                        ["LastName"] = p.x.User.LastName, ["JobTitle"] = p.x.User.JobTitle, ["ProfileImageUrl"] = p.x.User.ProfileImageUrl, ["Score"] = p.x.Score,
                        ["Level"] = Store.Level(p.x.Score)
                    }))
                };
            });
        }

        private static string Key((short Badge, long Progress) b) => Badges[b.Badge] + ":" + b.Progress;

        private static JObject Json(User u, (short Badge, long Progress) b) => new() { ["UserId"] = u.Id, ["BadgeId"] = b.Badge, ["Progress"] = b.Progress };

        // Counts per badge: challenges joined, suggestions, signed in, first idea of a challenge, ideas voted, ideas, comments, likes received.
        private static IEnumerable<long> Counts(User u)
        {
            yield return Store.Data.Challenges.Count(ch => ch.Participants.Contains(u.Id));
            yield return Store.Data.Suggestions.Count(s => s.CreatedBy == u.Id && !s.Deleted);
            yield return u.SignedIn ? 1 : 0;
            yield return Store.Data.Challenges.Count(ch => Store.Ideas(ch.Id).OrderBy(i => i.CreatedDate).FirstOrDefault()?.CreatedBy == u.Id);
            yield return Store.Data.Votes.Where(v => v.UserId == u.Id).Select(v => v.IdeaId).Distinct().Count();
            yield return Store.Data.Ideas.Count(i => i.CreatedBy == u.Id && !i.Deleted);
            yield return Store.Data.Comments.Count(x => x.CreatedBy == u.Id && !x.Deleted);
            yield return Store.LikesReceived(u.Id);
        }

        public static IEnumerable<(short Badge, long Progress)> Earned(User u) =>
            Counts(u).Select((count, i) => ((short)i, (long)Steps.Count(s => count >= s))).Where(b => b.Item2 > 0);
    }
}
