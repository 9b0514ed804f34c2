/*
 * Wraps the Achievement endpoints of the app service client. Each method first checks that the
 * device is online and the app service is reachable, and only then sends a request through the
 * client returned by GetCorrespondingServiceClient. Read methods start from an empty model or list
 * and replace it only with a non-null response, so callers get an empty value instead of null when
 * offline or when the server returns nothing. The class holds no state beyond its two injected
 * services, so its methods can be called in any order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Achievements;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using System.Net.Http;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Implementation
{
    public class AchievementService : IAchievementService
    {
        private readonly IConnectivityService _connectivityService;
        private readonly IAppService _appService;

        public AchievementService(IConnectivityService connectivityService, IAppService appService)
        {
            _connectivityService = connectivityService;
            _appService = appService;
        }

        /// <summary>
        /// Tells the server to stop showing achievement popups. When offline or unreachable it
        /// returns without sending anything, and the caller sees no error. The reachability probe
        /// is awaited before the internet flag is read.
        /// </summary>
        public async Task DisablePopup()
        {
            if (await _connectivityService.IsAppServiceReachable() && _connectivityService.IsConnectedToInternet)
            {
                await _appService.GetCorrespondingServiceClient()
                    .InvokeApiAsync<Task, Task>("Achievement/disablepopup", null);
            }
        }

        /// <summary>
        /// Counterpart of DisablePopup with the same guard. Exceptions from the request itself are
        /// not caught here and reach the caller.
        /// </summary>
        public async Task EnablePopup()
        {
            if (await _connectivityService.IsAppServiceReachable() && _connectivityService.IsConnectedToInternet)
            {
                await _appService.GetCorrespondingServiceClient()
                    .InvokeApiAsync<Task, Task>("Achievement/enablepopup", null);
            }
        }

        public async Task<AchievementsSettingModel> GetAchievementSettings()
        {
            var achievementsDetails = new AchievementsSettingModel();

            // The internet flag is read first, so when offline the && short-circuits and the
            // asynchronous reachability probe is never awaited.
            if (_connectivityService.IsConnectedToInternet && await _connectivityService.IsAppServiceReachable())
            {
                var result = await _appService.GetCorrespondingServiceClient()
                    .InvokeApiAsync<AchievementsSettingModel>("Achievement/settings", HttpMethod.Get,
                        null);

                // A null response keeps the default-constructed model, so this method never
                // returns null to the caller.
                if (result != null)
                {
                    achievementsDetails = result;
                }
            }
            return achievementsDetails;
        }

        public async Task<List<AchievementModel>> GetEarnedAchievement()
        {
            var earnedAchievements = new List<AchievementModel>();

            if (_connectivityService.IsConnectedToInternet && await _connectivityService.IsAppServiceReachable())
            {
                var result = await _appService.GetCorrespondingServiceClient()
                 .InvokeApiAsync<List<AchievementModel>>("Achievement/earned/list", HttpMethod.Get, null);

                if (result != null)
                {
                    earnedAchievements = result;
                }
            }

            return earnedAchievements;
        }

        /// <summary>
        /// Same guard and fallback as GetEarnedAchievement, against the missing-list endpoint. For
        /// example, when offline it returns a new empty list.
        /// </summary>
        public async Task<List<AchievementModel>> GetMissingAchievement()
        {
            var missingAchievements = new List<AchievementModel>();

            if (_connectivityService.IsConnectedToInternet && await _connectivityService.IsAppServiceReachable())
            {
                var result = await _appService.GetCorrespondingServiceClient()
                .InvokeApiAsync<List<AchievementModel>>("Achievement/missing/list", HttpMethod.Get, null);

                if (result != null)
                {
                    missingAchievements = result;
                }
            }

            return missingAchievements;
        }

        public async Task SetViewedBadges(Badges badgeId)
        {
            if (await _connectivityService.IsAppServiceReachable() && _connectivityService.IsConnectedToInternet)
            {
                // The badge value goes into both the route and the request body.
                await _appService.GetCorrespondingServiceClient()
                    .InvokeApiAsync<Badges, Task>($"Achievement/missing/setviewed/{badgeId}", badgeId);
            }
        }

        public async Task<LeadersBoardModel> GetLeadersBoardList(PagingModel filter)
        {
            // The connectivity result is computed once, up front. The reachability probe is
            // awaited before the internet flag is read.
            var isOnlineAndReachable = await _connectivityService.IsAppServiceReachable() && _connectivityService.IsConnectedToInternet;
            var leadersBoard = new LeadersBoardModel();

            if (isOnlineAndReachable)
            {
                // Unlike the other methods here, a failed request is logged and swallowed, and the
                // empty LeadersBoardModel is returned instead.
                try
                {
                    var path = "Achievement/leadersboard/list";

                    // The PagingModel filter is posted as the request body.
                    var result = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<PagingModel, LeadersBoardModel>(path ?? "", filter);
                    if (result != null)
                    {
                        leadersBoard = result;
                    }
                }
                catch (System.Exception ex)
                {
                    Logger.LogError(ex, "GetLeadersBoardList");
                }
            }

            return leadersBoard;
        }
    }
}
