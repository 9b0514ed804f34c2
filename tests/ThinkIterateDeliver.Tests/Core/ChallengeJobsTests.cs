using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using ThinkIterateDeliver.Tests.Harness;
using Xunit;

namespace ThinkIterateDeliver.Tests.Core
{
    // The challenge list, its filters and the challenge details through the app's view models against the servers' stand-in.
    public class ChallengeJobsTests
    {
        [Fact]
        public async Task The_list_shows_the_seeded_challenges()
        {
            Trace.Listeners.Add(new ConsoleTraceListener());
            await AppHarness.SignIn("alice@acme.example", "Alice123!");
            var think = AppHarness.Load<ThinkViewModel>();
            await think.InitializeTask;
            Console.WriteLine(think.Challenges.Count);
            try {
            var r = await MvvmCross.Mvx.IoCProvider.Resolve<SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.IAppService>().GetCorrespondingServiceClient().InvokeApiAsync<SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge.ProjectsSearchSpecification, SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common.VirtualizationResult<SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.ChallengeListItemModel>>("Challenge/search", new SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge.ProjectsSearchSpecification(), System.Net.Http.HttpMethod.Post, null);
            Console.WriteLine(r.Items.Count());
            } catch (Exception e) { Console.WriteLine(e); }
            Assert.Contains(think.Challenges, c => c.Name == "Greener offices");
        }
    }
}
