// Part of the plain stand-in of the platform's servers: challenges, ideas, suggestions, comments, likes/dislikes, votes and categories.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public static class Think
    {
        public const short Learn = 1, Ideate = 2, VotePhase = 3, Experiment = 4;
        public const short ReadOnly = 1, Contributor = 2, Full = 3;

        public static void Map(WebApplication app)
        {
            app.On("GET", "/api/Category/filterlist", c => new JArray(Store.Data.Categories.Where(g => g.Org == c.Org.Key).OrderBy(g => g.Order).Select(g => new JObject
            {
                ["Id"] = g.Id, ["Name"] = g.Name, ["Order"] = g.Order, ["IsEnabled"] = g.IsEnabled,
                ["Categories"] = new JArray(g.Categories.OrderBy(x => x.Order).Select(x => new JObject
                { ["Id"] = x.Id, ["Name"] = x.Name, ["GroupName"] = g.Name, ["Order"] = x.Order, ["IsEnabled"] = x.IsEnabled, ["Description"] = x.Description }))
            })));

            // challenges
            app.On("POST", "/api/Challenge/search", Search);
            app.On("GET", "/api/Challenge/{id}/header", c => Find(c, out var ch) ?? Header(c, ch));
            app.On("GET", "/api/Challenge/{id}/about", c => Find(c, out var ch) ?? About(c, ch));
            app.On("POST", "/api/Challenge/{id}/join", Join);
            app.On("GET", "/api/Challenge/{id}/ideatemplates", c => Find(c, out var ch) ?? ch.IdeaTemplates);
            app.On("POST", "/api/Challenge/analyticslist", c =>
            {
                var key = (c.S("SearchQuery") ?? "").Trim().ToLowerInvariant();
                return new JArray(Store.Data.Challenges.Where(ch => Visible(c, ch) && ch.Name.ToLowerInvariant().Contains(key)).Select(Analytics));
            });
            Tables.Derived["ChallengesForAnalytics"] = c => Store.Data.Challenges.Where(ch => Visible(c, ch)).Select(ch => Row(Analytics(ch), ch.Id, ch.CreatedDate));
            Tables.Derived["ChallengeIdea"] = c => Store.Data.Ideas.Where(i => Store.ChallengeById(i.ChallengeId) is Challenge ch && Visible(c, ch))
                .Select(i => Row(new JObject { ["challengeId"] = i.ChallengeId.ToString(), ["title"] = i.Title }, i.Id, i.CreatedDate, i.Deleted));

            // ideas and suggestions
            app.On("POST", "/api/Idea/{id}/ideate", c => List(c, "Idea", Ideate));
            app.On("POST", "/api/Idea/{id}/experiment", c => List(c, "Idea", Experiment));
            app.On("POST", "/api/Voting/{id}/votingwithresults", c => List(c, "Idea", VotePhase));
            app.On("POST", "/api/Suggestion/{id}/learn", c => List(c, "Suggestion", Learn));
            app.On("GET", "/api/Idea/{id}/ideate", c => One(c, "Idea", null));
            app.On("GET", "/api/Idea/{id}/experiment", c => One(c, "Idea", null));
            app.On("GET", "/api/Voting/{id}/votingwithresults/{stage}", c => One(c, "Idea", c.Id("stage")));
            app.On("GET", "/api/Suggestion/{id}/learn", c => One(c, "Suggestion", null));
            app.On("POST", "/api/Idea", c => Add(c, "Idea"));
            app.On("POST", "/api/Suggestion", c => Add(c, "Suggestion"));
            app.On("PUT", "/api/Idea", c => Update(c, "Idea"));
            app.On("PUT", "/api/Suggestion", c => Update(c, "Suggestion"));
            app.On("POST", "/api/Idea/delete/{id}", c => Delete(c, "Idea"));
            app.On("POST", "/api/Suggestion/delete/{id}", c => Delete(c, "Suggestion"));

            // comments (IdeaComment for ideas, SuggestionComment for suggestions)
            foreach (var kind in new[] { "Idea", "Suggestion" })
            {
                app.On("GET", $"/api/{kind}Comment/{{id}}/level1", c => Comments(c, kind, false));
                app.On("GET", $"/api/{kind}Comment/{{id}}/level2", c => Comments(c, kind, true));
                app.On("POST", $"/api/{kind}Comment", c => AddComment(c, kind));
                app.On("PUT", $"/api/{kind}Comment", c => EditComment(c, kind));
                app.On("POST", $"/api/{kind}Comment/delete/{{id}}", c => DeleteComment(c, kind));
                foreach (var target in new[] { kind, kind + "Comment" })
                {
                    app.On("POST", $"/api/{target}/{{id}}/like", c => Opine(c, 0));
                    app.On("POST", $"/api/{target}/{{id}}/dislike", c => Opine(c, 1));
                }
            }

            // voting
            app.On("GET", "/api/Voting/{id}/votingdata/{stage}", c => Find(c, out var ch) ?? (StageOf(ch, c.Id("stage")) is Stage st ? VoteInfo(c, ch, st) : Web.NotFound()));
            app.On("GET", "/api/Voting/{id}/voterscount/{stage}", c => Find(c, out var ch) ?? (StageOf(ch, c.Id("stage")) is Stage st ? VotersCount(ch, st) : Web.NotFound()));
            app.On("POST", "/api/Voting/voteforidea", CastVotes);
            app.On("POST", "/api/Voting/{id}/{stage}/clearvoteforidea", ClearVotes);
            app.On("POST", "/api/Voting/viewresults", c =>
            {
                var ch = Store.ChallengeById(c.G("ChallengeId"));
                if (ch == null || !Visible(c, ch)) return Web.NotFound();
                if (StageOf(ch, c.G("SubStageId")) is not Stage st) return Web.NotFound();
                if (!st.Completed.Contains(c.Me.Id)) st.Completed.Add(c.Me.Id);
                return Web.Empty();
            });

            app.On("GET", "/api/HashTag/search", c =>
            {
                var key = (c.Query("searchQuery") ?? "").TrimStart('#').ToLowerInvariant();
                return new JArray(Store.Data.HashTags.Where(h => h.Org == c.Org.Key && h.Name.ToLowerInvariant().Contains(key)).OrderBy(h => h.Name)
                    .Select(h => new JObject { ["Id"] = h.Id, ["Name"] = h.Name }));
            });
        }

        // ---- challenges ----

        public static bool Member(Challenge ch, Guid user) => ch.CreatedBy == user || ch.Responsible.Contains(user) || ch.Participants.Contains(user);
        public static IEnumerable<Guid> Members(Challenge ch) => new[] { ch.CreatedBy }.Concat(ch.Responsible).Concat(ch.Participants).Distinct();
        public static bool Visible(Ctx c, Challenge ch) => ch.Org == c.Org.Key && (ch.IsPublic || Member(ch, c.Me.Id));

        public static short Access(Challenge ch, Guid user) =>
            ch.IsClosed ? ReadOnly : ch.CreatedBy == user || ch.Responsible.Contains(user) ? Full : ch.Participants.Contains(user) ? Contributor : ch.IsPublic ? ReadOnly : (short)0;

        public static Stage ActiveStage(Challenge ch) => ch.Stages.Where(s => s.Phase == ch.Phase).OrderBy(s => s.Order).FirstOrDefault();
        public static Stage StageOf(Challenge ch, Guid id) => ch.Stages.FirstOrDefault(s => s.Id == id);
        public static int DaysLeft(Stage s) => s == null ? 0 : Math.Max(0, (int)Math.Ceiling((s.EndDate - Store.Now).TotalDays));

        // Finds the challenge of the route's {id}; an IResult when it is missing or hidden from the caller.
        private static object Find(Ctx c, out Challenge ch)
        {
            ch = Store.ChallengeById(c.Id());
            return ch != null && Visible(c, ch) ? null : Web.NotFound();
        }

        private static JObject Row(JObject row, Guid id, DateTime created, bool deleted = false)
        {
            row["id"] = id.ToString(); row["createdAt"] = created; row["updatedAt"] = created; row["version"] = Store.Version(1); row["deleted"] = deleted;
            return row;
        }

        private static JObject Analytics(Challenge ch) => new()
        {
            ["Id"] = ch.Id, ["Name"] = ch.Name,
            ["StartDate"] = ch.Stages.Count == 0 ? null : ch.Stages.Min(s => s.StartDate), ["EndDate"] = ch.Stages.Count == 0 ? null : ch.Stages.Max(s => s.EndDate)
        };

        public static int CommentsCount(Challenge ch) =>
            Store.Ideas(ch.Id).Concat(Store.Suggestions(ch.Id)).Sum(p => Store.CommentsOf(p.Id).Count());

        public static JObject ListItem(Ctx c, Challenge ch)
        {
            var stage = ActiveStage(ch);
            var me = c.Me.Id;
            return new JObject
            {
                ["Stage"] = 1, ["ProjectType"] = ch.ProjectType, ["Id"] = ch.Id, ["Name"] = ch.Name, ["Description"] = ch.Description, ["Phase"] = ch.Phase,
                ["CreatedDate"] = ch.CreatedDate, ["ModifiedDate"] = LastActivity(ch), ["ImgUrl"] = ch.ImgUrl, ["CreatedBy"] = ch.CreatedBy,
                ["IdeasCount"] = Store.Ideas(ch.Id).Count(), ["CommentsCount"] = CommentsCount(ch), ["ContributorsCount"] = Members(ch).Count(),
                ["DaysToPhaseEnd"] = DaysLeft(stage), ["IsClosed"] = ch.IsClosed, ["IsUrgent"] = ch.IsUrgent, ["IsOnHold"] = ch.IsOnHold,
                ["AccessLevel"] = Access(ch, me), ["Tags"] = new JArray(ch.Tags),
                ["UserVoted"] = stage != null && Store.Data.Votes.Any(v => v.SubStageId == stage.Id && v.UserId == me),
                ["IsPublic"] = ch.IsPublic, ["IsExternal"] = ch.IsExternal, ["IsCreator"] = ch.CreatedBy == me, ["IsResponsible"] = ch.Responsible.Contains(me),
                ["IsContributor"] = ch.Participants.Contains(me), ["IsSelfJoined"] = ch.SelfJoined.Contains(me),
                ["ProcessedVotersCount"] = stage?.Completed.Count ?? 0, ["ActiveSubStageParticipantsCount"] = Members(ch).Count()
            };
        }

        public static DateTime LastActivity(Challenge ch) =>
            Store.Ideas(ch.Id).Concat(Store.Suggestions(ch.Id)).Select(p => p.CreatedDate).Append(ch.CreatedDate).Max();

        private static int Popularity(Challenge ch) =>
            Store.Ideas(ch.Id).Count() + Store.Suggestions(ch.Id).Count() + CommentsCount(ch)
            + Store.Ideas(ch.Id).Concat(Store.Suggestions(ch.Id)).Sum(p => Store.Data.Opinions.Count(o => o.EntityId == p.Id && o.Type == 0));

        private static object Search(Ctx c)
        {
            var spec = c.Body as JObject ?? new JObject();
            List<long> Nums(string name) => (Web.Get(spec, name) as JArray)?.Select(Web.Num).OfType<long>().ToList() ?? new List<long>();
            var query = (c.S("SearchQuery") ?? "").Replace("*", "").Trim();
            var types = Nums("ProjectType");
            var flows = Nums("ProjectFlowType");
            var access = Web.Num(Web.Get(spec, "ProjectAccessType")) is long chosen and not 0 ? chosen : 14; // none chosen: every access type
            var statuses = Nums("ProjectStatus");
            var phases = Nums("ProjectStage");
            var categories = (Web.Get(spec, "Categories") as JArray)?.Select(t => t.ToString()).ToList() ?? new List<string>();
            var related = Nums("RelatedToMe");
            var me = c.Me.Id;
            var found = Store.Data.Challenges.Where(ch => Visible(c, ch)
                && (query.Length == 0 || ch.Name.Contains(query, StringComparison.OrdinalIgnoreCase) || (ch.Description ?? "").Contains(query, StringComparison.OrdinalIgnoreCase)
                    || ch.Tags.Any(t => t.Contains(query, StringComparison.OrdinalIgnoreCase)))
                && (types.Count == 0 || types.Contains(3)) // only challenges (SearchEntityType.Challenge) are held
                && (flows.Count == 0 || flows.Contains(ch.ProjectType))
                && (((ch.IsExternal ? 4 : 0) | (ch.IsPublic ? (ch.IsExternal ? 0 : 2) : 8)) & access) != 0
                && (statuses.Count == 0 || statuses.Any(s => s switch
                {
                    1 => !ch.IsClosed && !ch.IsOnHold, 2 => ch.IsUrgent && !ch.IsClosed, 3 => ch.IsOnHold && !ch.IsClosed, 4 => ch.IsClosed, _ => false
                }))
                && (phases.Count == 0 || phases.Contains(ch.Phase))
                && (categories.Count == 0 || ch.Categories.Any(id => categories.Contains(id.ToString(), StringComparer.OrdinalIgnoreCase)))
                && (related.Count == 0 || related.Any(r => r switch
                {
                    1 => ch.CreatedBy == me, 2 => ch.Responsible.Contains(me), 3 => ch.Participants.Contains(me), 4 => ch.IsPublic && !Member(ch, me), _ => false
                })));
            found = Web.Num(Web.Get(spec, "RecentPopularFilter")) == 1 ? found.OrderByDescending(Popularity).ThenByDescending(ch => ch.CreatedDate) : found.OrderByDescending(ch => ch.CreatedDate);
            var paging = Web.Get(spec, "Pagination");
            var page = Web.Page(found, (int)(Web.Num(Web.Get(paging, "Skip")) ?? 0), (int)(Web.Num(Web.Get(paging, "Take")) ?? 30), ch => ListItem(c, ch));
            page["Facets"] = Facets(found.ToList());
            return page;
        }

        // How many of the found challenges fall under each filter value (type, phase, status, access), as the filter page shows.
        private static JObject Facets(List<Challenge> found)
        {
            static JArray Count<T>(IEnumerable<T> values) => new(values.GroupBy(v => v).Select(g => new JObject { ["value"] = JToken.FromObject(g.Key), ["count"] = g.Count() }));
            IEnumerable<int> Statuses(Challenge ch) => new[] { !ch.IsClosed && !ch.IsOnHold ? 1 : 0, ch.IsUrgent && !ch.IsClosed ? 2 : 0, ch.IsOnHold && !ch.IsClosed ? 3 : 0, ch.IsClosed ? 4 : 0 }.Where(s => s != 0);
            return new JObject
            {
                ["projectFlowType"] = Count(found.Select(ch => (int)ch.ProjectType)), ["challengeSubStageId"] = Count(found.Select(ch => (int)ch.Phase)),
                ["challengeStateId"] = Count(found.SelectMany(Statuses)), ["challengeIsPrivate"] = Count(found.Where(ch => !ch.IsExternal).Select(ch => !ch.IsPublic)),
                ["challengeIsExternal"] = Count(found.Select(ch => ch.IsExternal))
            };
        }

        private static JObject Header(Ctx c, Challenge ch)
        {
            var me = c.Me.Id;
            return new JObject
            {
                ["Name"] = ch.Name, ["Description"] = ch.Description, ["Stage"] = ch.Phase, ["ActiveSubStageId"] = ActiveStage(ch)?.Id ?? Guid.Empty,
                ["ImgUrl"] = ch.ImgUrl, ["DaysToPhaseEnd"] = DaysLeft(ActiveStage(ch)), ["IsClosed"] = ch.IsClosed, ["IsPublic"] = ch.IsPublic,
                ["IsExternal"] = ch.IsExternal, ["IsUrgent"] = ch.IsUrgent, ["IsOnHold"] = ch.IsOnHold, ["AccessLevel"] = Access(ch, me),
                ["IsParticipantSelfJoined"] = ch.SelfJoined.Contains(me),
                ["Stages"] = new JArray(ch.Stages.OrderBy(s => s.Order).Select(s => new JObject
                {
                    ["Id"] = s.Id, ["StageId"] = s.StageId, ["Order"] = s.Order, ["UserAccessLevel"] = s.Phase == ch.Phase ? Access(ch, me) : ReadOnly,
                    ["Phase"] = s.Phase, ["StartDate"] = s.StartDate, ["EndDate"] = s.EndDate
                }))
            };
        }

        private static JObject Criteria(Stage s, Criteria x) => new()
        {
            ["Id"] = x.Id.ToString(), ["SubStageId"] = s.Id.ToString(), ["Name"] = x.Name, ["CriteriaType"] = x.CriteriaType, ["IsRequired"] = x.IsRequired,
            ["Weight"] = x.Weight, ["GoodDescription"] = x.GoodDescription, ["BadDescription"] = x.BadDescription
        };

        private static JObject About(Ctx c, Challenge ch)
        {
            var groups = Store.Data.Categories.Where(g => g.Org == ch.Org).ToList();
            return new JObject
            {
                ["Id"] = ch.Id, ["Name"] = ch.Name, ["Description"] = ch.Description, ["Phase"] = ch.Phase, ["CreatedDate"] = ch.CreatedDate,
                ["StartDate"] = ch.Stages.Count == 0 ? null : ch.Stages.Min(s => s.StartDate), ["EndDate"] = ch.Stages.Count == 0 ? null : ch.Stages.Max(s => s.EndDate),
                ["Stages"] = new JArray(ch.Stages.OrderBy(s => s.Order).Select(s => new JObject
                {
                    ["Id"] = s.Id, ["StartDate"] = s.StartDate, ["EndDate"] = s.EndDate, ["StageId"] = s.StageId,
                    ["VotingCriterias"] = new JArray(s.VotingCriterias.Select(x => Criteria(s, x)))
                })),
                ["Categories"] = new JArray(ch.Categories.SelectMany(id => groups.SelectMany(g => g.Categories.Where(x => x.Id == id).Select(x => new JObject
                { ["CategoryGroupName"] = g.Name, ["CategoryName"] = x.Name, ["Order"] = x.Order })))),
                ["Creator"] = Store.Profile(Store.UserById(ch.CreatedBy)),
                ["AssignedUsers"] = new JArray(ch.Responsible.Select(Store.UserById).Where(u => u != null).Select(Store.Profile)),
                ["Contributors"] = new JArray(ch.Participants.Select(Store.UserById).Where(u => u != null).Select(Store.Profile)),
                ["Attachments"] = new JArray(ch.Attachments.Select(a => new JObject { ["id"] = a.Id.ToString(), ["size"] = a.Size, ["fileName"] = a.FileName, ["url"] = a.Url, ["challengeId"] = ch.Id.ToString() }))
            };
        }

        private static object Join(Ctx c)
        {
            if (Find(c, out var ch) is object missing) return missing;
            if (ch.IsClosed) return Web.Bad("The challenge is closed");
            if (!Member(ch, c.Me.Id))
            {
                if (!ch.IsPublic) return Web.Forbidden("The challenge is not open to join");
                ch.Participants.Add(c.Me.Id);
                ch.SelfJoined.Add(c.Me.Id);
                News.Add(ch.Org, ch.Id, 1, 1008, c.Me.Id, ch, ch.Name);
            }
            return true;
        }

        // ---- ideas and suggestions ----

        private static IEnumerable<Post> PostsOf(Challenge ch, string kind) => kind == "Idea" ? Store.Ideas(ch.Id) : Store.Suggestions(ch.Id);

        public static JObject PostJson(Ctx c, Post p, Stage voteStage = null)
        {
            var ch = Store.ChallengeById(p.ChallengeId);
            var opinions = Store.Opinions(p.Id, c.Me.Id);
            var json = new JObject
            {
                ["Id"] = p.Id, ["Title"] = p.Title, ["Description"] = p.Description, ["CreatedDate"] = p.CreatedDate, ["IsPinned"] = p.IsPinned,
                ["CommentsCount"] = Store.CommentsOf(p.Id).Count(x => x.ParentId == null), ["LikesCount"] = opinions["LikesCount"], ["DislikesCount"] = opinions["DislikesCount"],
                ["CreatorDetails"] = Store.Profile(Store.UserById(p.CreatedBy)), ["CoverUrl"] = p.CoverUrl, ["OriginalCoverUrl"] = p.OriginalCoverUrl,
                ["Attachments"] = new JArray(p.Attachments.Select(a => new JObject { ["id"] = a.Id.ToString(), ["size"] = a.Size, ["fileName"] = a.FileName, ["url"] = a.Url })),
                ["ChallengeId"] = p.ChallengeId, ["RowVersion"] = Store.Version(p.RowVersion), ["UserOpinion"] = opinions
            };
            if (p.Kind != "Idea") return json;
            json["Status"] = p.Status;
            json["ExtraStatuses"] = new JArray();
            json["ChallengeCreatedBy"] = ch?.CreatedBy ?? Guid.Empty;
            json["ChallengeIsClosed"] = ch?.IsClosed ?? false;
            json["HasFeedback"] = false;
            json["LinkedIdeaIds"] = new JArray(p.LinkedIdeaIds.Where(id => Store.PostById(id) != null));
            json["TemplateAnswers"] = new JArray(p.TemplateAnswers.OfType<JObject>().Select(a =>
            {
                var answer = (JObject)a.DeepClone();
                var question = ch?.IdeaTemplates.OfType<JObject>().FirstOrDefault(t => t.Value<string>("Id") == a.Value<string>("QuestionId"));
                if (question != null) answer["Question"] = question;
                return answer;
            }));
            voteStage ??= ch == null ? null : ActiveStage(ch)?.Phase == VotePhase ? ActiveStage(ch) : ch.Stages.FirstOrDefault(s => s.Phase == VotePhase);
            if (voteStage != null && ch != null)
            {
                json["SubStageId"] = voteStage.Id;
                json["VotingData"] = VotingData(c, p, voteStage);
                json["VoteInfo"] = VoteInfo(c, ch, voteStage);
                json["VotersCount"] = VotersCount(ch, voteStage);
            }
            return json;
        }

        private static object List(Ctx c, string kind, short phase)
        {
            if (Find(c, out var ch) is object missing) return missing;
            var posts = PostsOf(ch, kind).Where(p => phase == VotePhase ? p.Status >= 2 : phase == Experiment ? p.Status >= 3 : true);
            posts = c.I("RecentPopularFilter") == 1
                ? posts.OrderByDescending(p => p.IsPinned).ThenByDescending(p => Store.Data.Opinions.Count(o => o.EntityId == p.Id && o.Type == 0)).ThenByDescending(p => Store.CommentsOf(p.Id).Count())
                : posts.OrderByDescending(p => p.IsPinned).ThenByDescending(p => p.CreatedDate);
            var stage = phase == VotePhase ? StageOf(ch, c.G("SubStageId")) ?? ActiveStage(ch) : null;
            return Web.Page(posts, c.I("Skip"), c.I("Take", 10), p => PostJson(c, p, stage));
        }

        private static object One(Ctx c, string kind, Guid? stageId)
        {
            var p = Store.PostById(c.Id());
            var ch = p == null ? null : Store.ChallengeById(p.ChallengeId);
            if (p == null || p.Kind != kind || ch == null || !Visible(c, ch)) return Web.NotFound();
            return PostJson(c, p, stageId.HasValue ? StageOf(ch, stageId.Value) : null);
        }

        private static object Add(Ctx c, string kind)
        {
            var ch = Store.ChallengeById(c.G("ChallengeId"));
            if (ch == null || !Visible(c, ch)) return Web.NotFound();
            if (ch.IsClosed || ch.IsOnHold) return Web.Bad("The challenge is closed or on hold");
            if (ch.Phase != (kind == "Idea" ? Ideate : Learn)) return Web.Bad($"{kind}s can be added only in the {(kind == "Idea" ? "Ideate" : "Learn")} phase");
            if (Access(ch, c.Me.Id) < Contributor) return Web.Forbidden("Join the challenge to contribute");
            if (string.IsNullOrWhiteSpace(c.S("Title"))) return Web.Bad("A title is required");
            var id = c.G("Id");
            if (id == Guid.Empty || Store.PostById(id) != null) id = Guid.NewGuid();
            var p = new Post
            {
                Id = id, Kind = kind, ChallengeId = ch.Id, CreatedBy = c.Me.Id, CreatedDate = Store.Now, Title = c.S("Title").Trim(), Description = c.S("Description"),
                CoverUrl = c.S("ImgUrl"), OriginalCoverUrl = c.S("ImgUrl"), TemplateAnswers = c.B("TemplateAnswers") as JArray ?? new JArray(),
                Attachments = (c.B("Attachments") as JArray ?? new JArray()).Where(a => Web.Get(a, "Url") != null)
                    .Select(a => new FileRef { Id = (Guid?)Web.Get(a, "Id") ?? Guid.NewGuid(), FileName = (string)Web.Get(a, "FileName"), Size = (int?)Web.Get(a, "Size") ?? 0, Url = (string)Web.Get(a, "Url") }).ToList()
            };
            (kind == "Idea" ? Store.Data.Ideas : Store.Data.Suggestions).Add(p);
            News.Add(ch.Org, p.Id, kind == "Idea" ? 3 : 2, kind == "Idea" ? 1020 : 1018, c.Me.Id, ch, p.Title);
            return PostJson(c, p);
        }

        public static bool CanEdit(Ctx c, Post p, Challenge ch) => p.CreatedBy == c.Me.Id || (ch != null && Access(ch, c.Me.Id) == Full);

        private static object Update(Ctx c, string kind)
        {
            var p = Store.PostById(c.G("Id"));
            var ch = p == null ? null : Store.ChallengeById(p.ChallengeId);
            if (p == null || p.Kind != kind || ch == null || !Visible(c, ch)) return Web.NotFound();
            if (!CanEdit(c, p, ch)) return Web.Forbidden();
            if (ch.IsClosed) return Web.Bad("The challenge is closed");
            if (!string.IsNullOrWhiteSpace(c.S("Title"))) p.Title = c.S("Title").Trim();
            if (c.B("Description") != null) p.Description = c.S("Description");
            if (c.B("ImgUrl") != null) p.CoverUrl = c.S("ImgUrl");
            if (c.B("TemplateAnswers") is JArray answers) p.TemplateAnswers = answers;
            p.RowVersion++;
            return PostJson(c, p);
        }

        private static object Delete(Ctx c, string kind)
        {
            var p = Store.PostById(c.Id());
            var ch = p == null ? null : Store.ChallengeById(p.ChallengeId);
            if (p == null || p.Kind != kind || ch == null || !Visible(c, ch)) return Web.NotFound();
            if (!CanEdit(c, p, ch)) return Web.Forbidden();
            p.Deleted = true;
            News.Add(ch.Org, p.Id, kind == "Idea" ? 3 : 2, kind == "Idea" ? 1033 : 1019, c.Me.Id, ch, p.Title);
            return true;
        }

        // ---- comments ----

        private static JObject CommentJson(Ctx c, Comment x)
        {
            var opinions = Store.Opinions(x.Id, c.Me.Id);
            return new JObject
            {
                ["Id"] = x.Id, ["Message"] = x.Message, ["ParentId"] = x.ParentId, ["ChildCommentsCount"] = Store.Data.Comments.Count(k => k.ParentId == x.Id && !k.Deleted),
                ["CreatedDate"] = x.CreatedDate, ["CreatorDetails"] = Store.Profile(Store.UserById(x.CreatedBy)), ["UserOpinion"] = opinions,
                ["LikesCount"] = opinions["LikesCount"], ["DislikesCount"] = opinions["DislikesCount"], ["UserLiked"] = opinions["UserLiked"], ["UserDisLiked"] = opinions["UserDisliked"],
                [x.Kind + "Id"] = x.EntityId
            };
        }

        private static (Post, Challenge) PostOf(Ctx c, Guid postId, string kind)
        {
            var p = Store.PostById(postId);
            var ch = p == null || p.Kind != kind ? null : Store.ChallengeById(p.ChallengeId);
            return ch != null && Visible(c, ch) ? (p, ch) : (null, null);
        }

        private static object Comments(Ctx c, string kind, bool replies)
        {
            var id = c.Id();
            var parent = replies ? Store.Data.Comments.FirstOrDefault(x => x.Id == id && !x.Deleted) : null;
            var (post, _) = PostOf(c, replies ? parent?.EntityId ?? Guid.Empty : id, kind);
            if (post == null) return Web.NotFound();
            var list = replies
                ? Store.CommentsOf(post.Id).Where(x => x.ParentId == id).OrderBy(x => x.CreatedDate)
                : Store.CommentsOf(post.Id).Where(x => x.ParentId == null).OrderByDescending(x => x.CreatedDate);
            return Web.Page(list, 0, 0, x => CommentJson(c, x));
        }

        private static object AddComment(Ctx c, string kind)
        {
            var (post, ch) = PostOf(c, c.G(kind + "Id"), kind);
            if (post == null) return Web.NotFound();
            if (ch.IsClosed) return Web.Bad("The challenge is closed");
            if (Access(ch, c.Me.Id) < Contributor) return Web.Forbidden("Join the challenge to contribute");
            if (string.IsNullOrWhiteSpace(c.S("Message"))) return Web.Bad("A message is required");
            var parentId = c.G("ParentId");
            if (parentId != Guid.Empty && !Store.CommentsOf(post.Id).Any(x => x.Id == parentId)) return Web.Bad("The parent comment does not exist");
            var id = c.G("Id");
            if (id == Guid.Empty || Store.Data.Comments.Any(x => x.Id == id)) id = Guid.NewGuid();
            Store.Data.Comments.Add(new Comment
            {
                Id = id, Kind = kind, EntityId = post.Id, ParentId = parentId == Guid.Empty ? null : parentId, Message = c.S("Message"), CreatedBy = c.Me.Id, CreatedDate = Store.Now
            });
            if (kind == "Idea") News.Add(ch.Org, post.Id, 3, parentId == Guid.Empty ? 1041 : 1059, c.Me.Id, ch, post.Title, new JObject
            {
                ["Comment"] = c.S("Message"), ["Id"] = id.ToString(), ["IdeaId"] = post.Id.ToString(), ["IdeaName"] = post.Title,
                ["ParentId"] = parentId == Guid.Empty ? null : parentId.ToString(),
                ["ParentComment"] = Store.CommentsOf(post.Id).FirstOrDefault(x => x.Id == parentId)?.Message
            });
            return new JValue(id);
        }

        private static Comment OwnComment(Ctx c, Guid id, string kind, out object error)
        {
            var x = Store.Data.Comments.FirstOrDefault(k => k.Id == id && k.Kind == kind && !k.Deleted);
            var (post, ch) = x == null ? (null, null) : PostOf(c, x.EntityId, kind);
            error = post == null ? Web.NotFound() : x.CreatedBy != c.Me.Id && Access(ch, c.Me.Id) != Full ? Web.Forbidden() : null;
            return error == null ? x : null;
        }

        private static object EditComment(Ctx c, string kind)
        {
            var x = OwnComment(c, c.G("Id"), kind, out var error);
            if (x == null) return error;
            if (string.IsNullOrWhiteSpace(c.S("Message"))) return Web.Bad("A message is required");
            x.Message = c.S("Message");
            return Web.Empty();
        }

        private static object DeleteComment(Ctx c, string kind)
        {
            var x = OwnComment(c, c.Id(), kind, out var error);
            if (x == null) return error;
            x.Deleted = true;
            foreach (var reply in Store.Data.Comments.Where(k => k.ParentId == x.Id)) reply.Deleted = true;
            return Web.Empty();
        }

        // A like or dislike; sending the same one again takes it back, the other one replaces it.
        private static object Opine(Ctx c, short type)
        {
            var id = c.Id();
            var post = Store.PostById(id) ?? Store.PostById(Store.Data.Comments.FirstOrDefault(x => x.Id == id && !x.Deleted)?.EntityId ?? Guid.Empty);
            var ch = post == null ? null : Store.ChallengeById(post.ChallengeId);
            if (ch == null || !Visible(c, ch)) return Web.NotFound();
            if (ch.IsClosed) return Web.Bad("The challenge is closed");
            var existing = Store.Data.Opinions.FirstOrDefault(o => o.EntityId == id && o.UserId == c.Me.Id);
            if (existing != null) Store.Data.Opinions.Remove(existing);
            if (existing?.Type != type) Store.Data.Opinions.Add(new Opinion { EntityId = id, UserId = c.Me.Id, Type = type, Date = Store.Now });
            return Web.Empty();
        }

        // ---- voting ----

        private static JObject VoteInfo(Ctx c, Challenge ch, Stage st)
        {
            var voted = Store.Data.Votes.Where(v => v.SubStageId == st.Id && v.UserId == c.Me.Id).Select(v => v.IdeaId).Distinct().Count();
            return new JObject
            {
                ["VotedIdeasCount"] = voted, ["MaxIdeasCount"] = st.MaxIdeasCount, ["IdeasCount"] = Store.Ideas(ch.Id).Count(p => p.Status >= 2),
                ["VotingType"] = st.VotingType, ["VotingCompleted"] = st.Completed.Contains(c.Me.Id), ["RowVersion"] = Store.Version(voted + 1),
                ["VotingCriterias"] = new JArray(st.VotingCriterias.Select(x => Criteria(st, x)))
            };
        }

        private static JObject VotersCount(Challenge ch, Stage st) => new()
        {
            ["AllUsersCount"] = Members(ch).Count(), ["VotedUsersCount"] = Store.Data.Votes.Where(v => v.SubStageId == st.Id).Select(v => v.UserId).Distinct().Count()
        };

        private static JObject VotingData(Ctx c, Post idea, Stage st)
        {
            var votes = Store.Data.Votes.Where(v => v.IdeaId == idea.Id && v.SubStageId == st.Id).ToList();
            var mine = votes.Where(v => v.UserId == c.Me.Id).ToList();
            JObject V(Guid id, string name, double value) => new() { ["VotingCriteriaId"] = id, ["VotingCriteriaName"] = name, ["Vote"] = value };
            return new JObject
            {
                ["VotingStatistics"] = new JObject { ["IdeaVotesCount"] = votes.Select(v => v.UserId).Distinct().Count(), ["AverageVotesValue"] = votes.Count == 0 ? 0 : Math.Round(votes.Average(v => v.Value), 2) },
                ["UserVoted"] = mine.Count > 0,
                ["VotingResults"] = new JArray(st.VotingCriterias.Select(x => V(x.Id, x.Name, votes.Where(v => v.CriteriaId == x.Id).Select(v => v.Value).DefaultIfEmpty(0).Average()))),
                ["UserVote"] = new JArray(mine.Select(v => V(v.CriteriaId, v.CriteriaName, v.Value)))
            };
        }

        private static (Post, Challenge, Stage, object) VoteTarget(Ctx c, Guid ideaId, Guid stageId)
        {
            var idea = Store.PostById(ideaId);
            var ch = idea == null || idea.Kind != "Idea" ? null : Store.ChallengeById(idea.ChallengeId);
            if (ch == null || !Visible(c, ch)) return (null, null, null, Web.NotFound());
            var st = StageOf(ch, stageId);
            if (st == null || st.Phase != VotePhase) return (null, null, null, Web.NotFound());
            if (ch.IsClosed || ch.Phase != VotePhase || ActiveStage(ch)?.Id != st.Id) return (null, null, null, Web.Bad("Voting is not open"));
            if (Access(ch, c.Me.Id) < Contributor) return (null, null, null, Web.Forbidden("Join the challenge to vote"));
            if (st.Completed.Contains(c.Me.Id)) return (null, null, null, Web.Bad("You have completed voting in this round"));
            return (idea, ch, st, null);
        }

        private static object CastVotes(Ctx c)
        {
            var (idea, _, st, error) = VoteTarget(c, c.G("IdeaId"), c.G("SubStageId"));
            if (error != null) return error;
            var votes = (c.B("Votes") as JArray ?? new JArray()).ToList();
            var others = Store.Data.Votes.Where(v => v.SubStageId == st.Id && v.UserId == c.Me.Id && v.IdeaId != idea.Id).Select(v => v.IdeaId).Distinct().Count();
            if (st.MaxIdeasCount.HasValue && others >= st.MaxIdeasCount) return Web.Bad($"You can vote for {st.MaxIdeasCount} ideas at most");
            var cast = new List<Vote>();
            foreach (var v in votes)
            {
                var criteria = st.VotingCriterias.FirstOrDefault(x => x.Id == ((Guid?)Web.Get(v, "VotingCriteriaId") ?? Guid.Empty));
                if (criteria == null) return Web.Bad("Unknown voting criteria");
                var value = (double?)Web.Get(v, "Vote") ?? 0;
                if (value < 0 || value > 5) return Web.Bad("A vote is between 0 and 5");
                cast.Add(new Vote { IdeaId = idea.Id, SubStageId = st.Id, UserId = c.Me.Id, CriteriaId = criteria.Id, CriteriaName = criteria.Name, Value = value, Date = Store.Now });
            }
            if (st.VotingCriterias.Where(x => x.IsRequired).Any(x => cast.All(v => v.CriteriaId != x.Id))) return Web.Bad("Every required criteria needs a vote");
            Store.Data.Votes.RemoveAll(v => v.IdeaId == idea.Id && v.SubStageId == st.Id && v.UserId == c.Me.Id);
            Store.Data.Votes.AddRange(cast);
            return Web.Empty();
        }

        private static object ClearVotes(Ctx c)
        {
            var (idea, _, st, error) = VoteTarget(c, c.Id(), c.Id("stage"));
            if (error != null) return error;
            Store.Data.Votes.RemoveAll(v => v.IdeaId == idea.Id && v.SubStageId == st.Id && v.UserId == c.Me.Id);
            return Web.Empty();
        }
    }
}
