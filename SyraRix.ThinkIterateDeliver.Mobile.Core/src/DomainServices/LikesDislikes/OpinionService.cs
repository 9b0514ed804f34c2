/*
 * Posts a like or dislike for an item to the mobile service, choosing the route from the item's
 * runtime type. SendLike and SendDislike both pass to SendOpinion, which does nothing when the app
 * service is unreachable. The request goes through the HTTP client manager with the current user's
 * access token, the configured mobile service base address, and the item's id as the body.
 */
using System;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.HttpClient.Interface;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Suggestion;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using Comments = SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Comments;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.LikesDislikes
{
    public class OpinionService : IOpinionService
    {
        private const int MaxContainsCount = 50;
        private readonly IConnectivityService _connectivityService;
        private readonly IUserContext _userContext;
        private readonly IAppService _appService;
        private readonly IConfigurationManager _configurationManager;
        private readonly IHttpClientManager _httpClientManager;

        public OpinionService(IAppService appService, IConnectivityService connectivityService, IUserContext userContext, IConfigurationManager configrationManager, IHttpClientManager httpClientManager)
        {
            _connectivityService = connectivityService;
            _appService = appService;
            _userContext = userContext;
            _configurationManager = configrationManager;
            _httpClientManager = httpClientManager;
        }

        public Task SendLike(IHasOpinions item)
        {
            return SendOpinion(item, UserOpinionType.Like);
        }

        public Task SendDislike(IHasOpinions item)
        {
            return SendOpinion(item, UserOpinionType.Dislike);
        }

        /// <summary>
        /// Four concrete types are matched in order: suggestion, idea, suggestion comment and idea
        /// comment, each with its own like and dislike routes. For an idea with id X and type
        /// Dislike, the path becomes /api/Idea/X/dislike.
        /// </summary>
        private async Task SendOpinion(IHasOpinions item, UserOpinionType type)
        {
            // Only reachability is checked; the internet flag is not consulted here.
            if(await _connectivityService.IsAppServiceReachable())
            {
                string apiPath = string.Empty;
                if (item is SuggestionDetails)
                {
                    apiPath = type == UserOpinionType.Like 
                       ? string.Format("/api/Suggestion/{0}/like", item.Id)
                       : string.Format("/api/Suggestion/{0}/dislike", item.Id);
                }
                else if (item is IdeaExtendedDetails)
                {
                    apiPath = type == UserOpinionType.Like
                       ? string.Format("/api/Idea/{0}/like", item.Id)
                       : string.Format("/api/Idea/{0}/dislike", item.Id);
                }
                else if (item is Comments.SuggestionCommentDetails)
                {
                    apiPath = type == UserOpinionType.Like
                       ? string.Format("/api/SuggestionComment/{0}/like", item.Id)
                       : string.Format("/api/SuggestionComment/{0}/dislike", item.Id);
                }
                else if (item is Comments.IdeaCommentDetails)
                {
                    apiPath = type == UserOpinionType.Like
                       ? string.Format("/api/IdeaComment/{0}/like", item.Id)
                       : string.Format("/api/IdeaComment/{0}/dislike", item.Id);
                }

                // The base address is read from the current server context at call time, so a
                // change of server context applies to the next opinion sent.
                await _httpClientManager.PostToAuthorizeApiAsync<Guid, Task>(
                    _configurationManager.ServerContext.Current.MobileService + apiPath, 
                    _userContext.AccessToken, 
                    item.Id);
            }
        }
    }
}
