/*
 * Wraps user profile requests to the mobile service: hover info for one user, paged user and group
 * searches, and uploading or deleting a profile cover image. The lookup and search methods run
 * only when the device is online and the app service answers. Otherwise, and on HTTP or
 * cancellation errors, they return null, logging the errors. The upload skips the service client
 * and posts a multipart form with its own HttpClient and headers to the configured mobile service
 * base URL.
 */
using Plugin.Connectivity.Abstractions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Mentions;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public class UserProfileService : IUserProfileService
    {
		private const int MaxContainsCount = 50;
		private readonly IAppService _appService; 
		private readonly IConnectivityService _connectivityService;
        private readonly IUserContext _userContext;
        private readonly IConfigurationManager _configurationManager;

        public UserProfileService(IAppService appService, IConnectivityService connectivityService, IUserContext userContext, IConfigurationManager configurationManager)
        {
			_appService = appService;
		    _connectivityService = connectivityService;
            _userContext = userContext;
            _configurationManager = configurationManager;
        }

        public async Task<UserHoverInfoModel> GetUserInfoAsync(string id)
        {
            // The internet flag is checked first, so the reachability probe is skipped when
            // offline.
            if (_connectivityService.IsConnectedToInternet && await _connectivityService.IsAppServiceReachable())
            {
                try
                {
                    var userModel = new UserHoverInfoModel();

                    // A non-GUID id throws FormatException, and a null id throws
                    // ArgumentNullException. Neither is in the catch list below, so both reach the
                    // caller.
                    var guid = new Guid(id);

                    // The GUID is sent both in the route and as the POST body.
                    var ureturnedInfo = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<Guid, UserHoverInfoModel>($"UserProfile/userhoverinfo/{guid}", guid, System.Net.Http.HttpMethod.Post, null);
                    if (ureturnedInfo != null)
                    {
                        // UserId is set to the caller's original string, not the parsed GUID's
                        // formatting.
                        ureturnedInfo.UserId = id;
                        return ureturnedInfo;

                    }
                    return null;

                }
                catch (HttpRequestException ex)
                {
                    Logger.LogError(ex.Message);
                    return null;
                }
                catch (TaskCanceledException ex)
                {
                    Logger.LogError(ex.Message);
                    return null;
                }
            }

            return null;
        }

        public async Task<PagedListResultModel<DashboardUserInListModel>> GetAllUserProfilesAsync(UserSearchFilter filter)
        {
            if (_connectivityService.IsConnectedToInternet && await _connectivityService.IsAppServiceReachable())
            {
                try
                {

                    // The whole filter is posted as the body, and the page model comes back as the
                    // service sent it.
                    var returnedGroupPage = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<UserSearchFilter, PagedListResultModel<DashboardUserInListModel>>("UserProfile/userlistsearch", filter, System.Net.Http.HttpMethod.Post, null);

                    if (returnedGroupPage != null)
                    {
                        return returnedGroupPage;

                    }
                    return null;

                }
                catch (HttpRequestException ex)
                {
                    Logger.LogError(ex.Message);
                    return null;
                }
                catch (TaskCanceledException ex)
                {
                    Logger.LogError(ex.Message);
                    return null;
                }
            }

            return null;
        }

        public async Task<PagedListResultModel<TeamsForAnalytics>> GetAllGroupsAsync(GroupPageFilter filter)
        {
	        if (_connectivityService.IsConnectedToInternet && await _connectivityService.IsAppServiceReachable())
	        {
		        try
		        {

			        // Same pattern as the user search, posting the group filter to the groups
			        // route.
			        var returnedGroupPage = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<GroupPageFilter, PagedListResultModel<TeamsForAnalytics>>("UserProfile/groups", filter, System.Net.Http.HttpMethod.Post, null);

			        if (returnedGroupPage != null)
			        {
				        return returnedGroupPage;

                     }
			        return null;

				}
		        catch (HttpRequestException ex)
		        {
			        Logger.LogError(ex.Message);
			        return null;
		        }
		        catch (TaskCanceledException ex)
		        {
			        Logger.LogError(ex.Message);
			        return null;
		        }
	        }

	        return null;
        }

	    public async Task UpdateUserProfileImage(string uid, string fileName, string filePath, string fileData)
	    {
            // The usings dispose in reverse order: response, client, file stream, then form. A
            // missing file throws from OpenRead before any request is sent.
            using (var form = new MultipartFormDataContent())
            using (var fs = System.IO.File.OpenRead(filePath))
            using (var httpClient = new System.Net.Http.HttpClient())
            {
            form.Add(new StreamContent(fs), "file", fileName);
            var accessToken = this._userContext.AccessToken;
            // The headers go on this private client instance only, so they never reach the shared
            // service client.
            httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + accessToken);
            httpClient.DefaultRequestHeaders.Add("Secret-Authorization", Convert.ToBase64String(Encoding.UTF8.GetBytes("MOBILE_SECRET_PLACEHOLDER")));
            // This is the protocol version header that Azure Mobile Apps servers expect. It is
            // added by hand because this request does not pass through the service client.
            httpClient.DefaultRequestHeaders.Add("ZUMO-API-VERSION", "2.0.0");
            using (var response = await httpClient.PostAsync($"{_configurationManager.ServerContext.Current.MobileService}/api/UserFile/addcover", form))
            {
                // A non-success status throws HttpRequestException to the caller, since this
                // method has no catch.
                response.EnsureSuccessStatusCode();
            }
            }
		}

	    public async Task DeleteUserProfileImage(string uid)
	    {
		    // uid must parse as a GUID or the call throws before sending. The boolean the server
		    // returns is discarded.
		    await _appService.GetCorrespondingServiceClient().InvokeApiAsync<Guid, bool>($"UserFile/deletecover/{uid}", new Guid(uid), HttpMethod.Post, null);
	    }
    }
}
