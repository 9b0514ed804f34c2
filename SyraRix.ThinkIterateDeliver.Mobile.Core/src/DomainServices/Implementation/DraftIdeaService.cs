/*
 * Performs list, read, create, update, delete and publish operations for draft ideas through the
 * app service client, each guarded by a connectivity check. Most methods return null when offline
 * or after a logged failure. GetDraftIdeas instead returns an empty VirtualizationResult when
 * offline or when the server returns no items, and returns null only when the request throws.
 * DeleteItemAsync and PublishItemAsync check only that the app service is reachable, and they let
 * exceptions reach the caller.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Implementation
{
    public class DraftIdeaService : IDraftIdeaService
    {
        private readonly IAppService _appService;
        private readonly IConnectivityService _connectivityService;

        public DraftIdeaService(IAppService appService, IConnectivityService connectivityService)
        {
            _appService = appService;
            _connectivityService = connectivityService;
        }

        public async Task<VirtualizationResult<DraftIdeaListItemModel>> GetDraftIdeas(string userId, int take, int skip, bool pullFromServer, string searchKey = "")
        {
            var challengeIdeasList = new VirtualizationResult<DraftIdeaListItemModel>();
            // Paging values and the search text travel together in one filter model posted as the
            // body. For example, skip 20 with take 10 requests items 21 to 30.
            var requestMode = new DraftIdeasFilterModel
            {
                Skip = skip,
                Take = take,
                SearchQuery = searchKey
            };
            if (_connectivityService.IsConnectedToInternet && await _connectivityService.IsAppServiceReachable())
            {
                try
                {
                    var result = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<DraftIdeasFilterModel, VirtualizationResult<DraftIdeaListItemModel>>("DraftIdeas/list", requestMode, HttpMethod.Post, null);
                    // A response without an Items collection is treated like no response, so the
                    // empty default result is returned.
                    if (result?.Items != null)
                    {
                        challengeIdeasList = result;
                        return challengeIdeasList;
                    }
                }
                catch (Exception ex)
                {
                    // A failed request returns null, which differs from the empty result returned
                    // when offline.
                    Logger.LogError(ex.Message);
                    return null;
                }
            }

            return challengeIdeasList;
        }

        public async Task<DraftIdeaListItemModel> UpdateItemAsync(DraftIdeaListItemModel idea)
        {
            if (_connectivityService.IsConnectedToInternet && await _connectivityService.IsAppServiceReachable())
            {
                try
                {
                    // The list item is mapped to a full DraftIdeaModel: CoverUrl becomes ImgUrl,
                    // tags are sent as an empty list, and RowVersion is passed through with the
                    // update.
                    var result = new DraftIdeaModel
                    {
                        Id = idea.Id,
                        Description = idea.Description,
                        Title = idea.Title,
                        ImgUrl = idea.CoverUrl,
                        Tags = new System.Collections.Generic.List<IdNamePairModel>(),
                        RowVersion = idea.RowVersion
                    };

                    var retVal = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<DraftIdeaModel, DraftIdeaListItemModel>("DraftIdeas", result, HttpMethod.Put, null);
                    if (retVal != null)
                    {
                        // The response's CreatedDate is overwritten with the value from the item
                        // passed in.
                        retVal.CreatedDate = idea.CreatedDate;
                        return retVal;
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex.Message);
                }
            }

            return null;
        }

        public async Task<DraftIdeaListItemModel> AddNewItemAsync(DraftIdeaModel idea)
        {
            if (_connectivityService.IsConnectedToInternet && await _connectivityService.IsAppServiceReachable())
            {
                try
                {
                    var result = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<DraftIdeaModel, DraftIdeaListItemModel>("DraftIdeas", idea, HttpMethod.Post, null);
                    if (result != null)
                    {
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex.Message);
                }
            }

            return null;
        }

        /// <summary>
        /// There is no try block here, so request exceptions reach the caller. Being offline or
        /// getting a null response gives null.
        /// </summary>
        public async Task<DraftIdeaModel> GetItemAsync(Guid id)
        {
            if (_connectivityService.IsConnectedToInternet && await _connectivityService.IsAppServiceReachable())
            {
                var result = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<DraftIdeaModel>($"DraftIdeas/{id}/edit", HttpMethod.Get, null);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        public async Task DeleteItemAsync(Guid id)
        {
            if (await _connectivityService.IsAppServiceReachable())
            {
                await _appService.GetCorrespondingServiceClient().InvokeApiAsync<Guid, bool>($"DraftIdeas/delete/{id}", id, HttpMethod.Post, null);
            }
        }

        public async Task PublishItemAsync(DraftIdeaListItemModel idea)
        {
            if (await _connectivityService.IsAppServiceReachable())
            {
                // The draft's id and its challenge id appear in the route and are also posted
                // together as a tuple body.
                var model = new Tuple<Guid, Guid>(idea.Id, idea.ChallengeId);
                await _appService.GetCorrespondingServiceClient().InvokeApiAsync<Tuple<Guid, Guid>, bool>($"/api/DraftIdeas/{idea.ChallengeId}/{idea.Id}/publish", model, HttpMethod.Post, null);
            }
        }
    }
}
