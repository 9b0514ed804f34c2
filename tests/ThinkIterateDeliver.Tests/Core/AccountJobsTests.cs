using System.Linq;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using ThinkIterateDeliver.Tests.Harness;
using MvvmCross;
using Xunit;

namespace ThinkIterateDeliver.Tests.Core
{
    // Enrollment and password login through the app's view models against the servers' stand-in.
    public class AccountJobsTests
    {
        [Fact]
        public async Task A_known_email_and_the_right_password_reach_the_main_screen()
        {
            var main = await AppHarness.SignIn("alice@acme.example", "Alice123!");
            Assert.NotNull(main);
            Assert.Equal("alice@acme.example", Mvx.IoCProvider.Resolve<IUserContext>().Email);
        }

        [Fact]
        public async Task A_wrong_password_gets_the_apps_error_and_stays()
        {
            var enrollment = AppHarness.Load<EnrollmentEmailViewModel>();
            var shown = AppHarness.Presenter.Shown.Count;
            enrollment.Email = "bob@acme.example";
            enrollment.NextCommand.Execute(null);
            var login = await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<LoginViewModel>().FirstOrDefault());
            login.Password = "not-it";
            login.LoginCommand.Execute(null);
            await AppHarness.Until(() => login.HasAuthIssue);
            Assert.Equal("The email address or password is incorrect.", login.AuthIssueMessage);
        }

        [Fact]
        public async Task An_email_no_organization_knows_gets_the_apps_message()
        {
            var enrollment = AppHarness.Load<EnrollmentEmailViewModel>();
            enrollment.Email = "nobody@nowhere.example";
            enrollment.NextCommand.Execute(null);
            await AppHarness.Until(() => enrollment.NoOrganization);
            Assert.Contains("does not match our records", enrollment.ErrorMessage);
        }
    }
}
