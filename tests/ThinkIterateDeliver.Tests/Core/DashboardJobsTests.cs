/*
 * Drives the dashboard, VP dashboard, user activity and calendar view models the way the app's
 * screens do, then checks what they show. Each test signs in through AppHarness, builds or loads a
 * view model, and polls AppHarness.Until while the view model loads its statistics. Screens opened
 * by a command are found through the presenter's Shown list. The calendar helper picks a date
 * range and hands it back through DoneCommand, and the caller then waits for its own statistics to
 * change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Android.Text;
using MvvmCross;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.TargetBindings;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Dashboard;
using ThinkIterateDeliver.Tests.Harness;
using Xunit;

namespace ThinkIterateDeliver.Tests.Core
{
    // The dashboards, the user activity screen and the calendar's date range, against the servers' stand-in.
    public class DashboardJobsTests
    {
        /// <summary>
        /// Records how many view models were shown before running the command, so the search skips
        /// them and returns only one presented by this command, even if an earlier screen of the
        /// same type is still in the list.
        /// </summary>
        static async Task<T> Shown<T>(Action command) where T : class
        {
            var shown = AppHarness.Presenter.Shown.Count;
            command();
            return await AppHarness.Until(() => AppHarness.Presenter.Shown.Skip(shown).OfType<T>().FirstOrDefault());
        }

        // Built as MainActivity builds the dashboard tab of a VP (vera holds the VP role and takes part in no challenge).
        static async Task<VPDashboardViewModel> VPDashboard()
        {
            await AppHarness.SignIn("vera@acme.example", "Vera123!");
            var dashboard = Mvx.IoCProvider.IoCConstruct<VPDashboardViewModel>();
            await dashboard.Initialize();
            dashboard.Start();
            // All three loads must have landed, because the tests read the global period list, the
            // user counts and the per-stage numbers right away.
            await AppHarness.Until(() => dashboard.GlobalAnalyticsInformation != null && dashboard.UsersActivityInfo != null && dashboard.AllAnalyticsInformation.StagesInfo != null);
            return dashboard;
        }

        static async Task<UserActivityViewModel> UserActivity()
        {
            await AppHarness.SignIn("vera@acme.example", "Vera123!");
            var activity = AppHarness.Load<UserActivityViewModel>();
            await AppHarness.Until(() => activity.UsersActivityInfo != null && activity.UserActivityByDate != null);
            return activity;
        }

        /// <summary>
        /// Opens the calendar, sets a range counted back from today, and confirms it with Done; for
        /// example, 20 and 10 give a start 20 days ago and an end 10 days ago. The range is
        /// returned so callers can compare dates.
        /// </summary>
        static async Task<DateRange> ChooseRange(Action openCalendar, int fromDaysAgo, int toDaysAgo)
        {
            var calendar = await Shown<CalendarViewModel>(openCalendar);
            // A freshly opened calendar has no range, so the selected flag turning true below
            // proves the assignment set it.
            Assert.False(calendar.IsDateRangeSelected);
            var range = new DateRange { StartDate = DateTime.Today.AddDays(-fromDaysAgo), EndDate = DateTime.Today.AddDays(-toDaysAgo) };
            calendar.СurrentDateRange = range;
            Assert.True(calendar.IsDateRangeSelected);
            // Done is what hands the range back to the screen that opened the calendar; without it
            // the caller would never switch to a custom period.
            calendar.DoneCommand.Execute(null);
            return range;
        }

        [Fact]
        public async Task The_dashboard_shows_the_counts_of_the_users_challenges_per_stage_and_the_top_contributors()
        {
            await AppHarness.SignIn("alice@acme.example", "Alice123!");
            var dashboard = Mvx.IoCProvider.IoCConstruct<DashboardViewModel>();
            dashboard.Start();
            // Both the stage breakdown and the contributor table load separately, so the test
            // waits for both.
            await AppHarness.Until(() => dashboard.AnalyticsInformation.StagesInfo != null && dashboard.TopContributors != null);
            var counts = dashboard.AnalyticsInformation;
            Assert.True(counts.ActiveChallengeCount > 0);
            // The stages split the active challenges, so their item values must add up to the
            // active count.
            Assert.Equal(counts.ActiveChallengeCount, counts.StagesInfo.Sum(s => s.ItemValue));
            Assert.Equal(counts.CountOfchallengeWithoutUserIdeas, dashboard.CountOfchallengeWithoutUserIdeas);
            // the sentence beside that count, as the dashboard fragment binds it
            var sentence = new PersonalAnalyticsCountToSpannableStringConverter().Convert(counts.CountOfchallengeWithoutUserIdeas, typeof(SpannableString),
                DashboardAnalyticToAttributetTextType.YourChallenges, CultureInfo.InvariantCulture);
            // The converter picks " are " for a count above one and " is " otherwise; with a count
            // of 2 the sentence ends "Ideate stage are waiting for your ideas!".
            Assert.EndsWith("Ideate stage" + (counts.CountOfchallengeWithoutUserIdeas > 1 ? " are " : " is ") + "waiting for your ideas!", sentence.ToString());
            // Exactly three contributors, ranked 1, 2 and 3 in list order.
            Assert.Equal(new[] { 1, 2, 3 }, dashboard.TopContributors.Select(c => c.PlaceInTopContributorTable));
            // The gold contributor must be the same object as the first entry, not an equal copy.
            Assert.Same(dashboard.TopContributors[0], dashboard.GoldContributor);
        }

        [Fact]
        public async Task The_VP_dashboard_shows_each_period_once_and_switches_between_related_and_all_challenges()
        {
            var dashboard = await VPDashboard();
            // Each predefined period appears once and in this order, with no custom entry before a
            // range is chosen.
            Assert.Equal(new[] { StatisticsPeriod.Yesterday, StatisticsPeriod.Last7Days, StatisticsPeriod.Last30Days, StatisticsPeriod.Last365Days },
                dashboard.GlobalAnalyticsInformation.Select(s => s.Period));
            Assert.All(dashboard.GlobalAnalyticsInformation, s => Assert.True(s.ChallengeStatistic.TotalCount > 0));
            // The default filter counts only challenges related to the user, so this user starts
            // at zero.
            Assert.Equal(0, dashboard.AnalyticsInformation.ActiveChallengeCount);
            // The filter command takes a list of filters; a list holding only All switches the
            // counts to every challenge.
            dashboard.SetAnalyticFilter.Execute(new List<ChallengeRelatedFilter> { ChallengeRelatedFilter.All });
            Assert.True(dashboard.AnalyticsInformation.ActiveChallengeCount > 0);
            Assert.Equal(dashboard.AllAnalyticsInformation.LearnChallengeCount, dashboard.AnalyticsInformation.LearnChallengeCount);
            Assert.False(dashboard.IsHidden);
            Assert.Equal(dashboard.AllAnalyticsInformation.CountOpenToJoinChallenge, dashboard.CountChallengesAvailableToJoin);
            // Active users are a subset of all users, so the total can never be smaller.
            Assert.True(dashboard.UsersActivityInfo.TotalUsersCount >= dashboard.UsersActivityInfo.ActiveUsersCount);
        }

        [Fact]
        public async Task A_range_chosen_on_the_calendar_shows_the_user_activity_of_those_days()
        {
            var activity = await UserActivity();
            var range = await ChooseRange(() => activity.OpenCalendarCommand.Execute(null), 20, 10);
            // The custom period appears only after the range has come back from the calendar and
            // been loaded, so the test polls for it.
            await AppHarness.Until(() => activity.UsersActivityInfo.IsCustomPeriod);
            Assert.Equal(StatisticsPeriod.CustomPeriod, activity.ActiveDateRange);
            Assert.Equal(range.StartDate, activity.UsersActivityInfo.DateRangeStartDate);
            // Both ends of the range count: from 20 to 10 days ago is 20 − 10 + 1 = 11 daily
            // values.
            Assert.Equal(11, activity.UsersActivityInfo.WrappedStatisticList.Count);
            // The first day's label uses the "MMM d" pattern in US English, so a start on 5 March
            // reads "Mar 5".
            Assert.Equal(range.StartDate.Value.ToString("MMM d", new System.Globalization.CultureInfo("en-US")), activity.UserActivityByDate[0].ItemName);
        }

        [Fact]
        public async Task A_range_chosen_for_the_VP_dashboard_counts_only_the_challenges_that_existed_by_its_end()
        {
            var dashboard = await VPDashboard();
            var week = dashboard.GlobalAnalyticsInformation.Single(s => s.Period == StatisticsPeriod.Last7Days).ChallengeStatistic;
            await ChooseRange(() => dashboard.OpenCalendarCommand.Execute(null), 20, 10);
            // Polls for the first custom-period entry, then compares it with the last-7-days entry
            // read before the range was chosen.
            var custom = (await AppHarness.Until(() => dashboard.GlobalAnalyticsInformation.FirstOrDefault(s => s.IsCustomPeriod))).ChallengeStatistic;
            // The range ends ten days ago, so challenges created since then are left out; the
            // assertion holds only if at least one learn-phase challenge is that recent.
            Assert.True(custom.LearnPhaseCount < week.LearnPhaseCount);
        }

        [Theory]
        [InlineData(UserActivityType.ByTeam, "Prod", "Product", typeof(UserActivityByTeamStatistics))]
        [InlineData(UserActivityType.ByUser, "Keller", "Bob Keller", typeof(UserActivityByUserStatistics))]
        [InlineData(UserActivityType.ByChallenge, "Greener", "Greener offices", typeof(UserActivityByChallengeStatistics))]
        public async Task Choosing_a_team_user_or_challenge_shows_its_activity(UserActivityType type, string search, string name, Type statistics)
        {
            var activity = await UserActivity();
            var selector = await Shown<UserActivitySelectorViewModel>(() => activity.SelectActivityTypeCommand.Execute(type));
            // The search key narrows the selector's list, and the wanted item is then awaited by
            // its exact name.
            selector.SearchKey = search;
            var item = await AppHarness.Until(() => selector.UserActivities.FirstOrDefault(i => i.Name == name));
            selector.SelectedUserActivityCommand.Execute(item);
            // GetType is compared exactly rather than with is, and null is returned until it
            // matches, so polling goes on while older statistics are still shown.
            var info = await AppHarness.Until(() => activity.UsersActivityInfo?.GetType() == statistics ? activity.UsersActivityInfo : null);
            Assert.Equal(type, activity.ActiveUserActivityType);
            Assert.Equal(name, activity.SelectedUserActivityName);
            // Only team statistics carry a per-user figure: total contributions divided as a
            // double by active users, so 12 over 4 gives 3.0.
            if (info is UserActivityByTeamStatistics team)
                Assert.Equal((double)team.TotalContributions / team.ActiveUsersCount, team.ContributionsPerUser);
        }

        [Fact]
        public async Task Closing_the_selector_without_a_choice_goes_back_to_the_overall_activity()
        {
            var activity = await UserActivity();
            var selector = await Shown<UserActivitySelectorViewModel>(() => activity.SelectActivityTypeCommand.Execute(UserActivityType.ByTeam));
            selector.SearchKey = "Research";
            selector.SelectedUserActivityCommand.Execute(await AppHarness.Until(() => selector.UserActivities.FirstOrDefault()));
            await AppHarness.Until(() => activity.UsersActivityInfo is UserActivityByTeamStatistics);
            selector = await Shown<UserActivitySelectorViewModel>(() => activity.SelectActivityTypeCommand.Execute(UserActivityType.ByUser));
            selector.CloseCommand.Execute(null);
            // The close command and the view teardown both run before the wait, so the selector's
            // whole closing path has happened when the overall fallback is checked.
            selector.ViewDestroy(true);
            // Falling back to overall activity also returns to the default seven-day list, which
            // the pattern match checks as 7 values.
            await AppHarness.Until(() => activity.UsersActivityInfo is OverallUserActivityStatistics { WrappedStatisticList.Count: 7 });
            Assert.Equal(UserActivityType.Overall, activity.ActiveUserActivityType);
            Assert.Null(activity.SelectedUserActivity);
        }

        [Theory]
        [InlineData(StatisticsPeriod.Yesterday, "Yesterday", 1)]
        [InlineData(StatisticsPeriod.Last30Days, "Last 30 Days", 30)]
        [InlineData(StatisticsPeriod.Last365Days, "Last 365 Days", 365)]
        public async Task A_predefined_period_shows_one_value_per_day_of_it(StatisticsPeriod period, string title, int days)
        {
            var activity = await UserActivity();
            activity.ActiveDateRange = period;
            // Each predefined period gives one value per day: Yesterday 1, Last 30 Days 30, Last
            // 365 Days 365.
            await AppHarness.Until(() => activity.UsersActivityInfo.WrappedStatisticList.Count == days);
            Assert.Equal(title, activity.FilterByRangeTitle);
            // Every predefined period ends with yesterday, not today.
            Assert.Equal(DateTime.Today.AddDays(-1), activity.UsersActivityInfo.DateRangeEndDate);
        }

        [Fact]
        public async Task The_calendar_hands_its_chosen_range_to_its_view_model_through_the_registered_binding()
        {
            AppHarness.EnsureStarted();
            var fragment = new FragmentCalendarView();
            // The factory picks the target binding by view type and property name, so getting the
            // calendar's own binding type proves it is registered for this property.
            var binding = Mvx.IoCProvider.Resolve<IMvxTargetBindingFactory>().CreateBinding(fragment, nameof(FragmentCalendarView.СurrentDateRange));
            Assert.IsType<CalendarViewDateRangeTargetBinding>(binding);
            object reported = null;
            binding.ValueChanged += (s, e) => reported = e.Value;
            // The binding listens to the fragment only after SubscribeToEvents; setting the range
            // before this call would raise no ValueChanged.
            binding.SubscribeToEvents();
            var range = new DateRange { StartDate = DateTime.Today.AddDays(-3), EndDate = DateTime.Today };
            fragment.СurrentDateRange = range;
            // The binding passes on the very range object set on the fragment, without a copy.
            Assert.Same(range, reported);
        }
    }
}
