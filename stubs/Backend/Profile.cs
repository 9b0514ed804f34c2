// Part of the plain stand-in of the platform's servers: user profiles, their statistics, user and team lists, and mentions.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public static class Profile
    {
        public static void Map(WebApplication app)
        {
            app.On("GET", "/tables/GetUserStatistics", Statistics);
            app.On("POST", "/api/UserProfile/userhoverinfo/{id}", HoverInfo);
            app.On("POST", "/api/UserProfile/userlistsearch", c =>
            {
                var key = (c.S("SearchQuery") ?? "").Trim();
                var users = Store.OrgUsers(c.Org.Key).Where(u => key.Length == 0 || Matches(u, key)).OrderBy(u => u.LastName).ThenBy(u => u.FirstName).ToList();
                var paging = c.B("Pagination");
                var take = (int?)Web.Get(paging, "Take") is int t && t > 0 ? t : users.Count;
                return new JObject
                {
                    ["Count"] = users.Count,
                    ["Items"] = new JArray(users.Skip((int?)Web.Get(paging, "Skip") ?? 0).Take(take).Select(u => new JObject
                    { ["Id"] = u.Id, ["FirstName"] = u.FirstName, ["LastName"] = u.LastName, ["JobTitle"] = u.JobTitle, ["Email"] = u.Email, ["ProfileImageUrl"] = u.ProfileImageUrl }))
                };
            });
            app.On("POST", "/api/UserProfile/groups", c =>
            {
                var key = (c.S("SearchQuery") ?? "").Trim();
                var teams = Store.Data.Teams.Where(t => t.Org == c.Org.Key && t.Name.Contains(key, StringComparison.OrdinalIgnoreCase)).OrderBy(t => t.Name).ToList();
                var paging = c.B("Pagination");
                var take = (int?)Web.Get(paging, "Take") is int n && n > 0 ? n : teams.Count;
                return new JObject
                {
                    ["Count"] = teams.Count,
                    ["Items"] = new JArray(teams.Skip((int?)Web.Get(paging, "Skip") ?? 0).Take(take).Select(t => new JObject { ["Id"] = t.Id.ToString(), ["Name"] = t.Name }))
                };
            });
            app.On("GET", "/api/UserProfile/mentions", Mentions);
            Tables.Derived["UsersForAnalytics"] = c => Store.OrgUsers(c.Org.Key).Select(u => new JObject
            {
                ["id"] = u.Id.ToString(), ["firstName"] = u.FirstName, ["lastName"] = u.LastName, ["middleName"] = u.MiddleName, ["profileImageUrl"] = u.ProfileImageUrl,
                ["createdAt"] = Store.Today, ["updatedAt"] = Store.Today, ["version"] = Store.Version(1), ["deleted"] = false
            });
            Tables.Derived["TeamsForAnalytics"] = c => Store.Data.Teams.Where(t => t.Org == c.Org.Key).Select(t => new JObject
            { ["id"] = t.Id.ToString(), ["name"] = t.Name, ["createdAt"] = Store.Today, ["updatedAt"] = Store.Today, ["version"] = Store.Version(1), ["deleted"] = false });
        }

        private static bool Matches(User u, string key) =>
            $"{u.FirstName} {u.LastName}".Contains(key, StringComparison.OrdinalIgnoreCase) || $"{u.LastName} {u.FirstName}".Contains(key, StringComparison.OrdinalIgnoreCase)
            || (u.Email ?? "").Contains(key, StringComparison.OrdinalIgnoreCase);

        private static User Colleague(Ctx c, Guid id) => Store.UserById(id) is User u && u.Orgs.Contains(c.Org.Key, StringComparer.OrdinalIgnoreCase) ? u : null;

        private static object Statistics(Ctx c)
        {
            var u = Guid.TryParse(c.Query("userId"), out var id) ? Colleague(c, id) : c.Me;
            if (u == null) return Web.NotFound();
            return new JObject
            {
                ["FirstName"] = u.FirstName, ["LastName"] = u.LastName, ["Email"] = u.Email, ["Phone"] = u.Phone, ["OfficeName"] = u.OfficeName, ["OfficeAddress"] = u.OfficeAddress,
                ["JobTitle"] = u.JobTitle,
                ["Challenges"] = Store.Data.Challenges.Count(ch => ch.Org == c.Org.Key && Think.Member(ch, u.Id)),
                ["Ideas"] = Store.Data.Ideas.Count(i => i.CreatedBy == u.Id && !i.Deleted),
                ["Votes"] = Store.Data.Votes.Where(v => v.UserId == u.Id).Select(v => (v.IdeaId, v.SubStageId)).Distinct().Count(),
                ["Projects"] = Store.Data.Tables["DeliverProject"].Count(r => r.Value<string>("createdBy") == u.Id.ToString() && r.Value<bool?>("deleted") != true),
                ["Comments"] = Store.Data.Comments.Count(x => x.CreatedBy == u.Id && !x.Deleted),
                ["Likes"] = Store.LikesReceived(u.Id),
                ["AvatarUrl"] = u.ProfileImageUrl, ["AvatarOriginalUrl"] = u.ProfileImageUrl, ["Roles"] = new JArray(u.Roles),
                ["Deleted"] = false, ["IsCurrentUser"] = u.Id == c.Me.Id
            };
        }

        private static object HoverInfo(Ctx c)
        {
            var u = Colleague(c, c.Id());
            if (u == null) return Web.NotFound();
            var score = Store.Score(u);
            return new JObject
            {
                ["RoleNames"] = new JArray(u.Roles), ["FirstName"] = u.FirstName, ["LastName"] = u.LastName, ["Email"] = u.Email, ["JobTitle"] = u.JobTitle,
                ["ProfileImageUrl"] = u.ProfileImageUrl, ["IdeasCount"] = Store.Data.Ideas.Count(i => i.CreatedBy == u.Id && !i.Deleted),
                ["CommentsCount"] = Store.Data.Comments.Count(x => x.CreatedBy == u.Id && !x.Deleted), ["LikesCount"] = Store.LikesReceived(u.Id),
                ["Score"] = score, ["Level"] = Store.Level(score), ["AchievementsCount"] = Achievements.Earned(u).Count(),
                ["OfficeName"] = u.OfficeName, ["IsExternal"] = u.IsExternal, ["IsDeleted"] = false
            };
        }

        // The people of a challenge (or, for a public one, of the tenant) whose name starts a word with the search text.
        private static object Mentions(Ctx c)
        {
            var key = (c.Query("searchQuery") ?? "").TrimStart('@').Trim();
            var take = int.TryParse(c.Query("take"), out var t) ? t : 4;
            var ch = Guid.TryParse(c.Query("challengeId"), out var id) ? Store.ChallengeById(id) : null;
            if (ch != null && !Think.Visible(c, ch)) return Web.NotFound();
            var people = ch == null || ch.IsPublic ? Store.OrgUsers(c.Org.Key) : Think.Members(ch).Select(Store.UserById).Where(u => u != null);
            return new JArray(people.Where(u => u.Id != c.Me.Id && (key.Length == 0 || Matches(u, key))).OrderBy(u => u.FirstName).Take(take).Select(u => new JObject
            { ["Id"] = u.Id, ["FirstName"] = u.FirstName, ["LastName"] = u.LastName, ["MiddleName"] = u.MiddleName, ["ProfileImageUrl"] = u.ProfileImageUrl }));
        }
    }
}
