/*
 * Loads a user's profile statistics from the mobile service and offers two display helpers: a
 * check for three named roles and an English plural suffix.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public class UserProfileInfoService : IUserProfileInfoService
    {
        private readonly IAppService _appService;
        private readonly IUserContext _userContext;

        public UserProfileInfoService(
            IAppService appService,
            IUserContext userContext)
        {
            _appService = appService;
            _userContext = userContext;
        }

        public async Task<UserProfileStatisticsModel> GetUserProfileInfo(string userId, CancellationToken cancellationToken)
        {
            var result = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<UserProfileStatisticsModel>(
                "/tables/GetUserStatistics",
                HttpMethod.Get,
                new Dictionary<string, string> { { "userId", userId } },
                cancellationToken);
            // IsCurrentUser is decided on the device by comparing the requested id with the
            // signed-in UID. A null response throws here, and nothing catches it.
            result.IsCurrentUser = userId == _userContext.UID;
            return result;
        }

        public bool IsUserRole_VP_Director_Co_Pilot(List<string> roles)
        {
            // Matching is exact and case-sensitive, so any one of the three role names is enough.
            return roles.Contains("VPofInnovations") || roles.Contains("InnovationsDirector") ||
                   roles.Contains("CoPilot");
        }

        public string ApplyPluralization(int value, string template)
        {
            // Any value other than 1 gets an "s", including 0 and negatives: 2 with "idea" gives
            // "ideas", while 1 gives "idea".
            return value != 1 ? String.Concat(template, "s") : template;
        }
    }
}
