/*
 * Reads, creates, edits and deletes comments on ideas or suggestions by calling the app service
 * directly, with no local cache. The challenge phase selects the comment family: Learn maps to the
 * SuggestionComment endpoints and models, and every other phase maps to the IdeaComment ones. Each
 * method first checks internet connectivity and app service reachability. When either check fails,
 * reads return an empty result, adding returns an empty Guid, and deleting or updating does
 * nothing, all without raising an error. Failures while adding are logged and swallowed, while
 * delete and update log the error and rethrow it.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Comments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using System;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    internal class ChallengeCommentService : IChallengeCommentService
    {
        private readonly IAppService _appService;
        private readonly IUserContext _userContext;
        private readonly IConnectivityService _connectivityService;

        public ChallengeCommentService(IAppService appService, IUserContext userContext, IConnectivityService connectivityService)
        {
            _appService = appService;
            _connectivityService = connectivityService;
            _userContext = userContext;
        }

        /// <summary>
        /// Fetches the top-level comments of an idea or suggestion from the level1 route. If the
        /// service is offline or unreachable, or the response is null, the freshly created result
        /// is returned untouched. Exceptions from the call itself are not caught here.
        /// </summary>
        public async Task<VirtualizationResult<GenericCommentDetails>> GetFirstLevelComments(ChallengePhases phase, string ideaOrSuggestionId, int startOn = 0, int takeCount = 10, bool pullFromServerBefore = false)
        {
            var detailsList = new VirtualizationResult<GenericCommentDetails>();

            if (_connectivityService.IsConnectedToInternet && await _connectivityService.IsAppServiceReachable())
            {
                // The path prefix and the response type must agree: Learn pairs SuggestionComment/
                // with SuggestionCommentDetails, and other phases pair IdeaComment/ with
                // IdeaCommentDetails.
                var uri = phase == ChallengePhases.Learn ? "SuggestionComment/" : "IdeaComment/";
                if (phase == ChallengePhases.Learn)
                {
                    var data = await _appService.GetCorrespondingServiceClient()
                        .InvokeApiAsync<VirtualizationResult<SuggestionCommentDetails>>($"{uri}{ideaOrSuggestionId}/level1", System.Net.Http.HttpMethod.Get);
                    if (data != null)
                    {
                        // Only Items and HasNext are copied into the generic result.
                        detailsList.Items = data.Items;
                        detailsList.HasNext = data.HasNext;

                        return detailsList;
                    }
                }
                else
                {
                    var data = await _appService.GetCorrespondingServiceClient()
                        .InvokeApiAsync<VirtualizationResult<IdeaCommentDetails>>($"{uri}{ideaOrSuggestionId}/level1", System.Net.Http.HttpMethod.Get);
                    if (data != null)
                    {
                        detailsList.Items = data.Items;
                        detailsList.HasNext = data.HasNext;

                        return detailsList;
                    }
                }
            }

            return detailsList;
        }

        /// <summary>
        /// Follows the same flow as the first-level read, but is keyed by the parent comment id and
        /// uses the level2 route to fetch replies.
        /// </summary>
        public async Task<VirtualizationResult<GenericCommentDetails>> GetSubcommentsAsync(ChallengePhases phase, string parentId, int startOn = 0, int takeCount = 10, bool pullFromServerBefore = false)
        {
            var detailsList = new VirtualizationResult<GenericCommentDetails>();

            if (_connectivityService.IsConnectedToInternet && await _connectivityService.IsAppServiceReachable())
            {
                var uri = phase == ChallengePhases.Learn ? "SuggestionComment/" : "IdeaComment/";

                if (phase == ChallengePhases.Learn)
                {
                    var data = await _appService.GetCorrespondingServiceClient()
                        .InvokeApiAsync<VirtualizationResult<SuggestionCommentDetails>>($"{uri}{parentId}/level2", System.Net.Http.HttpMethod.Get);
                    if (data != null)
                    {
                        detailsList.Items = data.Items;
                        detailsList.HasNext = data.HasNext;

                        return detailsList;
                    }
                }
                else
                {
                    var data = await _appService.GetCorrespondingServiceClient()
                        .InvokeApiAsync<VirtualizationResult<IdeaCommentDetails>>($"{uri}{parentId}/level2",
                            System.Net.Http.HttpMethod.Get);
                    if (data != null)
                    {
                        detailsList.Items = data.Items;
                        detailsList.HasNext = data.HasNext;

                        return detailsList;
                    }
                }
            }

            return detailsList;
        }

        /// <summary>
        /// The item must be the phase's concrete type: SuggestionCommentDetails for Learn,
        /// IdeaCommentDetails otherwise. Any other type makes the as-cast yield null, and the
        /// resulting exception is logged and turned into an empty Guid.
        /// </summary>
        public async Task<Guid> AddNewItemAsync(GenericCommentDetails item, ChallengePhases phase, string ideaOrSuggestionId)
        {
            if (_connectivityService.IsConnectedToInternet && await _connectivityService.IsAppServiceReachable())
            {
                try
                {
                    var uri = phase == ChallengePhases.Learn ? "SuggestionComment/" : "IdeaComment/";
                    if (phase == ChallengePhases.Learn)
                    {
                        var model = new SuggestionCommentModel
                        {
                            SuggestionId = (item as SuggestionCommentDetails).SuggestionId,
                            Message = item.Message,
                        };

                        // ParentId is copied only for replies; a top-level comment leaves the
                        // model's default value.
                        if (item.ParentId != null)
                        {
                            model.ParentId = item.ParentId;
                        }

                        // The POST returns the server's Guid for the new comment, which is passed
                        // straight back to the caller.
                        return await _appService.GetCorrespondingServiceClient()
                            .InvokeApiAsync<SuggestionCommentModel, Guid>(uri, model, System.Net.Http.HttpMethod.Post);
                    }
                    else
                    {
                        var model = new IdeaCommentModel
                        {
                            IdeaId = (item as IdeaCommentDetails).IdeaId,
                            Message = item.Message,
                        };

                        if (item.ParentId != null)
                        {
                            model.ParentId = item.ParentId;
                        }

                        return await _appService.GetCorrespondingServiceClient()
                            .InvokeApiAsync<IdeaCommentModel, Guid>(uri, model, System.Net.Http.HttpMethod.Post);
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e.Message);
                }
            }

            // Guid.Empty means nothing was added, either because the service was unreachable or
            // because the call failed.
            return default;
        }

        public async Task DeleteItemAsync(string commentId, ChallengePhases phase)
        {
            if (_connectivityService.IsConnectedToInternet && await _connectivityService.IsAppServiceReachable())
            {
                try
                {
                    // commentId must be a Guid string, because new Guid throws a FormatException
                    // otherwise; that exception is logged and rethrown like server errors. For
                    // Learn, for example, the route is SuggestionComment/delete/ followed by the
                    // parsed Guid, and the same Guid is also sent as the request body.
                    var uri = phase == ChallengePhases.Learn ?
                        $"SuggestionComment/delete/{new Guid(commentId)}" :
                        $"IdeaComment/delete/{new Guid(commentId)}";

                    await _appService.GetCorrespondingServiceClient()
                        .InvokeApiAsync<Guid ,Task>(uri, new Guid(commentId), System.Net.Http.HttpMethod.Post);
                    return;
                }
                catch (Exception e)
                {
                    Logger.LogError(e.Message);
                    throw;
                }
            }

            // Reached only when offline or unreachable; the comment stays in place and no error is
            // raised.
            return;
        }

        public async Task UpdateItemAsync(GenericCommentDetails item, ChallengePhases phase)
        {
            if (_connectivityService.IsConnectedToInternet && await _connectivityService.IsAppServiceReachable())
            {
                try
                {
                    // The update is a PUT to the collection route itself. The body identifies the
                    // comment by Id, and only Message is sent as the new content.
                    var uri = phase == ChallengePhases.Learn ? $"SuggestionComment" : $"IdeaComment";

                    var model = new UpdateEntityCommentModel
                    {
                        Id = item.Id,
                        Message = item.Message,
                    };

                    var result = await _appService.GetCorrespondingServiceClient()
                        .InvokeApiAsync<UpdateEntityCommentModel, Task>(uri, model, System.Net.Http.HttpMethod.Put);

                    if (result != null)
                        return;
                }
                catch (Exception e)
                {
                    // Errors are logged and then rethrown, so callers see update failures, unlike
                    // in AddNewItemAsync.
                    Logger.LogError(e.Message);
                    throw;
                }
            }

            return;
        }
    }
}
