/*
 * Loads dashboard project statistics from the app service, one request per date range, and wraps
 * each response in a CombinedStatistic tagged with its range.
 * GetProjectStatisticsForPredefinedPeriods walks the StatisticsPeriod values, turns each into a
 * DateRange and delegates to GetProjectStatisticsForCustomPeriod, which checks that the app
 * service is reachable before posting. Failures become null or an empty list instead of
 * exceptions. The sync table taken in the constructor supplies the client for the private
 * GET-based loaders.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices.Sync;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public class ProjectStatisticsService : IProjectStatisticsService
    {
        private readonly IMobileServiceSyncTable<CombinedStatistic> _cache;

        private readonly IConnectivityService _connService;

        private readonly IStatisticsCacheService _cacheService;

        private readonly IAppService _appService;

        public ProjectStatisticsService(IAppService appService,
                                        IConnectivityService connService,
                                        IStatisticsCacheService cacheService)
        {
            _appService = appService;
            // appService must already return a service client here, since the sync table is taken
            // from it once and kept for the service's lifetime.
            _cache = appService.GetCorrespondingServiceClient().GetSyncTable<CombinedStatistic>();
            _connService = connService;
            _cacheService = cacheService;
        }

        public async Task<IEnumerable<CombinedStatistic>> GetProjectStatisticsForPredefinedPeriods()
        {
            try
            {
                var result = new List<CombinedStatistic>();
                var predefinedPeriods = Enum.GetValues(typeof(StatisticsPeriod));

                // Enum.GetValues lists one entry per named member, so Distinct keeps members that
                // share a value from being requested twice; periods are fetched one after another.
                foreach (StatisticsPeriod period in predefinedPeriods.Cast<StatisticsPeriod>().Distinct())
                {
                    // With CustomPeriod and All excluded, the result holds the remaining periods
                    // minus any whose request produced null.
                    if (period == StatisticsPeriod.CustomPeriod || period == StatisticsPeriod.All)
                    {
                        continue;
                    }

                    var dateRange = period.ToDateRange();
                    var currentPeriodStatistic = await GetProjectStatisticsForCustomPeriod(dateRange);
                    if (currentPeriodStatistic != null)
                    {
                        result.Add(currentPeriodStatistic);
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                Logger.LogError("Exception in ProjectStatisticsService GetProjectStatisticsForPredefinedPeriods ", ex);
                return new List<CombinedStatistic>();
            }
        }

        public async Task<CombinedStatistic> GetProjectStatisticsForCustomPeriod(DateRange dateRange)
        {
            try
            {
                var isAppServiceReachable = await _connService.IsAppServiceReachable();

                if (isAppServiceReachable)
                {
                    // Dates are written month/day/year with literal slashes, then the current
                    // culture's long time pattern from {3:T}, so the time text varies with device
                    // culture; a null date formats as empty pieces.
                    var json = "{\"startDate\":\"" + string.Format("{0:MM}/{1:dd}/{2:yyyy} {3:T}", dateRange.StartDate, dateRange.StartDate, dateRange.StartDate, dateRange.StartDate) + "\",\"endDate\":\"" + string.Format("{0:MM}/{1:dd}/{2:yyyy} {3:T}", dateRange.EndDate, dateRange.EndDate, dateRange.EndDate, dateRange.EndDate) + "\"}";
                    var analyticsResult = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<string, ProjectStatistics>("Dashboard/projectstatistics", json, HttpMethod.Post);

                    if (analyticsResult != null)
                    {
                        var statistic = new CombinedStatistic
                        {
                            DateRangeEndDate = dateRange.EndDate,
                            DateRangeStartDate = dateRange.StartDate,
                            ChallengeStatistic = analyticsResult.ChallengeProjectStatistics,
                            DeliverProjectStatistic = analyticsResult.DeliverProjectStatistics,
                            IterateProjectStatistic = analyticsResult.IterateProjectStatistics
                        };
                        return statistic;
                    }

                    // Null here means the server returned no statistics; null is also returned
                    // when the service is unreachable or the request throws.
                    return null;
                }
                Logger.Log("Unable to load analytics from server. App service in not reachable.");
                return null;
            }
            catch (Exception ex)
            {
                Logger.LogError("Exception in ProjectStatisticsService GetProjectStatisticsForCustomPeriod ", ex);
                return null;
            }
        }

        private Task<CombinedStatistic> LoadStatisticForPeriod(StatisticsPeriod period)
        {
            var range = period.ToDateRange();
            // Dates go as query parameters in month.day.year form; a missing date is sent as a
            // null parameter value.
            var parameters = new Dictionary<string, string>
            {
                { "StartDate", range.StartDate?.ToString("MM.dd.yyyy") },
                { "EndDate", range.EndDate?.ToString("MM.dd.yyyy") },
            };

            return _cache.MobileServiceClient.InvokeApiAsync<CombinedStatistic>("tables/dashboard", HttpMethod.Get, parameters);
        }

        private Task<CombinedStatistic> LoadStatisticForCustomPeriod(DateRange dateRange)
        {
            var parameters = new Dictionary<string, string>
            {
                { "StartDate", dateRange.StartDate?.ToString("MM.dd.yyyy") },
                { "EndDate", dateRange.EndDate?.ToString("MM.dd.yyyy") },
            };

            // Same request as LoadStatisticForPeriod, but for a range the caller supplies.
            return _cache.MobileServiceClient.InvokeApiAsync<CombinedStatistic>("tables/dashboard", HttpMethod.Get, parameters);
        }
    }
}
