/*
 * Fetches dashboard analytics (overall, per challenge, per user and per team) and the search lists
 * used to pick a challenge, user or team. The overall call first reads the tenant configuration
 * through the mobile service client and stores its web job URL in webJobUrl. The challenge, user
 * and team calls build authorized GET URLs on that stored base, so an overall call must have
 * completed before them. Each public statistics call first checks that the app service is
 * reachable and returns null when it is not, when the request fails, or when anything throws. The
 * unreachable and exception cases are also logged. The list searches run LINQ filters with paging
 * against mobile service tables.
 */
using Microsoft.WindowsAzure.MobileServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.HttpClient.Interface;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Mentions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.UserActivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public class UserActivityService : IUserActivityService
    {
        IAppService _appService;
        private readonly IStatisticsCacheService _cache;
        private readonly IConnectivityService _connectivityService;
        private readonly IInMemoryCache _inMemoryCache;
        private readonly IHttpClientManager _httpClientManager;
	    private readonly IConfigurationManager _configurationManager;
	    private readonly IUserContext _userContext;
	    /// <summary>
	    /// Base URL of the dashboard web job, written only by GetOverallUserActivity(DateRange,
	    /// bool) from the tenant configuration. The challenge, user and team calls read it as their
	    /// URL prefix. While it is still null it interpolates as an empty string, so those URLs
	    /// start with "/api/...".
	    /// </summary>
	    private string webJobUrl;
 
        public UserActivityService(IAppService appService, IStatisticsCacheService cache, IConnectivityService connectivityService, IHttpClientManager httpClientManager, IConfigurationManager configurationManager, IUserContext userContext, IInMemoryCache inMemoryCache)
        {
            _appService = appService;
            _cache = cache;
            _connectivityService = connectivityService;
            _inMemoryCache = inMemoryCache;
	        _configurationManager = configurationManager;
	        _httpClientManager = httpClientManager;
	        _userContext = userContext;
        }

        public async Task<OverallUserActivityStatistics> GetOverallUserActivity(DateRange dateRange, bool isCustomPeriod = false)
        {
	        try
	        {
		        // The reachability probe runs before any request. An unreachable service skips
		        // straight to the log line below and returns null.
		        if(await _connectivityService.IsAppServiceReachable()){	      
			        // The tenant configuration is requested again on every overall call, so
			        // webJobUrl follows the latest response. A null configuration returns null and
			        // keeps whatever URL was stored before.
			        var tenantConfig = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<TenantConfiguration>("TenantConfig/tenantconfig", HttpMethod.Get, null);
			        if (tenantConfig != null)
			        {
				        webJobUrl = tenantConfig.WebJobUrl;    
			        }
			        else
			        {
				        return null;
			        }
			        
                    // Month, day and year are formatted separately and joined by "%2F", the
                    // URL-encoded slash, so the server receives MM/dd/yyyy with zero padding. A
                    // null start or end date interpolates as empty text and yields just "%2F%2F".
                    var httpResult = await _httpClientManager.GetFromAuthorizeApiAsync<OverallStatisticsModel>($"{webJobUrl}/api/Dashboard/graph/overall?StartDate={dateRange.StartDate:MM}%2F{dateRange.StartDate:dd}%2F{dateRange.StartDate:yyyy}&EndDate={dateRange.EndDate:MM}%2F{dateRange.EndDate:dd}%2F{dateRange.EndDate:yyyy}", _userContext.AccessToken);
			        if (httpResult.IsSuccess && httpResult.Result != null)
			        {
				        var overallStatistics = httpResult.Result;
				        // The date range and isCustomPeriod come from the caller, not the
				        // response. The server supplies only the counts and the activity series.
				        return new OverallUserActivityStatistics
				        {
					        ActiveUsersCount = overallStatistics.ActiveUsersCount,
					        DateRangeEndDate = dateRange.EndDate,
					        DateRangeStartDate = dateRange.StartDate,
					        IsCustomPeriod = isCustomPeriod,
					        TotalContributions = overallStatistics.TotalContributions,
					        TotalUsersCount = overallStatistics.TotalUsersCount,
					        UserActivityStatistic = overallStatistics.UserActivityStatistic
				        };
			        }
			        else
			        {
				        // An unsuccessful or empty HTTP result returns null without logging,
				        // unlike the unreachable and exception paths.
				        return null;
			        }
		        }
		        Logger.Log("Unable to load analytics from server. App service in not reachable.");
		        return null;
	        }
            catch (Exception ex){
                Logger.Log("Unable to load analytics from server. " + ex.Message);
		        return null;
            }
        }

        public Task<OverallUserActivityStatistics> GetOverallUserActivity(StatisticsPeriod period)
        {
	        // The named period is converted to concrete dates by the ToDateRange extension.
	        // isCustomPeriod keeps its default of false.
	        var userRange = period.ToDateRange();
	        return GetOverallUserActivity(userRange);
        }

        public async Task PullOveralUserActivity()
        {
            // The four standard periods are fetched in parallel and their results are discarded.
            // Each call also refreshes webJobUrl, and each one catches its own errors.
            await Task.WhenAll(new List<Task>
            {
	            GetOverallUserActivity(StatisticsPeriod.Yesterday),
	            GetOverallUserActivity(StatisticsPeriod.Last7Days),
	            GetOverallUserActivity(StatisticsPeriod.Last30Days),
	            GetOverallUserActivity(StatisticsPeriod.Last365Days)
            });
        }

        public async Task<UserActivityByChallengeStatistics> GetUserStatisticsByChallenge(string challengeId)
        {

	        try
	        {
		        if(await _connectivityService.IsAppServiceReachable()){
			        // This call depends on webJobUrl having been set by an earlier overall call.
			        // The challengeId is inserted into the path as given.
			        var httpResult = await _httpClientManager.GetFromAuthorizeApiAsync<ChallengeStatisticsModel>($"{webJobUrl}/api/Dashboard/graph/challenge/{challengeId}", _userContext.AccessToken);
			        if (httpResult.IsSuccess && httpResult.Result != null)
			        {
				        var challengeStat = httpResult.Result;
				        // The nested initializers without "new" set properties on the phase
				        // objects that UserActivityByChallengeStatistics already holds. Only the
				        // source phases are guarded with "?.", so a null source
				        // ChallengePhasesModel throws and ends in the catch below.
				        return new UserActivityByChallengeStatistics
				        {
					        ChallengeId = challengeStat.ChallengeId.ToString(),
					        ChallengeName = challengeStat.ChallengeName,
					        UserActivityModels = challengeStat.UserActivityModels,
					        TotalUsersCount = challengeStat.TotalUsersCount,
					        ActiveUsersCount = challengeStat.ActiveUsersCount,
					        TotalContributions = challengeStat.TotalContributions,
					        UserContributions = challengeStat.UserContributions,
					        DateRangeStartDate = challengeStat.StartDate,
					        DateRangeEndDate = challengeStat.EndDate,
					        ClosedDate = challengeStat.ClosedDate,
					        ChallengePhasesModel =
					        {
						        LearnPhase =
						        {
							        StartDate = challengeStat.ChallengePhasesModel.LearnPhase?.StartDate,
							        EndDate = challengeStat.ChallengePhasesModel.LearnPhase?.EndDate,
						        },
						        IdeatePhase =
						        {
							        StartDate = challengeStat.ChallengePhasesModel.IdeatePhase?.StartDate,
							        EndDate = challengeStat.ChallengePhasesModel.IdeatePhase?.EndDate,
						        },
						        VotePhase =
						        {
							        StartDate = challengeStat.ChallengePhasesModel.VotePhase?.StartDate,
							        EndDate = challengeStat.ChallengePhasesModel.VotePhase?.EndDate,
						        },
						        ExperimentPhase =
						        {
							        StartDate = challengeStat.ChallengePhasesModel.ExperimentPhase?.StartDate,
							        EndDate = challengeStat.ChallengePhasesModel.ExperimentPhase?.EndDate,
						        },
					        }
				        };
			        }
			        else
			        {
				        return null;
			        }
		        }
		        Logger.Log("Unable to load analytics from server. App service in not reachable.");
		        return null;
	        }
	        catch (Exception ex){
		        Logger.Log("Unable to load analytics from server. " + ex.Message);
		        return null;
	        }
        }

        private async Task<OverallUserActivityStatistics> GetUserActivityFromApi(DateRange dateRange) {
	        
			// GetTable is used here only to reach its MobileServiceClient. The dates are sent as
			// MM.dd.yyyy with dots, and a null date becomes a null query value.
			var asd = _appService.GetCorrespondingServiceClient().GetTable<OverallUserActivityStatistics>();
	        var dq = new Dictionary<string, string> { { "StartDate", dateRange.StartDate?.ToString("MM.dd.yyyy") }, { "EndDate", dateRange.EndDate?.ToString("MM.dd.yyyy") } };
            var rr = await asd.MobileServiceClient.InvokeApiAsync<OverallUserActivityStatistics>("tables/useractivity", HttpMethod.Get, dq);
		    // The returned object is stamped with the requested range. A null response would throw
		    // here, and this helper has no catch.
		    rr.DateRangeStartDate = dateRange.StartDate;
		    rr.DateRangeEndDate = dateRange.EndDate;
            return rr;
        }

		private async Task<UserActivityByUserStatistics> GetUserActivityByUserFromApi(UserActivityUserRangeModel dateRange)
		{
			var asd = _appService.GetCorrespondingServiceClient().GetTable<UserActivityByUserStatistics>();
			// Same pattern as GetUserActivityFromApi, with UserId added to the query and the
			// user-activity route.
			var dq = new Dictionary<string, string> { { "StartDate", dateRange.StartDate?.ToString("MM.dd.yyyy") }, { "EndDate", dateRange.EndDate?.ToString("MM.dd.yyyy") }, {"UserId",dateRange.UserId } };
			var rr = await asd.MobileServiceClient.InvokeApiAsync<UserActivityByUserStatistics>("tables/useractivity/user", HttpMethod.Get, dq);
			rr.DateRangeStartDate = dateRange.StartDate;
			rr.DateRangeEndDate = dateRange.EndDate;
			return rr;
		}

		private async Task<UserActivityByTeamStatistics> GetUserActivityByTeamFromApi(UserActivityTeamRangeModel dateRange)
		{
			var asd = _appService.GetCorrespondingServiceClient().GetTable<UserActivityByTeamStatistics>();
			// Same pattern again, with GroupId added to the query and the team route.
			var dq = new Dictionary<string, string> { { "StartDate", dateRange.StartDate?.ToString("MM.dd.yyyy") }, { "EndDate", dateRange.EndDate?.ToString("MM.dd.yyyy") }, { "GroupId", dateRange.GroupId } };
			var rr = await asd.MobileServiceClient.InvokeApiAsync<UserActivityByTeamStatistics>("tables/useractivity/team",  HttpMethod.Get, dq);
			rr.DateRangeStartDate = dateRange.StartDate;
			rr.DateRangeEndDate = dateRange.EndDate;
			return rr;
		}
		public Task<List<ChallengesForAnalytics>> GetChallengeList(string searchKey, int skip, int take)
		{
			// Both the key and the Name column are lowercased so the match ignores case. A null
			// searchKey throws before any query is sent.
			searchKey = searchKey.ToLowerInvariant();

			// The table query is built as LINQ and sent to the service, which does the filtering
			// and paging. For example, skip 20 with take 10 yields matches 21 to 30.
			return _appService.GetCorrespondingServiceClient().GetTable<ChallengesForAnalytics>().Where(x => x.Name.ToLower().Contains(searchKey))
					.Skip(skip).Take(take).ToListAsync();
		}


		public Task<List<UsersForAnalytics>> GetUserList(string searchKey, int skip, int take)
		{
			searchKey = searchKey.ToLowerInvariant();
		    // Runs of two or more whitespace characters collapse to one space, so "ann   lee"
		    // becomes "ann lee". Leading and trailing spaces stay as they are.
		    var trimmedSearchKey = Regex.Replace(searchKey, @"\s{2,}", " ");
			// Either name order matches, so "lee ann" finds the same user as "ann lee".
			return _appService.GetCorrespondingServiceClient().GetTable<UsersForAnalytics>()
					.Where(x => (x.FirstName.ToLower() + " " + x.LastName.ToLower()).Contains(trimmedSearchKey)
                                || (x.LastName.ToLower() + " " + x.FirstName.ToLower()).Contains(trimmedSearchKey))
					.Skip(skip).Take(take).ToListAsync();
		}

		public Task<List<TeamsForAnalytics>> GetGroupList(string searchKey, int skip, int take)
		{
			searchKey = searchKey.ToLowerInvariant();

			return _appService.GetCorrespondingServiceClient().GetTable<TeamsForAnalytics>().Where(x => x.Name.ToLower().Contains(searchKey))
					.Skip(skip).Take(take).ToListAsync();
		}

		public Task<UserActivityByUserStatistics> GetUserActivityPerUser(StatisticsPeriod period, string userId)
		{
			// The period becomes a dated range that carries the userId, then goes through the
			// range overload below.
			var dateRange = period.ToUserRange(userId);
			return GetUserActivityPerUser(dateRange);
		}

		public Task<UserActivityByTeamStatistics> GetUserActivityPerTeam(StatisticsPeriod period, string groupId)
		{
			// Same as the user overload, with the range carrying the groupId instead.
			var dateRange = period.ToTeamRange(groupId);
			return GetUserActivityPerTeam(dateRange);
		}

		public async Task<UserActivityByUserStatistics> GetUserActivityPerUser(UserActivityUserRangeModel range)
		{
			try
			{
				if (await _connectivityService.IsAppServiceReachable())
				{

					// The server result is returned as-is with no remapping, unlike the team call
					// below.
					var httpResult = await _httpClientManager.GetFromAuthorizeApiAsync<UserActivityByUserStatistics>($"{webJobUrl}/api/Dashboard/graph/team?UserId={range.UserId}&StartDate={range.StartDate:MM}%2F{range.StartDate:dd}%2F{range.StartDate:yyyy}&EndDate={range.EndDate:MM}%2F{range.EndDate:dd}%2F{range.EndDate:yyyy}", _userContext.AccessToken);
					if (httpResult.IsSuccess && httpResult.Result != null)
					{
						return httpResult.Result;
					}
					else
					{
						return null;
					}
				}
				Logger.Log("Unable to load analytics from server. App service in not reachable.");
				return null;
			}
			catch (Exception ex)
			{
				Logger.Log("Unable to load analytics from server. " + ex.Message);
				return null;
			}
		}

		public async Task<UserActivityByTeamStatistics> GetUserActivityPerTeam(UserActivityTeamRangeModel range)
		{
			try
			{
				if (await _connectivityService.IsAppServiceReachable())
				{

					// The response is read as TeamStatisticsModel and mapped to
					// UserActivityByTeamStatistics afterwards.
					var httpResult = await _httpClientManager.GetFromAuthorizeApiAsync<TeamStatisticsModel>($"{webJobUrl}/api/Dashboard/graph/team?GroupId={range.GroupId}&StartDate={range.StartDate:MM}%2F{range.StartDate:dd}%2F{range.StartDate:yyyy}&EndDate={range.EndDate:MM}%2F{range.EndDate:dd}%2F{range.EndDate:yyyy}", _userContext.AccessToken);
					if (httpResult.IsSuccess && httpResult.Result != null)
					{
						// GroupId and the dates are copied from the request range. The server's
						// UserContributions becomes ContributionsPerUser.
						return new UserActivityByTeamStatistics
						{
							TotalContributions = httpResult.Result.TotalContributions,
							UserActivityTeamStatistic = httpResult.Result.UserActivityTeamStatistic,
							ActiveUsersCount = httpResult.Result.ActiveUsersCount,
							TotalUsersCount = httpResult.Result.TotalUsersCount,
							ContributionsPerUser = httpResult.Result.UserContributions,
							GroupId = range.GroupId,
							DateRangeStartDate = range.StartDate,
							DateRangeEndDate = range.EndDate
						};
					}
					else
					{
						return null;
					}
				}
				Logger.Log("Unable to load analytics from server. App service in not reachable.");
				return null;
			}
			catch (Exception ex)
			{
				Logger.Log("Unable to load analytics from server. " + ex.Message);
				return null;
			}
		}
	}
}
