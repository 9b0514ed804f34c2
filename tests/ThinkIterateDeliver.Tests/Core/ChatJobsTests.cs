/*
 * Exercises the chat view models against a running test server: the app signs in through
 * AppHarness, while another user is played by a separate SignalR HubConnection that gets its own
 * token from /connect/token and invokes SendMessage directly. Expected histories and unread state
 * are recomputed from Backend.Store.Data under the Gate lock, so checks hold even after other
 * tests have added messages. A chat is opened from the all-chats list, found as a newly shown
 * presenter entry and awaited for initialization. Results that arrive later, including hub pushes
 * and messenger events, are polled with AppHarness.Until.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json.Linq;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.AllChats;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using ThinkIterateDeliver.Tests.Harness;
using Xunit;

namespace ThinkIterateDeliver.Tests.Core
{
    // Challenge chats: a challenge's chat (history, older pages, send, edit, announcement), the list of the user's chats with
    // their unread state and the main screen's badge, and messages that other users send arriving live through the hub.
    public class ChatJobsTests
    {
        /// <summary>
        /// Titles of seeded challenges, used both to find a cell in the chat list and to look up
        /// the challenge id in the store.
        /// </summary>
        const string Greener = "Greener offices", Onboarding = "Faster onboarding", Feedback = "Customer feedback loop", Robots = "Warehouse robots pilot";

        /// <summary>
        /// Single throws unless exactly one challenge has the name.
        /// </summary>
        static Guid ChallengeId(string name) { lock (Backend.Store.Gate) return Backend.Store.Data.Challenges.Single(c => c.Name == name).Id; }

        /// <summary>
        /// Announcements are excluded and messages are ordered oldest first, the order the chat
        /// view lists them in, so the two sequences compare directly.
        /// </summary>
        static Backend.ChatMessage[] ServerMessages(string name)
        {
            var id = ChallengeId(name);
            lock (Backend.Store.Gate) return Backend.Store.Data.ChatMessages.Where(m => m.ChallengeId == id && !m.IsAnnouncement).OrderBy(m => m.CreatedDate).ToArray();
        }

        /// <summary>
        /// Six hex characters of a new Guid make the text unique, so a message sent in this run is
        /// found even if earlier runs sent the same words.
        /// </summary>
        static string Unique(string text) => $"{text} {Guid.NewGuid().ToString("N").Substring(0, 6)}";

        // Signs in through the app; the chat service's shared hub connection starts again as this user.
        static async Task SignIn(string email, string password)
        {
            await AppHarness.SignIn(email, password);
            // Close comes after the app's sign-in, so the connection that starts next uses the new
            // user.
            await Mvx.IoCProvider.Resolve<IChatService>().Close();
        }

        // Another user's client: its own hub connection, signed in at the token service.
        static async Task<HubConnection> OtherClient(string email, string password)
        {
            // The server must be running before the token request is posted.
            AppHarness.EnsureStarted();
            using var http = new HttpClient();
            // A password-grant form; the user name is sent as "acme", a backslash, then the email.
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = "password", ["client_id"] = "tests", ["username"] = "acme\\" + email, ["password"] = password
            });
            // The access token is read from the JSON reply and handed to the hub through
            // AccessTokenProvider, so this connection keeps it for its whole life.
            var token = (string)JObject.Parse(await (await http.PostAsync(AppHarness.ServerUrl + "/connect/token", form)).Content.ReadAsStringAsync())["access_token"];
            var hub = new HubConnectionBuilder().WithUrl(AppHarness.ServerUrl + "/chathub", o => o.AccessTokenProvider = () => Task.FromResult(token)).Build();
            await hub.StartAsync();
            return hub;
        }

        static async Task<AllChatsViewModel> OpenAllChats()
        {
            var chats = AppHarness.Load<AllChatsViewModel>();
            // ViewAppeared starts the load; the wait needs at least one chat and loading finished.
            chats.ViewAppeared();
            await AppHarness.Until(() => chats.Chats.Any() && !chats.IsLoading);
            return chats;
        }

        static async Task<ChallengeChatViewModel> OpenChat(AllChatsViewModel chats, string name)
        {
            // Only screens shown after this count are searched, so a chat screen left open from an
            // earlier step is never picked.
            var shown = AppHarness.Presenter.Shown.Count;
            chats.Chats.Single(c => c.ChallengeTitle == name).OpenChallengeChat.Execute(null);
            var chat = await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<ChallengeChatViewModel>().FirstOrDefault());
            await chat.InitializeTask;
            return chat;
        }

        static async Task<ChallengeChatViewModel> OpenChat(string name) => await OpenChat(await OpenAllChats(), name);

        [Fact]
        public async Task The_challenge_chat_shows_its_messages_sends_and_edits_the_users_own_and_opens_the_announcement()
        {
            await SignIn("alice@acme.example", "Alice123!");
            var chat = await OpenChat(Greener);
            Assert.Equal(Greener, chat.Title);
            // The chat opens with the latest 25 messages, oldest first, the same as the last 25 on
            // the server.
            Assert.Equal(ServerMessages(Greener).TakeLast(25).Select(m => m.Message), chat.PreperedMessages.Select(c => c.Message));
            Assert.True(chat.IsAllDataFilled);

            var text = Unique("Hello from Alice");
            chat.SendingMessage = text;
            // A null parameter sends a new message; passing an existing cell, as below, edits that
            // one.
            chat.SendMessageCommand.Execute(null);
            var mine = await AppHarness.Until(() => chat.PreperedMessages.FirstOrDefault(c => c.Message == text));
            Assert.Equal("Alice Martin", mine.OwnerName);
            Assert.False(mine.IsUnread);
            Assert.Equal(string.Empty, chat.SendingMessage);

            // Editing mode is switched on before the changed text is set and the cell is passed to
            // the send command.
            chat.ShowHideEditingControllsCommand.Execute(null);
            chat.SendingMessage = text + " (edited)";
            chat.SendMessageCommand.Execute(mine);
            var edited = await AppHarness.Until(() => chat.PreperedMessages.FirstOrDefault(c => c.Message == text + " (edited)"));
            Assert.True(edited.MessageDetailsItem.IsModified);
            Assert.False(chat.IsEditing);
            // Matching by id shows the server changed the same message rather than adding a new
            // one.
            Assert.Equal(text + " (edited)", ServerMessages(Greener).Single(m => m.Id.ToString() == mine.MessageDetailsItem.Id).Message);

            var announcement = Unique("Voting starts in ten days; please read the rules before you vote.");
            chat.SendingAnnouncement = announcement;
            chat.SendAnnouncementCommand.Execute(false);
            await AppHarness.Until(() => chat.AnnouncementText == announcement);
            // The arrow toggles between up and down on each open or close, starting down.
            Assert.True(chat.IsAnnouncementVisible && chat.IsAnnouncementArrowVisible && chat.IsEditAnnouncementPossible);
            chat.OpenCloseAnnouncementCommand.Execute(null);
            Assert.Equal("arrow_up.svg", chat.ArrowImage);
            chat.OpenCloseAnnouncementCommand.Execute(null);
            Assert.Equal("arrow_down.svg", chat.ArrowImage);
        }

        [Fact]
        public async Task Older_messages_come_page_by_page_when_the_chat_is_pulled_down()
        {
            var bob = await OtherClient("bob@acme.example", "Bob123!");
            // Twenty-seven messages make sure there is more than one page of 25; after loading
            // more, the count is the smaller of 50 and the server total, e.g. 25 then 30 when the
            // server holds 30.
            for (var i = 0; i < 27; i++) await bob.InvokeAsync("SendMessage", ChallengeId(Onboarding).ToString(), Unique("Note " + i));
            await bob.DisposeAsync();

            await SignIn("alice@acme.example", "Alice123!");
            var chat = await OpenChat(Onboarding);
            Assert.Equal(25, chat.PreperedMessages.Count);
            chat.LoadMoreCommand.Execute(null);
            await AppHarness.Until(() => chat.PreperedMessages.Count == Math.Min(50, ServerMessages(Onboarding).Length) && !chat.IsLoadingData);
            // The combined list must be the server's latest messages in order, with no gaps or
            // repeats.
            Assert.Equal(ServerMessages(Onboarding).TakeLast(chat.PreperedMessages.Count).Select(m => m.Message), chat.PreperedMessages.Select(c => c.Message));
        }

        [Theory]
        [InlineData("   ", true, false)]
        [InlineData(null, false, true)] // longer than the 500 characters a message may have
        public async Task A_blank_or_too_long_message_is_not_sent(string text, bool blankError, bool lengthError)
        {
            await SignIn("alice@acme.example", "Alice123!");
            var chat = await OpenChat(Feedback);
            var before = ServerMessages(Feedback).Length;
            // 501 characters is one past the limit.
            chat.SendingMessage = text ?? new string('x', 501);
            chat.SendMessageCommand.Execute(null);
            // A fixed delay, since the test checks that nothing reaches the server.
            await Task.Delay(300);
            Assert.Equal(blankError, chat.IsSendEmptyMessageErrorVisible);
            Assert.Equal(lengthError, chat.IsErrorMessageVisible);
            Assert.Equal(before, ServerMessages(Feedback).Length);
        }

        [Fact]
        public async Task A_closed_challenges_chat_says_it_has_ended_and_takes_no_message()
        {
            await SignIn("alice@acme.example", "Alice123!");
            var chat = await OpenChat(Robots);
            Assert.True(chat.IsChallengeClosed);
            Assert.Equal("This challenge has ended", chat.Title);
            Assert.False(chat.IsMakeAnnouncementPossible);

            var before = ServerMessages(Robots).Length;
            chat.SendingMessage = "Anyone still here?";
            chat.SendMessageCommand.Execute(null);
            // The delay lets any send reach the server before the count is compared again.
            await Task.Delay(500);
            Assert.Equal(before, ServerMessages(Robots).Length);
            Assert.DoesNotContain(chat.PreperedMessages, c => c.Message == "Anyone still here?");
        }

        [Fact]
        public async Task An_announcement_shorter_than_three_characters_is_refused_and_a_participant_may_not_post_one()
        {
            await SignIn("alice@acme.example", "Alice123!");
            var chat = await OpenChat(Feedback);
            // Three characters that are mostly spaces; the refusal and the store check for "a"
            // show the length is measured after trimming.
            chat.SendingAnnouncement = " a ";
            Assert.False(chat.CanSendAnnouncement);
            chat.SendAnnouncementCommand.Execute(false);
            Assert.Equal("Description must be at least 3 characters long.", chat.UnacceptableAnnouncement);
            lock (Backend.Store.Gate)
                Assert.DoesNotContain(Backend.Store.Data.ChatMessages, m => m.ChallengeId == ChallengeId(Feedback) && m.IsAnnouncement && m.Message == "a");

            // bob takes part in this challenge but is expected to have no right to post an
            // announcement.
            await SignIn("bob@acme.example", "Bob123!");
            var bobsChat = await OpenChat(Greener);
            Assert.False(bobsChat.IsMakeAnnouncementPossible);
        }

        [Fact]
        public async Task All_chats_show_the_last_message_and_unread_count_and_the_badge_follows_reading()
        {
            var text = Unique("Bob was here");
            var bob = await OtherClient("bob@acme.example", "Bob123!");
            await bob.InvokeAsync("SendMessage", ChallengeId(Greener).ToString(), text);
            await bob.DisposeAsync();

            await SignIn("alice@acme.example", "Alice123!");
            var badge = new List<bool>();
            // Each badge event is recorded under a lock since it may arrive on another thread;
            // disposing the token at the end unsubscribes.
            using var token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<AllChatsIsAnyUnreadInfoMessage>(m => { lock (badge) badge.Add(m.IsUnreadMessageBadgeVisible); });
            var chats = await OpenAllChats();
            var cell = chats.Chats.Single(c => c.ChallengeTitle == Greener);
            Assert.Equal("Bob: " + text, cell.LastMessage);
            Assert.True(cell.IsAnyUnread);
            // Waits until the newest recorded badge value is true.
            await AppHarness.Until(() => { lock (badge) return badge.LastOrDefault(); });
            var settings = Mvx.IoCProvider.Resolve<ISettings>(); // kept for the Chat tab's badge at the next start
            Assert.True(settings.ShouldShowUnreadMessageBadge);

            var chat = await OpenChat(chats, Greener);
            // bob's message is the last one and still unread for alice.
            Assert.True(chat.PreperedMessages.Last().IsUnread);
            var alice = Backend.Store.UserByEmail("alice@acme.example").Id;
            // Clearing the list makes the next entry come from marking the messages read.
            lock (badge) badge.Clear();
            chat.SetAllMessagesRead.Execute(null);
            await AppHarness.Until(() => { lock (badge) return badge.Count > 0; });
            Assert.False(chat.PreperedMessages.Last().IsUnread);
            // The last viewed message is synced to the server's table for the next session.
            await AppHarness.Until(() => { lock (Backend.Store.Gate) return Backend.Store.Data.Tables["ChallengeChatLastViewedMessage"].Any(r =>
                (string)r["messageId"] == chat.PreperedMessages.Last().MessageDetailsItem.Id && (string)r["createdBy"] == alice.ToString()); });
            bool anyUnread;
            // Recomputes from the store whether any acme challenge alice belongs to still has a
            // non-announcement message from someone else newer than her read mark
            // (DateTime.MinValue when she has none), since other chats may keep the badge on.
            lock (Backend.Store.Gate)
                anyUnread = Backend.Store.Data.Challenges.Any(ch => ch.Org == "acme" && Backend.Think.Member(ch, alice) && Backend.Store.Data.ChatMessages.Any(m =>
                    m.ChallengeId == ch.Id && !m.IsAnnouncement && m.CreatedBy != alice
                    && m.CreatedDate > (Backend.Store.Data.ChatReads.FirstOrDefault(r => r.ChallengeId == ch.Id && r.UserId == alice)?.Upto ?? DateTime.MinValue)));
            lock (badge) Assert.Equal(anyUnread, badge.Last());
            Assert.Equal(anyUnread, settings.ShouldShowUnreadMessageBadge);

            // Refresh reloads from the server, where this chat is now read.
            chats.RefreshChatsCommand.Execute(null);
            await AppHarness.Until(() => chats.Chats.FirstOrDefault(c => c.ChallengeTitle == Greener) is { IsAnyUnread: false });
        }

        [Fact]
        public async Task A_message_another_user_sends_arrives_live_in_the_open_chat_and_in_the_chat_list()
        {
            await SignIn("alice@acme.example", "Alice123!");
            var chats = await OpenAllChats();
            var chat = await OpenChat(chats, Greener);
            var text = Unique("Live hello from Bob");

            var bob = await OtherClient("bob@acme.example", "Bob123!");
            await bob.InvokeAsync("SendMessage", ChallengeId(Greener).ToString(), text);
            await bob.DisposeAsync();

            // A live message is appended at the end of the open chat and counts as unread for
            // alice.
            var arrived = await AppHarness.Until(() => chat.PreperedMessages.FirstOrDefault(c => c.Message == text));
            Assert.Equal("Bob Keller", arrived.OwnerName);
            Assert.True(arrived.IsUnread);
            Assert.Same(arrived, chat.PreperedMessages.Last());
            // The chat list moves this chat to the top with bob's first name before the text.
            await AppHarness.Until(() => chats.Chats.First() is { ChallengeTitle: Greener } top && top.LastMessage == "Bob: " + text);
        }
    }
}
