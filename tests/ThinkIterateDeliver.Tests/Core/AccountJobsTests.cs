/*
 * Each test drives the app's view models, loaded through AppHarness, and watches
 * AppHarness.Presenter. It notes how many screens were shown, acts through a command, then awaits
 * AppHarness.Until for the first newly shown view model of the expected type, or for a flag to
 * turn true. Server state lives in Backend.Store, and every read or seed of it here holds
 * Backend.Store.Gate. Dialogs take their answers from the AppHarness.DialogAnswers queue, and the
 * Dialogs helper can capture the lines they print to Console.Out. For single sign-on, the tests
 * start ExternalLoginService themselves, build the AuthWebViewActivity from the intent it starts,
 * and post the sign-in form into its WebView. Mvx.IoCProvider and the settings and storage behind
 * it are shared by all tests, which is why the first-start test restores the saved last user.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Webkit;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Newtonsoft.Json.Linq;
using SyraRix.ThinkIterateDeliver.Mobile.Core;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Organization;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Login;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.NativeServices.ExternalLogin;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Login;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Login.Onboarding;
using ThinkIterateDeliver.Tests.Harness;
using MvvmCross;
using Xunit;

namespace ThinkIterateDeliver.Tests.Core
{
    // Onboarding, enrollment, password and single sign-on login, demo request, data agreement, restart and logout
    // through the app's view models (and, for single sign-on, its sign-in page activity) against the servers' stand-in.
    public class AccountJobsTests
    {
        [Fact]
        public async Task A_known_email_and_the_right_password_reach_the_main_screen()
        {
            var main = await AppHarness.SignIn("alice@acme.example", "Alice123!");
            Assert.NotNull(main);
            // Checking the resolved IUserContext as well shows that the session belongs to the
            // signed-in email, not only that some main screen appeared.
            Assert.Equal("alice@acme.example", Mvx.IoCProvider.Resolve<IUserContext>().Email);
        }

        [Fact]
        public async Task A_wrong_password_gets_the_apps_error_and_stays()
        {
            var enrollment = AppHarness.Load<EnrollmentEmailViewModel>();
            // Presenter.Shown keeps every screen shown before this step. Counting it first lets
            // the wait below look only at screens this step opens.
            var shown = AppHarness.Presenter.Shown.Count;
            enrollment.Email = "bob@acme.example";
            enrollment.NextCommand.Execute(null);
            // The test expects this email to lead straight to the password login screen, not to an
            // organization list.
            var login = await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<LoginViewModel>().FirstOrDefault());
            login.Password = "not-it";
            login.LoginCommand.Execute(null);
            // Login runs after Execute returns, so the test waits for the issue flag before it
            // reads the message.
            await AppHarness.Until(() => login.HasAuthIssue);
            Assert.Equal("The email address or password is incorrect.", login.AuthIssueMessage);
        }

        [Fact]
        public async Task An_email_no_organization_knows_gets_the_apps_message()
        {
            var enrollment = AppHarness.Load<EnrollmentEmailViewModel>();
            enrollment.Email = "nobody@nowhere.example";
            enrollment.NextCommand.Execute(null);
            // The lookup ends with NoOrganization set, and the message is matched by a fragment
            // only.
            await AppHarness.Until(() => enrollment.NoOrganization);
            Assert.Contains("does not match our records", enrollment.ErrorMessage);
        }

        // ---- onboarding ----

        [Fact]
        public async Task Onboarding_shows_the_app_version_and_sign_in_goes_to_the_enrollment_screen()
        {
            var onboarding = AppHarness.Load<OnBoardingViewModel>();
            // ViewAppearing is called by hand in place of a view lifecycle, before the version is
            // read.
            onboarding.ViewAppearing();
            Assert.False(string.IsNullOrEmpty(onboarding.AppVersion));
            var shown = AppHarness.Presenter.Shown.Count;
            onboarding.SignInCommand.Execute(null);
            await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<EnrollmentEmailViewModel>().FirstOrDefault());
        }

        /// <summary>
        /// Positions past the slides wrap around. Each row expects position mod 3, so 3 gives slide
        /// 0 and 5 gives 5 - 3 = 2.
        /// </summary>
        [Theory]
        [InlineData(0, 0)]
        [InlineData(2, 2)]
        [InlineData(3, 0)]
        [InlineData(5, 2)]
        public void Onboarding_pages_cycle_through_the_three_slides(int position, int slide)
        {
            // The adapter is built with a null argument, because only the count and the index
            // mapping are exercised.
            var adapter = new OnboardingAdapter(null);
            Assert.Equal(3, adapter.GetRealCount());
            Assert.Equal(slide, adapter.GetRealIndex(position));
        }

        // ---- enrollment ----

        [Theory]
        [InlineData("")]
        [InlineData("ann@")]
        [InlineData("ann acme.example")]
        public async Task An_empty_or_malformed_email_does_not_go_on(string email)
        {
            var enrollment = AppHarness.Load<EnrollmentEmailViewModel>();
            var shown = AppHarness.Presenter.Shown.Count;
            enrollment.Email = email;
            // Each row is an email the screen must reject: empty, missing a domain, or with a
            // space instead of @.
            Assert.False(enrollment.IsNextEnabled);
            // The command runs even though it is disabled, to show that it does nothing by itself
            // for such an email.
            enrollment.NextCommand.Execute(null);
            // There is no signal to await when nothing happens, so a fixed 300 ms window is given
            // for any lookup or navigation to start.
            await Task.Delay(300);
            Assert.False(enrollment.IsBusy);
            Assert.False(enrollment.NoOrganization);
            Assert.Equal(shown, AppHarness.Presenter.Shown.Count);
        }

        [Fact]
        public async Task An_email_of_several_organizations_lists_them_and_a_password_organization_goes_to_login()
        {
            // This email belongs to two organizations, so enrollment shows the organization list
            // instead of the login screen.
            var organizations = await Organizations("dana@northwind.example");
            // The keys are sorted so the check does not depend on the order the server returns
            // them in.
            Assert.Equal(new[] { "acme", "northwind" }, organizations.UserOrganizations.Select(o => o.Key).OrderBy(k => k));
            var shown = AppHarness.Presenter.Shown.Count;
            organizations.UserOrganizations.Single(o => o.Key == "acme").SignInCommand.Execute(null);
            var login = await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<LoginViewModel>().FirstOrDefault());
            Assert.Equal("acme", login.Organization.Key);
            Assert.Equal("dana@northwind.example", login.Email);
            // A password organization leaves the single sign-on request unset, unlike northwind in
            // the single sign-on test.
            Assert.Null(organizations.SSOTenantLoginRequest);
        }

        [Fact]
        public void Ten_taps_show_the_server_options_without_the_current_environment()
        {
            var enrollment = AppHarness.Load<EnrollmentEmailViewModel>();
            // Nine taps are one short: the options must stay hidden until the tenth.
            for (var i = 0; i < 9; i++) enrollment.ShowServerOptionsCommand.Execute(null);
            Assert.False(enrollment.HasServerOptions);
            enrollment.ShowServerOptionsCommand.Execute(null);
            Assert.True(enrollment.HasServerOptions);
            // The displayed list is the full list minus the environment in use, so it has exactly
            // one entry fewer.
            Assert.Equal(enrollment.EnvironmentsList.Count - 1, enrollment.EnvironmentsListForDisplay.Count);
            Assert.DoesNotContain(enrollment.EnvironmentsListForDisplay, e => e.DiscoveryEnvironment == enrollment.Environment.DiscoveryEnvironment);
        }

        // ---- password login ----

        [Fact]
        public async Task An_empty_password_gets_the_apps_error_without_signing_in()
        {
            var login = await Login("bob@acme.example");
            var shown = AppHarness.Presenter.Shown.Count;
            login.Password = string.Empty;
            // An empty password is rejected with the same message as a wrong one.
            login.LoginCommand.Execute(null);
            await AppHarness.Until(() => login.HasAuthIssue);
            Assert.Equal("The email address or password is incorrect.", login.AuthIssueMessage);
            // The view model is not busy and no new screen appeared, so the login ended without
            // reaching the next screen.
            Assert.False(login.IsBusy);
            Assert.Equal(shown, AppHarness.Presenter.Shown.Count);
        }

        [Fact]
        public async Task Forgot_password_sends_the_reset_request_and_shows_the_apps_answer()
        {
            var login = await Login("bob@acme.example");
            // The reset result is shown as an alert. The queued OK answers it, and the alert's
            // printed line is what gets checked.
            var dialogs = await Dialogs(async () =>
            {
                login.ForgotPasswordCommand.Execute(null);
                await AppHarness.Until(() => !login.IsBusy);
            }, "OK");
            Assert.Contains("Reset Password: The link was successfully sent to your email", dialogs);
            Assert.False(login.HasAuthIssue);
        }

        // ---- single sign-on ----

        [Fact]
        public async Task Single_sign_on_through_the_token_services_page_signs_in_to_the_organization()
        {
            var organizations = await Organizations("dana@northwind.example");
            // Choosing northwind is expected to ask for single sign-on with its tenant key. The
            // test then starts the external login service itself with that tenant.
            organizations.UserOrganizations.Single(o => o.Key == "northwind").SignInCommand.Execute(null);
            Assert.Equal("northwind", organizations.SSOTenantLoginRequest);

            var (login, page) = await OpenSignInPage("northwind", "dana@northwind.example");
            // A correct password posted into the page completes the pending login task.
            Submit(page, "Dana123!");
            var result = await login;

            Assert.True(result.Success);
            // After success the page asks to finish, and ActivityHost records that request.
            Assert.Contains(page, ActivityHost.FinishRequests);
            var user = Mvx.IoCProvider.Resolve<IUserContext>();
            // Both the email and the tenant of the session come from the single sign-on
            // organization.
            Assert.Equal(("dana@northwind.example", "northwind"), (user.Email, user.TenantKey));
        }

        [Fact]
        public async Task Single_sign_on_logout_ends_on_the_apps_address_without_leaving_the_page_by_hand()
        {
            // This lookup runs only for its effect. As in the demo test, the organization's
            // servers are known only after an email was looked up.
            await Organizations("dana@northwind.example");
            var (login, page) = await OpenSignInPage("northwind", "dana@northwind.example");
            Submit(page, "Dana123!");
            Assert.True((await login).Success);

            // Counting earlier start requests lets the wait below pick only the page that the
            // logout opens.
            var started = ActivityHost.StartRequests.Count;
            // Logout is started on a bare Activity and left pending while its end-session page is
            // created.
            var logout = new ExternalLoginService(Mvx.IoCProvider.Resolve<IHybridFlowClient>()).Logout(new Activity());
            var intent = await AppHarness.Until(() => ActivityHost.StartRequests.Skip(started).Select(r => r.Intent).FirstOrDefault(i => i.ComponentType == typeof(AuthWebViewActivity)));
            var endSession = new AuthWebViewActivity { Intent = intent };
            endSession.PerformCreate(null);
            // The 20-second limit makes a hung logout fail the test instead of blocking it.
            await logout.WaitAsync(TimeSpan.FromSeconds(20));
            // The page finished by itself: unlike the next test, nothing here calls
            // PerformDestroy.
            Assert.Contains(endSession, ActivityHost.FinishRequests);
        }

        [Fact]
        public async Task Leaving_the_sign_in_page_after_a_wrong_password_fails_the_login()
        {
            await Organizations("dana@northwind.example");
            var (login, page) = await OpenSignInPage("northwind", "dana@northwind.example");
            Submit(page, "not-it");
            // A wrong password leaves the login pending, and the page shows the error text in its
            // WebView's data.
            Assert.False(login.IsCompleted);
            Assert.Contains("Invalid email or password.", page.FindViewById<WebView>(Resource.Id.webView).Data);
            // Destroying the page stands for the user leaving it, and the pending login then
            // completes as a failure.
            page.PerformDestroy();
            Assert.False((await login).Success);
        }

        [Theory]
        [InlineData("ann@northwind.example", true, true, new[] { "northwind.example" }, true)]
        [InlineData("ann@NORTHWIND.example", true, true, new[] { " @northwind.example" }, true)]
        [InlineData("ann@acme.example", true, true, new[] { "northwind.example" }, false)]
        [InlineData("ann@acme.example", true, true, new string[0], true)]
        [InlineData("ann@northwind.example", false, true, new[] { "northwind.example" }, false)]
        [InlineData("ann@northwind.example", true, false, new[] { "northwind.example" }, false)]
        public void Single_sign_on_starts_only_for_an_active_identity_covering_the_emails_domain(string email, bool orgActive, bool identityActive, string[] domains, bool sso)
        {
            // The rows work as follows. A domain written as ' @northwind.example' still matches an
            // upper-case email domain. An empty domain list lets any email through. An inactive
            // organization identity flag, or an inactive identity, stops single sign-on even when
            // the domain matches.
            var organization = new OrganizationModel
            {
                IsActiveOrganizationIdentity = orgActive,
                OrganizationIdentities = new[] { new OrganizationIdentity { IsActive = identityActive, AllowedDomains = domains } }
            };
            Assert.Equal(sso, new OrganizationConfigurationService().HasToStartSSOFlow(email, organization));
        }

        // ---- request a demo ----

        [Fact]
        public async Task A_filled_demo_request_reaches_the_server_which_keeps_it()
        {
            await Login("alice@acme.example"); // the organization's servers are known once an email was found
            // A new address each run lets Single find exactly this test's request among all the
            // kept ones.
            var email = $"erin.{Guid.NewGuid():N}@globex.example";
            var demo = Demo("Erin", "Stone", "Globex", email, true);
            Assert.True(demo.IsSendEnabled);
            var dialogs = await Dialogs(async () =>
            {
                demo.SendCommand.Execute(null);
                // The view model is expected to close itself once the OK answer dismisses its
                // dialog.
                await AppHarness.Until(() => AppHarness.Presenter.Closed.Contains(demo));
            }, "OK");
            Assert.Contains("Our support team will contact you at " + email, dialogs);
            lock (Backend.Store.Gate)
            {
                // Property names are compared ignoring case, so the check holds whatever casing
                // the app's request body uses.
                var kept = Backend.Store.Inbox.Single(m => (string)m["Request"]?.Children<JProperty>().FirstOrDefault(p => p.Name.Equals("Email", StringComparison.OrdinalIgnoreCase))?.Value == email);
                Assert.Equal("Globex", (string)((JObject)kept["Request"]).GetValue("CompanyName", StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// Each row leaves one field blank (a lone space counts as blank), gives an email with no
        /// dot in its domain, or leaves the policies unaccepted. Only the malformed email expects
        /// the format message.
        /// </summary>
        [Theory]
        [InlineData("", "Stone", "Globex", "erin@globex.example", true, null)]
        [InlineData("Erin", " ", "Globex", "erin@globex.example", true, null)]
        [InlineData("Erin", "Stone", "", "erin@globex.example", true, null)]
        [InlineData("Erin", "Stone", "Globex", "", true, null)]
        [InlineData("Erin", "Stone", "Globex", "erin@globex", true, "The email format is incorrect.")]
        [InlineData("Erin", "Stone", "Globex", "erin@globex.example", false, null)]
        public void A_demo_request_missing_a_field_cannot_be_sent(string first, string last, string company, string email, bool accepted, string emailError)
        {
            var demo = Demo(first, last, company, email, accepted);
            Assert.False(demo.IsSendEnabled);
            // The getter is read and discarded so that validation has run before EmailError is
            // checked. A blank email expects no message.
            _ = demo.IsEmailValid;
            Assert.Equal(emailError, demo.EmailError);
        }

        // ---- data agreement ----

        [Fact]
        public async Task Agreeing_to_the_data_agreement_is_stored_on_the_server_and_goes_on_to_the_main_screen()
        {
            var (email, password) = NewUser();
            // The new user has not approved the agreement, so sign-in stops on the agreement
            // screen.
            var agreement = await SignInTo<DataAgreementViewModel>(email, password);
            var shown = AppHarness.Presenter.Shown.Count;
            agreement.AgreeCommand.Execute(null);
            await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<MainViewModel>().FirstOrDefault());
            // Approval is checked on both sides: in the server's user record, read under Gate, and
            // in the app's user context.
            lock (Backend.Store.Gate) Assert.True(Backend.Store.UserByEmail(email).GdprApproved);
            Assert.True(Mvx.IoCProvider.Resolve<IUserContext>().IsGDPRAccepted);
        }

        [Fact]
        public async Task A_restart_before_the_data_agreement_is_approved_goes_to_enrollment()
        {
            var (email, password) = NewUser();
            // The saved state from this unapproved sign-in must not let a restart skip enrollment.
            await SignInTo<DataAgreementViewModel>(email, password);
            Assert.IsType<EnrollmentEmailViewModel>(await Restart());
        }

        // ---- restart and logout ----

        [Fact]
        public async Task A_restart_with_a_saved_login_goes_straight_to_the_main_screen()
        {
            await AppHarness.SignIn("bob@acme.example", "Bob123!");
            // A restart is expected to reuse the saved login and skip enrollment.
            Assert.IsType<MainViewModel>(await Restart());
            Assert.Equal("bob@acme.example", Mvx.IoCProvider.Resolve<IUserContext>().Email);
        }

        [Fact]
        public async Task A_first_start_shows_onboarding()
        {
            var settings = Mvx.IoCProvider.Resolve<ISettings>();
            var saved = settings.LastLogginedUser;
            // Clearing the last user makes the device look freshly installed. The finally block
            // puts it back because the settings are shared with the other tests.
            settings.LastLogginedUser = null;
            try { Assert.IsType<OnBoardingViewModel>(await Restart()); }
            finally { settings.LastLogginedUser = saved; }
        }

        [Fact]
        public async Task Logout_from_more_clears_the_saved_login_and_returns_to_enrollment()
        {
            await AppHarness.SignIn("bob@acme.example", "Bob123!");
            var more = AppHarness.Load<MoreViewModel>();
            var shown = AppHarness.Presenter.Shown.Count;
            AppHarness.DialogAnswers.Enqueue("Yes");
            more.LogOut.Execute(null);
            await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<EnrollmentEmailViewModel>().FirstOrDefault());
            // Logout must also clear the saved UID, and this is awaited apart from the screen
            // change.
            await AppHarness.Until(() => string.IsNullOrEmpty(Mvx.IoCProvider.Resolve<ISecureStorageService>().LoginInfo?.UID));
            Assert.IsType<EnrollmentEmailViewModel>(await Restart());
        }

        [Fact]
        public async Task A_cancelled_logout_keeps_the_login()
        {
            await AppHarness.SignIn("bob@acme.example", "Bob123!");
            var uid = Mvx.IoCProvider.Resolve<ISecureStorageService>().LoginInfo.UID;
            var more = AppHarness.Load<MoreViewModel>();
            var shown = AppHarness.Presenter.Shown.Count;
            AppHarness.DialogAnswers.Enqueue("Cancel");
            more.LogOut.Execute(null);
            // The queue empties once the dialog has read its answer. The delay then gives any
            // logout work time to show.
            await AppHarness.Until(() => AppHarness.DialogAnswers.IsEmpty);
            await Task.Delay(300);
            // The saved UID and the screen count are unchanged.
            Assert.Equal(uid, Mvx.IoCProvider.Resolve<ISecureStorageService>().LoginInfo.UID);
            Assert.Equal(shown, AppHarness.Presenter.Shown.Count);
        }

        // ---- steps the jobs share ----

        static async Task<LoginViewModel> Login(string email)
        {
            // This is used only for emails expected to go straight to the password login screen.
            var enrollment = AppHarness.Load<EnrollmentEmailViewModel>();
            var shown = AppHarness.Presenter.Shown.Count;
            enrollment.Email = email;
            enrollment.NextCommand.Execute(null);
            return await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<LoginViewModel>().FirstOrDefault());
        }

        static async Task<OrganizationsViewModel> Organizations(string email)
        {
            // These are the same steps as Login, but for emails expected to lead to the
            // organization list.
            var enrollment = AppHarness.Load<EnrollmentEmailViewModel>();
            var shown = AppHarness.Presenter.Shown.Count;
            enrollment.Email = email;
            enrollment.NextCommand.Execute(null);
            return await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<OrganizationsViewModel>().FirstOrDefault());
        }

        static async Task<T> SignInTo<T>(string email, string password) where T : class, IMvxViewModel
        {
            // T is whatever screen should follow the password login, such as the main screen or
            // the data agreement.
            var login = await Login(email);
            var shown = AppHarness.Presenter.Shown.Count;
            login.Password = password;
            login.LoginCommand.Execute(null);
            return await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<T>().FirstOrDefault());
        }

        // A user of acme who has not approved the data agreement yet.
        static (string Email, string Password) NewUser()
        {
            var email = $"user.{Guid.NewGuid():N}@acme.example";
            // The user is seeded under Gate straight into the server's data, with only the acme
            // organization and the User role.
            lock (Backend.Store.Gate)
                Backend.Store.Data.Users.Add(new Backend.User { Id = Guid.NewGuid(), Email = email, Password = "Secret1!", FirstName = "New", LastName = "User", Orgs = { "acme" }, Roles = { "User" } });
            return (email, "Secret1!");
        }

        // The app started again on the same device: the first screen CustomAppStart shows.
        static async Task<IMvxViewModel> Restart()
        {
            var shown = AppHarness.Presenter.Shown.Count;
            // A new CustomAppStart runs over the app's existing services, so the saved settings
            // and login from earlier steps decide the first screen.
            await new CustomAppStart(Mvx.IoCProvider.Resolve<IMvxApplication>(), Mvx.IoCProvider.Resolve<IMvxNavigationService>()).StartAsync();
            // Any newly shown screen counts, whatever its type, and the callers check the type.
            return await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).FirstOrDefault());
        }

        static RequestDemoViewModel Demo(string first, string last, string company, string email, bool accepted)
        {
            // This only fills the form; sending and waiting are left to the caller.
            var demo = AppHarness.Load<RequestDemoViewModel>();
            demo.FirstName = first;
            demo.LastName = last;
            demo.CompanyName = company;
            demo.Email = email;
            demo.IsPoliciesAccpeted = accepted;
            return demo;
        }

        // The dialogs the app shows while running (printed by the dialogs' stand-in), each answered in turn.
        static async Task<string> Dialogs(Func<Task> run, params string[] answers)
        {
            // Answers are queued before running, since each dialog takes the next answer when it
            // is shown.
            foreach (var answer in answers) AppHarness.DialogAnswers.Enqueue(answer);
            var output = Console.Out;
            var captured = new StringWriter();
            Console.SetOut(captured);
            // The previous writer is put back in finally, even when run throws.
            try { await run(); }
            finally { Console.SetOut(output); }
            return captured.ToString();
        }

        // The sign-in page the external login service opens, as the device starts it.
        static async Task<(Task<AuthenticationResult> Login, AuthWebViewActivity Page)> OpenSignInPage(string tenant, string email)
        {
            var started = ActivityHost.StartRequests.Count;
            // The login task stays pending until the page's sign-in finishes or the page is
            // destroyed.
            var login = new ExternalLoginService(Mvx.IoCProvider.Resolve<IHybridFlowClient>()).Login(new Activity(), tenant, email, Flow.SSO);
            // Only a start request made after the count and aimed at AuthWebViewActivity is taken.
            var intent = await AppHarness.Until(() => ActivityHost.StartRequests.Skip(started).Select(r => r.Intent).FirstOrDefault(i => i.ComponentType == typeof(AuthWebViewActivity)));
            var page = new AuthWebViewActivity { Intent = intent };
            // The page is created with no saved state, as on a first launch.
            page.PerformCreate(null);
            return (login, page);
        }

        // The user sends the page's sign-in form (its fields are the authorize request's) with a password.
        static void Submit(AuthWebViewActivity page, string password)
        {
            var web = page.FindViewById<WebView>(Resource.Id.webView);
            var url = new Uri(web.Url);
            var fields = url.Query.TrimStart('?').Split('&').Select(p => p.Split('=', 2)).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1]));
            // The form's email field takes the login hint that the app sent.
            fields["email"] = fields["login_hint"];
            fields["password"] = password;
            var body = string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)));
            // The fields are posted UTF-8 encoded to the page's address with its query removed.
            web.PostUrl(url.GetLeftPart(UriPartial.Path), Encoding.UTF8.GetBytes(body));
        }
    }
}
