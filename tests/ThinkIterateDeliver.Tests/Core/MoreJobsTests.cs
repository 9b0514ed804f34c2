/*
 * Exercises the More tab's services and view models against the test backend, checking each value
 * the app shows against the backend store read under its lock. The helpers sign in, load
 * MoreViewModel and refresh its user; they open achievements by executing its command, catching
 * the new screen from the presenter's shown list and awaiting its InitializeTask. Some tests
 * change state shared across tests. The popup test turns the setting back on before it ends, and
 * the paid-billing test re-registers the default billing service in a finally block, so later
 * tests see the starting answers.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Graphics;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Implementation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Billing;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using ThinkIterateDeliver.Tests.Harness;
using Xunit;

namespace ThinkIterateDeliver.Tests.Core
{
    // The More tab: profile, help mail, achievements and leaderboard, the achievement popup setting, the avatar, the tutorial video, and the trial.
    public class MoreJobsTests
    {
        /// <summary>
        /// Loads MoreViewModel directly rather than navigating to it, then awaits
        /// RefreshCurrentUser so the profile fields are filled before callers read them.
        /// </summary>
        static async Task<MoreViewModel> OpenMore(string email, string password)
        {
            await AppHarness.SignIn(email, password);
            var more = AppHarness.Load<MoreViewModel>();
            await more.RefreshCurrentUser();
            return more;
        }

        /// <summary>
        /// Opens achievements through the More command and waits for both the new screen and its
        /// InitializeTask, so counts and the popup flag are loaded on return; a second call finds
        /// the screen shown after that call.
        /// </summary>
        static async Task<AchievementsViewModel> OpenAchievements(MoreViewModel more)
        {
            var shown = AppHarness.Presenter.Shown.Count;
            more.ShowAchievementsCommand.Execute(null);
            var achievements = await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<AchievementsViewModel>().FirstOrDefault());
            await achievements.InitializeTask;
            return achievements;
        }

        /// <summary>
        /// Reads a backend user by e-mail under the store's lock, the same gate the other store
        /// reads in this file take.
        /// </summary>
        static Backend.User ServerUser(string email) { lock (Backend.Store.Gate) return Backend.Store.UserByEmail(email); }

        [Fact]
        public async Task The_more_tab_shows_the_users_profile_from_the_server_and_mails_support()
        {
            var more = await OpenMore("alice@acme.example", "Alice123!");
            var alice = ServerUser("alice@acme.example");
            // The full name is the first and last name joined by one space; the avatar is the
            // server's profile image URL resolved against the harness server URL.
            Assert.Equal($"{alice.FirstName} {alice.LastName}", more.Fullname);
            Assert.Equal(alice.JobTitle, more.JobTitle);
            Assert.Equal(Backend.Web.Resolve(alice.ProfileImageUrl, AppHarness.ServerUrl), more.Avatar);

            string mailFrom = null;
            // OnOpenHelp is replaced, so the command's hand-off is captured here; it must receive
            // the signed-in user's e-mail.
            more.OnOpenHelp = email => mailFrom = email;
            more.OpenHelp.Execute(null);
            Assert.Equal("alice@acme.example", mailFrom);
        }

        [Fact]
        public async Task Achievements_and_the_leaderboard_come_from_the_servers_counts()
        {
            var achievements = await OpenAchievements(await OpenMore("alice@acme.example", "Alice123!"));
            // The leaderboard is polled separately, since it need not be filled when
            // InitializeTask completes.
            await AppHarness.Until(() => achievements.TopContributors.Count > 0);
            var alice = ServerUser("alice@acme.example");
            lock (Backend.Store.Gate)
            {
                Assert.Equal(Backend.Achievements.Earned(alice).Count(), achievements.AchievementsCount);
                // The company line wraps the organization's user count in fixed text, e.g. 12
                // users gives 'All company: 12 users'.
                Assert.Equal($"All company: {Backend.Store.OrgUsers("acme").Count()} users", achievements.CompanyUsersCount);
            }
            // the server's level (the profile card's) is the one the achievements screen reads off the score
            Assert.Equal(achievements.LevelAchieved, ((UserLevel)achievements.CurrentUser.Level).ToString());
            var leaders = achievements.TopContributors.ToList();
            // Exactly three leaders are expected, numbered 1 to 3, each showing a cup, with scores
            // in descending order.
            Assert.Equal(new[] { "1", "2", "3" }, leaders.Select(l => l.ContributorOrder));
            Assert.All(leaders, l => Assert.True(l.IsCupVisible));
            Assert.Equal(leaders.Select(l => l.BoardItem.Score).OrderByDescending(s => s), leaders.Select(l => l.BoardItem.Score));
        }

        [Fact]
        public async Task A_new_badge_pops_up_until_it_is_marked_viewed()
        {
            // SignIn returns the main screen; its MissingAchievements stays null until loaded.
            var main = await AppHarness.SignIn("hank@foxglove.example", "Hank123!");
            await AppHarness.Until(() => main.MissingAchievements != null);
            // Single throws unless exactly one missing badge has id 2.
            var welcome = main.MissingAchievements.Single(a => (short)a.BadgeId == 2);

            var service = Mvx.IoCProvider.Resolve<IAchievementService>();
            // Marking the badge viewed through the service removes it from the next fetch of
            // missing achievements.
            await service.SetViewedBadges(welcome.BadgeId);
            Assert.DoesNotContain(await service.GetMissingAchievement(), a => a.BadgeId == welcome.BadgeId);
        }

        [Fact]
        public async Task Turning_the_achievement_popup_off_is_kept_and_stops_new_badge_popups()
        {
            var more = await OpenMore("bob@acme.example", "Bob123!");
            var service = Mvx.IoCProvider.Resolve<IAchievementService>();
            var achievements = await OpenAchievements(more);
            // The popup starts enabled; the missing list fetched now is kept to compare after the
            // setting is turned back on.
            Assert.True(achievements.PopupEnabled);
            var before = await service.GetMissingAchievement();

            // The property is set first and the command sends it; the test then polls the backend
            // user's flag rather than the view model.
            achievements.PopupEnabled = false;
            achievements.SwitchPopup.Execute(null);
            await AppHarness.Until(() => !ServerUser("bob@acme.example").ShowAchievementPopup);
            // A freshly opened achievements screen reads the setting back as off, and while it is
            // off the service returns no missing achievements.
            Assert.False((await OpenAchievements(more)).PopupEnabled);
            Assert.Empty(await service.GetMissingAchievement());

            achievements.PopupEnabled = true;
            achievements.SwitchPopup.Execute(null);
            await AppHarness.Until(() => ServerUser("bob@acme.example").ShowAchievementPopup);
            // Turning it back on returns the same badges with the same progress, compared in order
            // as (id, progress) pairs, and leaves the backend flag on for other tests.
            Assert.Equal(before.Select(a => (a.BadgeId, a.Progress)), (await service.GetMissingAchievement()).Select(a => (a.BadgeId, a.Progress)));
        }

        [Fact]
        public async Task A_new_avatar_is_saved_uploaded_and_becomes_the_profile_picture()
        {
            await AppHarness.SignIn("gus@foxglove.example", "Gus123!");
            var uid = Mvx.IoCProvider.Resolve<IUserContext>().UID;
            var images = Mvx.IoCProvider.Resolve<IImageFileService>();
            var profiles = Mvx.IoCProvider.Resolve<IUserProfileService>();
            var picked = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            // Writes the embedded base64 bytes to the .png path so BitmapFactory can decode them
            // into a bitmap.
            File.WriteAllBytes(picked, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAEElEQVR4nGOQqzgBRAwQCgAjrgV5XtGN4QAAAABJRU5ErkJggg=="));

            // SaveAvatarImage stores the bitmap for this user and returns the saved file's path;
            // the bytes of that file, not of the picked one, must reach the server.
            var saved = images.SaveAvatarImage(BitmapFactory.DecodeFile(picked), uid);
            await profiles.UpdateUserProfileImage(uid, images.GetAvatarFileName(uid), saved, null);
            var url = (await profiles.GetUserInfoAsync(uid)).ProfileImageUrl;
            // The server URL must end with the file name the image service gives this user.
            Assert.EndsWith("/" + images.GetAvatarFileName(uid), url);
            using (var http = new HttpClient())
                Assert.Equal(File.ReadAllBytes(saved), await http.GetByteArrayAsync(url));

            // Deleting the image must clear the profile URL, so the user is left with no picture
            // afterwards.
            await profiles.DeleteUserProfileImage(uid);
            Assert.Null((await profiles.GetUserInfoAsync(uid)).ProfileImageUrl);
        }

        // Each screen's profile card takes the crop reply of an avatar change; a card whose screen is gone takes none.
        [Fact]
        public async Task A_profile_card_takes_crop_replies_only_while_its_screen_is_shown()
        {
            await AppHarness.SignIn("alice@acme.example", "Alice123!");
            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            var activity = new MainActivity();
            var card = new UserProfileView(activity);
            // Counted after constructing the card, so its subscription is already included:
            // removing the card drops the count by one, and adding it again restores that one
            // without doubling it.
            var before = messenger.CountSubscriptionsFor<ResponceCropImageMessage>();
            activity.ContentView.AddView(card);
            Assert.Equal(before, messenger.CountSubscriptionsFor<ResponceCropImageMessage>());
            activity.ContentView.RemoveView(card);
            Assert.Equal(before - 1, messenger.CountSubscriptionsFor<ResponceCropImageMessage>());
            activity.ContentView.AddView(card);
            Assert.Equal(before, messenger.CountSubscriptionsFor<ResponceCropImageMessage>());
        }

        [Fact]
        public async Task The_tutorial_video_opens_from_more_and_closes_with_back()
        {
            var more = await OpenMore("alice@acme.example", "Alice123!");
            var shown = AppHarness.Presenter.Shown.Count;
            more.ViewTutorialVideo.Execute(null);
            var video = await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<EducationalVideoViewModel>().FirstOrDefault());
            // BackCommand must close the video screen; the presenter's Closed list has to contain
            // that same instance.
            video.BackCommand.Execute(null);
            await AppHarness.Until(() => AppHarness.Presenter.Closed.Contains(video));
        }

        // The billing stand-in answers unpaid: the main screen counts the server's trial days; at none left an admin is asked to subscribe, others to contact the admin.
        [Theory]
        [InlineData("alice@acme.example", "Alice123!", "acme", true, "SUBSCRIVE NOW")]
        [InlineData("hank@foxglove.example", "Hank123!", "foxglove", true, "SUBSCRIVE NOW")]
        [InlineData("gus@foxglove.example", "Gus123!", "foxglove", false, "CONTACT ADMIN")]
        public async Task The_trial_banner_counts_the_servers_days_left(string email, string password, string org, bool admin, string button)
        {
            var main = await AppHarness.SignIn(email, password);
            await AppHarness.Until(() => main.MissingAchievements != null);
            // The backend's billing computes the days left for the user's organization key, and
            // the main screen's count must match.
            lock (Backend.Store.Gate) Assert.Equal(Backend.Billing.DaysLeft(Backend.Store.OrgByKey(org)), main.CountTrialDays);
            // With an unpaid status the trial popups are shown.
            Assert.False(main.IsTrialPopupsHidden);
            Assert.Equal(admin, main.IsAdmin);
            Assert.Equal(button, main.ContactOrSubscriptionButtonTitle);
        }

        [Theory]
        [InlineData("Please subscribe us, the trial is over.", true)]
        [InlineData("", false)]
        public async Task Contact_admin_sends_the_users_request_to_the_organizations_admins(string message, bool sent)
        {
            await AppHarness.SignIn("gus@foxglove.example", "Gus123!");
            // Local function reading the backend inbox size under the store lock.
            int inbox() { lock (Backend.Store.Gate) return Backend.Store.Inbox.Count; }
            var before = inbox();
            // ContactToAdmin reports whether it sent; an empty message gives false and leaves the
            // inbox size unchanged, e.g. 4 before gives 4 after.
            Assert.Equal(sent, await Mvx.IoCProvider.Resolve<IBillingService>().ContactToAdmin(message));
            Assert.Equal(before + (sent ? 1 : 0), inbox());
            if (!sent) return;
            lock (Backend.Store.Gate)
            {
                var request = Backend.Store.Inbox.Last();
                // The newest inbox entry holds sender, text and recipients; the recipients joined
                // by commas must equal the organization admin's single address.
                Assert.Equal(("gus@foxglove.example", message, "hank@foxglove.example"), ((string)request["From"], (string)request["Message"], string.Join(",", request["To"])));
            }
        }

        // Only test code answers "paid": then no trial banner or subscription popup is due.
        [Fact]
        public async Task A_paid_subscription_hides_the_trial_popups()
        {
            // Replaces the billing singleton in the shared container before sign-in so the main
            // screen reads this paid status; the finally block re-registers BillingService so
            // later tests see the unpaid answer again.
            Mvx.IoCProvider.RegisterSingleton<IBillingService>(new PaidBilling());
            try
            {
                var main = await AppHarness.SignIn("gus@foxglove.example", "Gus123!");
                await AppHarness.Until(() => main.MissingAchievements != null);
                Assert.True(main.IsTrialPopupsHidden);
                Assert.Null(main.EndTrialPopupDescriptionMessage);
            }
            finally { Mvx.IoCProvider.RegisterType<IBillingService, BillingService>(); }
        }

        /// <summary>
        /// Reports a non-trial status with a Duration of 365; the contact methods return an empty
        /// e-mail and false.
        /// </summary>
        sealed class PaidBilling : IBillingService
        {
            public Task<PaymentStatusInfo> GetPaymentStatusInfo() => Task.FromResult(new PaymentStatusInfo { IsTrial = false, Duration = 365 });
            public string GetContactBillingEmail() => string.Empty;
            public Task<bool> ContactToAdmin(string userMessage) => Task.FromResult(false);
        }
    }
}
