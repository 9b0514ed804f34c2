// Part of the plain stand-in of the platform's servers: the data it holds (seeded from seed.json, kept in memory) behind one lock.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public class Settings
    {
        public string SigningKey = "stand-in-signing-key";
        public int AccessTokenSeconds = 86400;
        public List<string> MobileSecrets = new();
        public List<int> ScoreLevels = new() { 0, 50, 150, 300, 600 };
    }

    public class Sso { public List<string> AllowedDomains = new(); public bool IsActive = true; public Dictionary<string, string> Configuration = new(); }

    public class Org
    {
        public long Id; public string Key, Name, Description, Email, LogoUrl, EnvironmentName = "Production", ContactBillingEmail;
        public char Type = 'S'; public bool IsSignUpEnabled, IsFacebookOpenIdEnabled, IsGoogleOpenIdEnabled, IsAppleIdEnabled;
        public Sso Sso; public DateTime TrialStart; public int TrialDays = 30; public short PlanType = 1;
        public JArray Naming = new();
    }

    public class User
    {
        public Guid Id; public string Email, Password, FirstName, LastName, MiddleName, JobTitle, Phone, OfficeName, OfficeAddress, ProfileImageUrl;
        public List<string> Orgs = new(), Roles = new(), ViewedBadges = new();
        public bool GdprApproved, IsExternal, ShowAchievementPopup = true, SignedIn;
    }

    public class Team { public Guid Id; public string Org, Name; public List<Guid> Members = new(); }
    public class Category { public Guid Id; public string Name, Description; public int Order; public bool IsEnabled = true; }
    public class CategoryGroup { public string Id, Org, Name; public int Order; public bool IsEnabled = true; public List<Category> Categories = new(); }
    public class Criteria { public Guid Id; public string Name, GoodDescription, BadDescription; public short CriteriaType = 1; public bool IsRequired; public decimal Weight = 1; }

    public class Stage
    {
        public Guid Id; public short StageId, Phase, Order; public DateTime StartDate, EndDate;
        public long VotingType = 1; public int? MaxIdeasCount; public List<Criteria> VotingCriterias = new(); public List<Guid> Completed = new();
    }

    public class FileRef { public Guid Id; public string FileName, Url; public int Size; }

    public class Challenge
    {
        public Guid Id; public string Org, Name, Description, ImgUrl; public short Phase, ProjectType;
        public bool IsPublic, IsExternal, IsUrgent, IsOnHold, IsClosed; public Guid CreatedBy; public DateTime CreatedDate;
        public List<Guid> Categories = new(), Participants = new(), Responsible = new(), SelfJoined = new();
        public List<Stage> Stages = new(); public List<string> Tags = new(); public JArray IdeaTemplates = new(); public List<FileRef> Attachments = new();
    }

    // An idea (Kind "Idea") or a suggestion (Kind "Suggestion", the Learn phase's posts).
    public class Post
    {
        public Guid Id, ChallengeId, CreatedBy; public string Kind = "Idea", Title, Description, CoverUrl, OriginalCoverUrl;
        public DateTime CreatedDate; public short Status = 1; public bool IsPinned, Deleted; public int RowVersion = 1;
        public List<FileRef> Attachments = new(); public JArray TemplateAnswers = new(); public List<Guid> LinkedIdeaIds = new();
    }

    public class Comment { public Guid Id, EntityId, CreatedBy; public Guid? ParentId; public string Kind = "Idea", Message; public DateTime CreatedDate; public bool Deleted; }
    public class Opinion { public Guid EntityId, UserId; public short Type; public DateTime Date; }
    public class Vote { public Guid IdeaId, SubStageId, UserId, CriteriaId; public string CriteriaName; public double Value; public DateTime Date; }
    public class NewsItem { public Guid EntityId, CreatedBy; public string Org; public int EntityType, NotificationType; public DateTime CreatedDate; public JObject AdditionalData = new(); }

    public class Draft
    {
        public Guid Id, CreatedBy; public Guid? ChallengeId; public string Org, Title, Description, CoverUrl, OriginalCoverUrl;
        public DateTime CreatedDate; public int RowVersion = 1; public List<FileRef> Attachments = new();
    }

    public class ChatMessage { public Guid Id, ChallengeId, CreatedBy; public string Message; public DateTime CreatedDate, UpdatedAt; public bool IsAnnouncement, IsModified; }
    public class ChatRead { public Guid ChallengeId, UserId; public DateTime Upto; }
    public class HashTag { public Guid Id; public string Org, Name; }
    public class StoredFile { public Guid Id; public string Name, ContentType; public byte[] Data; }

    public class Seed
    {
        public Settings Settings = new();
        public List<Org> Organizations = new();
        public List<User> Users = new();
        public List<Team> Teams = new();
        public List<CategoryGroup> Categories = new();
        public List<Challenge> Challenges = new();
        public List<Post> Ideas = new(), Suggestions = new();
        public List<Comment> Comments = new();
        public List<Opinion> Opinions = new();
        public List<Vote> Votes = new();
        public List<NewsItem> News = new();
        public List<Draft> Drafts = new();
        public List<ChatMessage> ChatMessages = new();
        public List<ChatRead> ChatReads = new();
        public List<HashTag> HashTags = new();
        public List<SeedFile> Files = new();
        // Table rows by table name (DeliverProject, DeliverProjectCover, ...), camelCase as the client sends them; "_org" holds the tenant.
        public Dictionary<string, List<JObject>> Tables = new(StringComparer.OrdinalIgnoreCase);
    }

    // Seed dates may be written relative to the day the server starts: "today", "today-9", "today+5 14:30".
    public class SeedDateConverter : JsonConverter<DateTime>
    {
        public override DateTime ReadJson(JsonReader reader, Type objectType, DateTime existing, bool hasExisting, JsonSerializer serializer)
        {
            if (reader.Value is DateTime dt) return dt.ToUniversalTime();
            return Parse(reader.Value?.ToString() ?? "");
        }

        public static DateTime Parse(string text)
        {
            if (!text.StartsWith("today", StringComparison.OrdinalIgnoreCase))
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            var m = System.Text.RegularExpressions.Regex.Match(text, @"^today\s*([+-]\d+)?(?:\s+(\d{1,2}:\d{2}))?$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (!m.Success) throw new FormatException("Not a seed date: " + text);
            var day = Store.Today.AddDays(m.Groups[1].Success ? int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) : 0);
            var time = m.Groups[2].Success ? TimeSpan.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) : TimeSpan.FromHours(9);
            return DateTime.SpecifyKind(day + time, DateTimeKind.Utc);
        }

        public override void WriteJson(JsonWriter writer, DateTime value, JsonSerializer serializer) => writer.WriteValue(value);
    }

    public static class Store
    {
        public static readonly object Gate = new();
        public static readonly DateTime Today = DateTime.UtcNow.Date;
        public static Seed Data = new();
        public static readonly Dictionary<Guid, StoredFile> Files = new();
        public static readonly List<JObject> Inbox = new(); // demo requests and messages to admins

        public static DateTime Now => DateTime.UtcNow;

        public static void Load(string path)
        {
            var settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None, ObjectCreationHandling = ObjectCreationHandling.Replace, Converters = { new SeedDateConverter() } };
            Data = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(path), settings);
            foreach (var rows in Data.Tables.Values)
                foreach (var row in rows)
                {
                    foreach (var p in row.Properties().Where(p => p.Value.Type == JTokenType.String && p.Value.ToString().StartsWith("today")).ToList())
                        p.Value = SeedDateConverter.Parse(p.Value.ToString());
                    Tables.Stamp(row, row.Value<string>("_org"), false);
                }
        }

        public static Org OrgByKey(string key) => Data.Organizations.FirstOrDefault(o => string.Equals(o.Key, key, StringComparison.OrdinalIgnoreCase));
        public static User UserById(Guid id) => Data.Users.FirstOrDefault(u => u.Id == id);
        public static User UserByEmail(string email) => Data.Users.FirstOrDefault(u => string.Equals(u.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));
        public static Challenge ChallengeById(Guid id) => Data.Challenges.FirstOrDefault(c => c.Id == id);
        public static Post PostById(Guid id) => Data.Ideas.Concat(Data.Suggestions).FirstOrDefault(p => p.Id == id && !p.Deleted);
        public static IEnumerable<User> OrgUsers(string org) => Data.Users.Where(u => u.Orgs.Contains(org, StringComparer.OrdinalIgnoreCase));
        public static IEnumerable<Post> Ideas(Guid challengeId) => Data.Ideas.Where(i => i.ChallengeId == challengeId && !i.Deleted);
        public static IEnumerable<Post> Suggestions(Guid challengeId) => Data.Suggestions.Where(i => i.ChallengeId == challengeId && !i.Deleted);
        public static IEnumerable<Comment> CommentsOf(Guid entityId) => Data.Comments.Where(c => c.EntityId == entityId && !c.Deleted);

        public static string Version(int rowVersion) => Convert.ToBase64String(BitConverter.GetBytes((long)rowVersion).Reverse().ToArray());

        public static JObject Profile(User u) => u == null ? null : new JObject
        {
            ["Id"] = u.Id, ["FirstName"] = u.FirstName, ["LastName"] = u.LastName, ["MiddleName"] = u.MiddleName, ["JobTitle"] = u.JobTitle,
            ["Email"] = u.Email, ["ProfileImageUrl"] = u.ProfileImageUrl, ["isExternal"] = u.IsExternal, ["IsActive"] = true,
            ["OfficeId"] = Guid.Empty, ["Location"] = u.OfficeName, ["IdeaCount"] = Data.Ideas.Count(i => i.CreatedBy == u.Id && !i.Deleted)
        };

        public static JObject Opinions(Guid entityId, Guid me)
        {
            var all = Data.Opinions.Where(o => o.EntityId == entityId).ToList();
            var mine = all.FirstOrDefault(o => o.UserId == me);
            return new JObject
            {
                ["Id"] = entityId.ToString(), ["LikesCount"] = all.Count(o => o.Type == 0), ["DislikesCount"] = all.Count(o => o.Type == 1),
                ["UserLiked"] = mine?.Type == 0, ["UserDisliked"] = mine?.Type == 1, ["Type"] = mine?.Type ?? 0
            };
        }

        // Every dated contribution of the tenant: posts, comments, votes (one per idea and stage) and opinions.
        public static IEnumerable<(Guid User, DateTime Date, Guid Challenge)> Contributions(string org)
        {
            var challenges = Data.Challenges.Where(c => c.Org == org).ToDictionary(c => c.Id);
            foreach (var p in Data.Ideas.Concat(Data.Suggestions).Where(p => !p.Deleted && challenges.ContainsKey(p.ChallengeId)))
                yield return (p.CreatedBy, p.CreatedDate, p.ChallengeId);
            foreach (var c in Data.Comments.Where(c => !c.Deleted))
                if (PostById(c.EntityId) is Post p && challenges.ContainsKey(p.ChallengeId)) yield return (c.CreatedBy, c.CreatedDate, p.ChallengeId);
            foreach (var v in Data.Votes.GroupBy(v => (v.IdeaId, v.SubStageId, v.UserId)))
                if (PostById(v.Key.IdeaId) is Post p && challenges.ContainsKey(p.ChallengeId)) yield return (v.Key.UserId, v.Max(x => x.Date), p.ChallengeId);
            foreach (var o in Data.Opinions)
            {
                var post = PostById(o.EntityId) ?? PostById(Data.Comments.FirstOrDefault(c => c.Id == o.EntityId)?.EntityId ?? Guid.Empty);
                if (post != null && challenges.ContainsKey(post.ChallengeId)) yield return (o.UserId, o.Date, post.ChallengeId);
            }
        }

        public static int LikesReceived(Guid user)
        {
            var mine = Data.Ideas.Concat(Data.Suggestions).Where(p => p.CreatedBy == user && !p.Deleted).Select(p => p.Id)
                .Concat(Data.Comments.Where(c => c.CreatedBy == user && !c.Deleted).Select(c => c.Id)).ToHashSet();
            return Data.Opinions.Count(o => o.Type == 0 && mine.Contains(o.EntityId));
        }

        // Score: 10 per idea, 5 per suggestion, 2 per comment, 1 per idea voted, 3 per like received.
        public static int Score(User u) =>
            10 * Data.Ideas.Count(i => i.CreatedBy == u.Id && !i.Deleted) + 5 * Data.Suggestions.Count(i => i.CreatedBy == u.Id && !i.Deleted)
            + 2 * Data.Comments.Count(c => c.CreatedBy == u.Id && !c.Deleted) + Data.Votes.Where(v => v.UserId == u.Id).Select(v => v.IdeaId).Distinct().Count()
            + 3 * LikesReceived(u.Id);

        // Levels count from 0 (Beginner) to 3 (Pro), as the app's UserLevel does and as its achievements screen reads the thresholds.
        public static short Level(int score) => (short)Math.Clamp(Data.Settings.ScoreLevels.Count(l => score >= l) - 1, 0, 3);
    }
}
