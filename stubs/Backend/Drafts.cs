// Part of the plain stand-in of the platform's servers: draft ideas (private to their author) and their publication as ideas of a challenge.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public static class Drafts
    {
        public static void Map(WebApplication app)
        {
            app.On("POST", "/api/DraftIdeas/list", c =>
            {
                var key = (c.S("SearchQuery") ?? "").Trim();
                var mine = Mine(c).Where(d => key.Length == 0 || (d.Title ?? "").Contains(key, StringComparison.OrdinalIgnoreCase) || (d.Description ?? "").Contains(key, StringComparison.OrdinalIgnoreCase))
                    .OrderByDescending(d => d.CreatedDate);
                return Web.Page(mine, c.I("Skip"), c.I("Take", 10), d => Item(c, d));
            });
            app.On("GET", "/api/DraftIdeas/{id}/edit", c => Mine(c).FirstOrDefault(d => d.Id == c.Id()) is Draft d
                ? new JObject { ["Id"] = d.Id, ["Title"] = d.Title, ["Description"] = d.Description, ["ChallengeId"] = d.ChallengeId, ["RowVersion"] = Store.Version(d.RowVersion) }
                : Web.NotFound());
            app.On("POST", "/api/DraftIdeas", c =>
            {
                if (string.IsNullOrWhiteSpace(c.S("Title"))) return Web.Bad("A title is required");
                var id = c.G("Id");
                if (id == Guid.Empty || Store.Data.Drafts.Any(d => d.Id == id)) id = Guid.NewGuid();
                var draft = new Draft
                {
                    Id = id, Org = c.Org.Key, CreatedBy = c.Me.Id, CreatedDate = Store.Now, Title = c.S("Title").Trim(), Description = c.S("Description"),
                    ChallengeId = c.G("ChallengeId") == Guid.Empty ? null : c.G("ChallengeId"), CoverUrl = c.S("ImgUrl")
                };
                Store.Data.Drafts.Add(draft);
                return Item(c, draft);
            });
            app.On("PUT", "/api/DraftIdeas", c =>
            {
                if (Mine(c).FirstOrDefault(d => d.Id == c.G("Id")) is not Draft d) return Web.NotFound();
                if (!string.IsNullOrWhiteSpace(c.S("Title"))) d.Title = c.S("Title").Trim();
                if (c.B("Description") != null) d.Description = c.S("Description");
                if (c.B("ChallengeId") != null) d.ChallengeId = c.G("ChallengeId") == Guid.Empty ? null : c.G("ChallengeId");
                d.RowVersion++;
                return Item(c, d);
            });
            app.On("POST", "/api/DraftIdeas/delete/{id}", c =>
            {
                if (Mine(c).FirstOrDefault(d => d.Id == c.Id()) is not Draft d) return Web.NotFound();
                Store.Data.Drafts.Remove(d);
                return true;
            });
            app.On("POST", "/api/DraftIdeas/{challengeId}/{id}/publish", Publish);
        }

        private static System.Collections.Generic.IEnumerable<Draft> Mine(Ctx c) => Store.Data.Drafts.Where(d => d.CreatedBy == c.Me.Id && d.Org == c.Org.Key);

        private static JObject Item(Ctx c, Draft d) => new()
        {
            ["Id"] = d.Id, ["Title"] = d.Title, ["Description"] = d.Description, ["CreatedDate"] = d.CreatedDate, ["IsPinned"] = false, ["CommentsCount"] = 0,
            ["LikesCount"] = 0, ["DislikesCount"] = 0, ["CreatorDetails"] = Store.Profile(c.Me), ["CoverUrl"] = d.CoverUrl, ["OriginalCoverUrl"] = d.OriginalCoverUrl,
            ["Attachments"] = new JArray(d.Attachments.Select(a => new JObject { ["id"] = a.Id.ToString(), ["size"] = a.Size, ["fileName"] = a.FileName, ["url"] = a.Url })),
            ["ChallengeId"] = d.ChallengeId ?? Guid.Empty, ["RowVersion"] = Store.Version(d.RowVersion), ["Status"] = 0
        };

        // Turns the draft into an idea of the challenge (keeping its id, cover and attachments: the app reads the idea by the draft's id) and removes the draft.
        private static object Publish(Ctx c)
        {
            if (Mine(c).FirstOrDefault(d => d.Id == c.Id()) is not Draft d) return Web.NotFound();
            var ch = Store.ChallengeById(c.Id("challengeId"));
            if (ch == null || !Think.Visible(c, ch)) return Web.NotFound();
            if (ch.IsClosed || ch.IsOnHold || ch.Phase != Think.Ideate) return Web.Bad("The challenge does not take ideas now");
            if (Think.Access(ch, c.Me.Id) < Think.Contributor) return Web.Forbidden("Join the challenge to contribute");
            var idea = new Post
            {
                Id = d.Id, Kind = "Idea", ChallengeId = ch.Id, CreatedBy = c.Me.Id, CreatedDate = Store.Now, Title = d.Title, Description = d.Description,
                CoverUrl = d.CoverUrl, OriginalCoverUrl = d.OriginalCoverUrl, Attachments = d.Attachments
            };
            Store.Data.Ideas.Add(idea);
            Store.Data.Drafts.Remove(d);
            News.Add(ch.Org, idea.Id, 3, 1020, c.Me.Id, ch, idea.Title);
            return true;
        }
    }
}
