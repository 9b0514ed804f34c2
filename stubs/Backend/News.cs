// Part of the plain stand-in of the platform's servers: the news feed (activities recorded as the data changes).
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public static class News
    {
        public static void Map(WebApplication app)
        {
            app.On("POST", "/api/news", c =>
            {
                // Only the activities of challenges the caller can see.
                var items = Store.Data.News.Where(n => n.Org == c.Org.Key
                        && (!Guid.TryParse(n.AdditionalData.Value<string>("ChallengeId"), out var chId) || Store.ChallengeById(chId) is not Challenge ch || Think.Visible(c, ch)))
                    .OrderByDescending(n => n.CreatedDate);
                return Web.Page(items, c.I("Skip"), c.I("Take", 10), n =>
                {
                    var u = Store.UserById(n.CreatedBy);
                    return new JObject
                    {
                        ["EntityId"] = n.EntityId, ["EntityType"] = n.EntityType, ["NotificationType"] = n.NotificationType, ["CreatedDate"] = n.CreatedDate,
                        ["CreatorDetails"] = u == null ? null : new JObject
                        {
                            ["id"] = u.Id, ["firstName"] = u.FirstName, ["lastName"] = u.LastName, ["middleName"] = u.MiddleName, ["email"] = u.Email,
                            ["jobTitle"] = u.JobTitle, ["profileImageUrl"] = u.ProfileImageUrl, ["isExternal"] = u.IsExternal, ["IsActive"] = true,
                            ["OfficeId"] = Guid.Empty, ["Location"] = u.OfficeName
                        },
                        ["AdditionalData"] = n.AdditionalData.ToString(Formatting.None)
                    };
                });
            });
        }

        // Records one activity. entityType: 1 challenge, 2 suggestion, 3 idea; notificationType: the platform's numbers (1008 joined, 1018 suggestion added, 1020 idea added, ...).
        public static void Add(string org, Guid entityId, int entityType, int notificationType, Guid by, Challenge ch, string entityName, JObject extra = null)
        {
            var data = new JObject
            {
                ["ChallengeId"] = ch?.Id.ToString(), ["ChallengeName"] = ch?.Name, ["ChallengePhase"] = ch?.Phase ?? 0,
                ["EntityId"] = entityId.ToString(), ["EntityName"] = entityName, ["EventDateUtc"] = Store.Now,
                ["OrganizationId"] = Store.OrgByKey(org)?.Id ?? 0
            };
            if (extra != null) data.Merge(extra);
            Store.Data.News.Add(new NewsItem { Org = org, EntityId = entityId, EntityType = entityType, NotificationType = notificationType, CreatedBy = by, CreatedDate = Store.Now, AdditionalData = data });
        }
    }
}
