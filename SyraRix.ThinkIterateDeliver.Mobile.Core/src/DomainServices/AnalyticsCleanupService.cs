/*
 * Refreshes cached analytics in a fixed order: it awaits RenewCombinedAnalytics, purges the local
 * sync table of OverallUserActivityStatistics, then requests overall user activity for four
 * StatisticsPeriod values at once.
 */
using Microsoft.WindowsAzure.MobileServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
	public class AnalyticsCleanupService : IAnalyticsCleanupService
	{
		private readonly IAppService _appService;
		private readonly IProjectStatisticsService _projectStatisticsService;
		private readonly IUserActivityService _userActivityService;

		public AnalyticsCleanupService(
			IAppService appService,
			IProjectStatisticsService projectStatisticsService,
			IUserActivityService userActivityService)
		{
			_appService = appService;
			_projectStatisticsService = projectStatisticsService;
			_userActivityService = userActivityService;
		}

		public async Task RenewAnalyticsCache()
		{
			await RenewCombinedAnalytics();

			// Each step is awaited in turn, so the purge has finished before any period request
			// starts.
			await _appService.GetCorrespondingServiceClient().GetSyncTable<OverallUserActivityStatistics>().PurgeAsync();

			// The four requests run concurrently; WhenAll completes when all of them do, and a
			// failure in any of them surfaces when it is awaited.
			await Task.WhenAll(new List<Task>()
				{
					_userActivityService.GetOverallUserActivity(StatisticsPeriod.Yesterday),
					_userActivityService.GetOverallUserActivity(StatisticsPeriod.Last7Days),
					_userActivityService.GetOverallUserActivity(StatisticsPeriod.Last30Days),
					_userActivityService.GetOverallUserActivity(StatisticsPeriod.Last365Days),
				});
		}

		public async Task RenewCombinedAnalytics()
		{
		}
	}
}
