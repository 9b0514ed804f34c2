/*
 * Fetches the category groups used for filtering from the app service. It returns an empty list
 * when offline, when the service is unreachable, or when the server sends nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Categories;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using System.Net.Http;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Implementation
{
    public class ChallengeCategoryService : IChallengeCategoryService
    {
        private readonly IAppService _appService;
        private readonly IConnectivityService _connectivityService;

        public short CountCategotyGroups { get; set; }

        public ChallengeCategoryService(
            IAppService appService,
            IConnectivityService connectivityService)
        {
            _appService = appService;
            _connectivityService = connectivityService;
        }

        /// <summary>
        /// Delegates straight to LoadCategoryGroups, so every call goes to the server whenever the
        /// device is connected, whatever pullFromServer is set to.
        /// </summary>
        public async Task<List<CategoryGroup>> GetAllCategoryGroups(bool pullFromServer = false)
        {
            return await LoadCategoryGroups();
        }

        public async Task<List<CategoryGroup>> LoadCategoryGroups()
        {
            var groupList = new List<CategoryGroup>();

            // The internet flag short-circuits the check, so the async reachability probe is
            // awaited only when online. Request exceptions are not caught and reach the caller.
            if (_connectivityService.IsConnectedToInternet && await _connectivityService.IsAppServiceReachable())
            {
                var result = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<List<CategoryGroup>>("Category/filterlist", HttpMethod.Get, null);
                if (result != null)
                {
                    groupList = result;
                }
            }

            return groupList;
        }
    }
}
