// Part of the plain stand-in of the platform's servers: challenge chats (the SignalR hub at /chathub, history, unread state, announcements).
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;

namespace Backend
{
    /// <summary>
    /// Runs challenge chats over the SignalR hub at /chathub and a set of REST endpoints that share
    /// the in-memory store. Hub methods identify the caller under Store.Gate, require membership of
    /// a challenge of the caller's organization, and broadcast to a group named by the challenge
    /// id, which a client joins with JoinChat. REST handlers that broadcast use the hub context
    /// that Map stores. A user's read state is one ChatRead row holding the latest message time
    /// seen, which only moves forward; unread counts are later messages by others, announcements
    /// excluded. A challenge holds at most one announcement, which only users with full access
    /// create, replace or delete. ForHub turns outgoing JSON into System.Text.Json elements,
    /// resolving it against the last base URL taken from a caller.
    /// </summary>
    public class ChatHub : Hub
    {
        private (User, Org) Caller() => Identity.Caller(Context.GetHttpContext());

        public override Task OnConnectedAsync()
        {
            lock (Store.Gate)
                if (Caller().Item1 == null) throw new HubException("Unauthorized");
            Chats.BaseUrl = Web.BaseUrl(Context.GetHttpContext());
            return base.OnConnectedAsync();
        }

        private Challenge Chat(string challengeId, out User me)
        {
            lock (Store.Gate)
            {
                (me, var org) = Caller();
                var ch = Guid.TryParse(challengeId, out var id) ? Store.ChallengeById(id) : null;
                if (me == null || ch == null || ch.Org != org.Key || !Think.Member(ch, me.Id)) throw new HubException("Not a member of this chat");
                return ch;
            }
        }

        public Task JoinChat(string challengeId)
        {
            var ch = Chat(challengeId, out _);
            return Groups.AddToGroupAsync(Context.ConnectionId, ch.Id.ToString());
        }

        public Task SendMessage(string challengeId, string message)
        {
            var ch = Chat(challengeId, out var me);
            if (string.IsNullOrWhiteSpace(message)) throw new HubException("The message is empty");
            if (ch.IsClosed) throw new HubException("The challenge is closed");
            JObject json;
            lock (Store.Gate)
            {
                var m = new ChatMessage { Id = Guid.NewGuid(), ChallengeId = ch.Id, CreatedBy = me.Id, Message = message, CreatedDate = Store.Now, UpdatedAt = Store.Now };
                Store.Data.ChatMessages.Add(m);
                Chats.MarkRead(ch.Id, me.Id, m.CreatedDate);
                json = Chats.MessageJson(m);
            }
            return Clients.Group(ch.Id.ToString()).SendAsync("NewMessage", Chats.ForHub(json));
        }

        public Task EditMessage(Guid challengeId, Guid messageId, string message)
        {
            var ch = Chat(challengeId.ToString(), out var me);
            JObject json;
            lock (Store.Gate)
            {
                var m = Store.Data.ChatMessages.FirstOrDefault(x => x.Id == messageId && x.ChallengeId == ch.Id && !x.IsAnnouncement);
                if (m == null) throw new HubException("No such message");
                if (m.CreatedBy != me.Id) throw new HubException("Only the author can edit a message");
                m.Message = message; m.IsModified = true; m.UpdatedAt = Store.Now;
                json = Chats.MessageJson(m);
            }
            return Clients.Group(ch.Id.ToString()).SendAsync("EditMessage", Chats.ForHub(json));
        }
    }

    public static class Chats
    {
        private static IHubContext<ChatHub> _hub;

        public static void Map(WebApplication app)
        {
            _hub = app.Services.GetRequiredService<IHubContext<ChatHub>>();
            app.MapHub<ChatHub>("/chathub");
            app.On("GET", "/api/Chat/{id}/header", c =>
            {
                if (Find(c, c.Id()) is not Challenge ch) return Web.NotFound();
                var header = Info(c, ch);
                header["ParticipantsCount"] = Think.Members(ch).Count();
                header["IsResponsible"] = Think.Access(ch, c.Me.Id) == Think.Full;
                header["Announcement"] = Announcement(ch) is ChatMessage a ? MessageJson(a) : null;
                return header;
            });
            app.On("POST", "/api/Chat/projects", c =>
            {
                var key = (c.S("SearchQuery") ?? "").Trim();
                var chats = Store.Data.Challenges.Where(ch => ch.Org == c.Org.Key && Think.Member(ch, c.Me.Id) && ch.Name.Contains(key, StringComparison.OrdinalIgnoreCase))
                    .Select(ch => Info(c, ch)).OrderByDescending(j => (DateTime)j["ModifiedDate"]);
                var paging = c.B("Pagination");
                return Web.Page(chats, (int?)Web.Get(paging, "Skip") ?? 0, (int?)Web.Get(paging, "Take") ?? 10, j => j);
            });
            app.On("GET", "/api/Chat/unread", c => new JArray(Store.Data.Challenges.Where(ch => ch.Org == c.Org.Key && Think.Member(ch, c.Me.Id) && Unread(ch, c.Me.Id) > 0).Select(ch => ch.Id)));
            app.On("GET", "/api/Chat/{id}/unreadcount", c => Find(c, c.Id()) is Challenge ch ? Unread(ch, c.Me.Id) : Web.NotFound());
            app.On("POST", "/api/Chat/{id}/read", c =>
            {
                if (Find(c, c.Id()) is not Challenge ch) return Web.NotFound();
                var m = Store.Data.ChatMessages.FirstOrDefault(x => x.Id == c.G("Id") && x.ChallengeId == ch.Id);
                if (m == null) return Web.NotFound();
                MarkRead(ch.Id, c.Me.Id, m.CreatedDate);
                BaseUrl = c.BaseUrl;
                var seen = MessageJson(m);
                seen["seenBy"] = c.Me.Id;
                _ = _hub.Clients.Group(ch.Id.ToString()).SendAsync("WriteMessageSeen", ForHub(seen));
                return true;
            });
            app.On("POST", "/api/Chat/{id}/messages", c =>
            {
                if (Find(c, c.Id()) is not Challenge ch) return Web.NotFound();
                var list = Store.Data.ChatMessages.Where(m => m.ChallengeId == ch.Id && !m.IsAnnouncement).OrderByDescending(m => m.CreatedDate);
                return Web.Page(list, c.I("Skip"), c.I("Take", 10), m => MessageJson(m));
            });
            app.On("POST", "/api/Chat/announcement", c => SetAnnouncement(c, c.G("ProjectId"), null));
            app.On("PUT", "/api/Chat/announcement", c => SetAnnouncement(c, c.G("ProjectId"), c.G("Id")));
            app.On("POST", "/api/Chat/announcement/delete/{id}", c =>
            {
                if (Find(c, c.Id()) is not Challenge ch) return Web.NotFound();
                if (Think.Access(ch, c.Me.Id) != Think.Full) return Web.Forbidden("Only the challenge's owners post announcements");
                if (Announcement(ch) is not ChatMessage a) return Web.NotFound();
                Store.Data.ChatMessages.Remove(a);
                _ = _hub.Clients.Group(ch.Id.ToString()).SendAsync("SetAnnouncement", (object)null);
                return true;
            });
            app.On("GET", "/tables/CheckIfInChatExistsMessages", c =>
                Guid.TryParse(c.Query("challengeId"), out var id) && Find(c, id) is Challenge ch ? Store.Data.ChatMessages.Any(m => m.ChallengeId == ch.Id && !m.IsAnnouncement) : Web.NotFound());
            // Each user sees only their own last-viewed markers.
            Tables.Scope["ChallengeChatLastViewedMessage"] = (c, row) => row.Value<string>("createdBy") == c.Me.Id.ToString();
        }

        private static Challenge Find(Ctx c, Guid id) => Store.ChallengeById(id) is Challenge ch && ch.Org == c.Org.Key && Think.Member(ch, c.Me.Id) ? ch : null;

        private static ChatMessage Announcement(Challenge ch) => Store.Data.ChatMessages.FirstOrDefault(m => m.ChallengeId == ch.Id && m.IsAnnouncement);

        public static void MarkRead(Guid challengeId, Guid userId, DateTime upto)
        {
            var read = Store.Data.ChatReads.FirstOrDefault(r => r.ChallengeId == challengeId && r.UserId == userId);
            if (read == null) Store.Data.ChatReads.Add(read = new ChatRead { ChallengeId = challengeId, UserId = userId });
            if (upto > read.Upto) read.Upto = upto;
        }

        private static int Unread(Challenge ch, Guid userId)
        {
            var upto = Store.Data.ChatReads.FirstOrDefault(r => r.ChallengeId == ch.Id && r.UserId == userId)?.Upto ?? DateTime.MinValue;
            return Store.Data.ChatMessages.Count(m => m.ChallengeId == ch.Id && !m.IsAnnouncement && m.CreatedBy != userId && m.CreatedDate > upto);
        }

        private static JObject Info(Ctx c, Challenge ch)
        {
            var last = Store.Data.ChatMessages.Where(m => m.ChallengeId == ch.Id && !m.IsAnnouncement).OrderByDescending(m => m.CreatedDate).FirstOrDefault();
            return new JObject
            {
                ["Id"] = ch.Id, ["Type"] = 1, ["Name"] = ch.Name, ["ImgUrl"] = ch.ImgUrl, ["IsClosed"] = ch.IsClosed,
                ["ModifiedDate"] = last?.CreatedDate ?? ch.CreatedDate, ["LastMessage"] = last == null ? null : MessageJson(last), ["UnreadMessageCount"] = Unread(ch, c.Me.Id)
            };
        }

        public static JObject MessageJson(ChatMessage m)
        {
            var u = Store.UserById(m.CreatedBy);
            return new JObject
            {
                ["id"] = m.Id.ToString(), ["createdAt"] = m.CreatedDate, ["updatedAt"] = m.UpdatedAt, ["version"] = Store.Version(1), ["deleted"] = false,
                ["message"] = m.Message, ["createdDate"] = m.CreatedDate, ["IsAnnouncement"] = m.IsAnnouncement, ["IsModified"] = m.IsModified, ["ProjectId"] = m.ChallengeId,
                ["creatorDetails"] = u == null ? null : new JObject
                {
                    ["id"] = u.Id, ["firstName"] = u.FirstName, ["lastName"] = u.LastName, ["middleName"] = u.MiddleName, ["email"] = u.Email,
                    ["jobTitle"] = u.JobTitle, ["profileImageUrl"] = u.ProfileImageUrl, ["isExternal"] = u.IsExternal
                }
            };
        }

        // The hub serializes with System.Text.Json: hand it the JSON text as an element.
        public static JsonElement ForHub(JObject json) =>
            JsonDocument.Parse(Web.Resolve(json.ToString(Newtonsoft.Json.Formatting.None), BaseUrl)).RootElement.Clone();

        // The base URL the hub's callers use, taken from their requests.
        public static string BaseUrl = "";

        private static object SetAnnouncement(Ctx c, Guid challengeId, Guid? id)
        {
            if (Find(c, challengeId) is not Challenge ch) return Web.NotFound();
            if (Think.Access(ch, c.Me.Id) != Think.Full) return Web.Forbidden("Only the challenge's owners post announcements");
            if (string.IsNullOrWhiteSpace(c.S("Message"))) return Web.Bad("The announcement is empty");
            var a = Announcement(ch);
            if (id.HasValue && (a == null || a.Id != id.Value)) return Web.NotFound();
            if (a == null) Store.Data.ChatMessages.Add(a = new ChatMessage { Id = Guid.NewGuid(), ChallengeId = ch.Id, IsAnnouncement = true, CreatedDate = Store.Now });
            a.Message = c.S("Message"); a.CreatedBy = c.Me.Id; a.UpdatedAt = Store.Now; a.IsModified = id.HasValue;
            BaseUrl = c.BaseUrl;
            _ = _hub.Clients.Group(ch.Id.ToString()).SendAsync("SetAnnouncement", ForHub(MessageJson(a)));
            return true;
        }
    }
}
