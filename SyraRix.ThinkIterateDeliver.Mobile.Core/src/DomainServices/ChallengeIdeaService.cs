/*
 * Reads, creates, deletes and updates challenge ideas through a remote API, checking connectivity
 * before each call. Every request goes through the client returned by the app service, with the
 * URL and HTTP method fixed per operation; the list and single-item reads pick their endpoint from
 * the challenge phase. When offline, or when the server returns null, the reads return an empty
 * object while create and update return null. Only the single-item read and the update catch
 * exceptions; the list read, create and delete let them propagate.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Filters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public class ChallengeIdeaService : IChallengeIdeaService
    {
        private readonly IAppService _appService;
        private readonly IConnectivityService _connectivityService;

        public ChallengeIdeaService(IAppService appService, IConnectivityService connectivityService)
        {
            _appService = appService;
            _connectivityService = connectivityService;
        }

        public async Task<VirtualizationResult<IdeaExtendedDetails>> GetItemsAsync(
            Guid challengeId,
            Guid subStageId,
            ProjectRecentPopularFilter sortType,
            ChallengePhases phase,
            int startOn = 0,
            int takeCount = 10)
        {
            // The reachability probe is awaited first, and because && short-circuits, the internet
            // flag is read only when the app service answers.
            var isConnected = await _connectivityService.IsAppServiceReachable() && _connectivityService.IsConnectedToInternet;

            // This empty result is returned when offline, when the server returns null, or when
            // the phase matches none of the three cases below.
            VirtualizationResult<IdeaExtendedDetails> ideas = new VirtualizationResult<IdeaExtendedDetails>();

            if (isConnected)
            {
                // Paging passes straight through: startOn 20 and takeCount 10 send Skip 20 and
                // Take 10, and the defaults send Skip 0 and Take 10.
                var model = new ChallengePostFilterModel
                {
                    RecentPopularFilter = sortType,
                    SubStageId = subStageId,
                    Take = takeCount,
                    Skip = startOn
                };

                switch (phase)
                {
                    case ChallengePhases.Ideate:
                        {
                            var result = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<ChallengePostFilterModel, VirtualizationResult<IdeaExtendedDetails>>(
                               $"Idea/{challengeId}/ideate", model, HttpMethod.Post);
                            if (result != null)
                                ideas = result;
                            break;
                        }
                    // The sub-stage travels in the posted model here, whereas the single-item vote
                    // read puts it in the URL.
                    case ChallengePhases.Vote:
                        {
                            var result = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<ChallengePostFilterModel, VirtualizationResult<IdeaExtendedDetails>>(
                               $"Voting/{challengeId}/votingwithresults", model, HttpMethod.Post);
                            if (result != null)
                                ideas = result;
                            break;
                        }
                    case ChallengePhases.Experiment:
                        {
                            var result = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<ChallengePostFilterModel, VirtualizationResult<IdeaExtendedDetails>>(
                               $"Idea/{challengeId}/experiment", model, HttpMethod.Post);
                            if (result != null)
                                ideas = result;
                            break;
                        }
                }
            }

            return ideas;
        }

        public async Task<IdeaExtendedDetails> GetItemAsync(Guid ideaId, ChallengePhases challengePhase, Guid subStageId = default)
        {
            var isConnected = await _connectivityService.IsAppServiceReachable() && _connectivityService.IsConnectedToInternet;

            var idea = new IdeaExtendedDetails();

            if (isConnected)
            {
                // For a phase outside the three cases, url stays empty and the GET below is still
                // sent with it.
                string url = string.Empty;

                switch (challengePhase)
                {
                    case ChallengePhases.Ideate:
                        url = $"Idea/{ideaId}/ideate";
                        break;
                    case ChallengePhases.Vote:
                        // Only the vote URL carries subStageId, which is Guid.Empty when the
                        // caller leaves the default.
                        url = $"Voting/{ideaId}/votingwithresults/{subStageId}";
                        break;
                    case ChallengePhases.Experiment:
                        url = $"Idea/{ideaId}/experiment";
                        break;
                }

                try
                {
                    var result = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<IdeaExtendedDetails>(
                        url, HttpMethod.Get);
                    if (result != null)
                        idea = result;
                }
                catch (Exception ex)
                {
                    // Not Found is detected only by matching the exception's message text,
                    // including its double space. If that wording differs, IsDeleted stays false
                    // and the idea looks merely empty.
                    if (ex.Message.Contains("The request could not be completed.  (Not Found)"))
                    {
                        idea.IsDeleted = true;
                    }

                    // Every exception is logged and swallowed, so the caller still receives the
                    // default idea, possibly flagged as deleted.
                    Logger.LogError(ex.Message);
                }
            }

            return idea;
        }

        public async Task<IdeaExtendedDetails> AddNewItemAsync(IdeaModel item)
        {
            // Unlike the reads and the update, this checks only reachability and not the internet
            // flag.
            var isReachable = await _connectivityService.IsAppServiceReachable();
            if (isReachable)
            {
                var result = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<IdeaModel, IdeaExtendedDetails>(
                   "Idea", item, HttpMethod.Post);
                if (result != null)
                    return result;
            }

            // Null means either that the service was unreachable or that it returned no body.
            return null;
        }

        public async Task DeleteItemAsync(Guid id)
        {
            var isReachable = await _connectivityService.IsAppServiceReachable();
            if (isReachable)
            {
                // The id is sent both in the path and as the body, and the returned bool is
                // discarded. When the service is unreachable, nothing is sent and no error is
                // raised.
                await _appService.GetCorrespondingServiceClient().InvokeApiAsync<Guid, bool>($"Idea/delete/{id}", id, HttpMethod.Post);
            }
        }

        public async Task<IdeaExtendedDetails> UpdateItemAsync(IdeaExtendedDetails idea)
        {
            // The internet flag is checked first here, so the reachability probe is skipped
            // entirely when offline.
            var isConnected = _connectivityService.IsConnectedToInternet
                                  ? await _connectivityService.IsAppServiceReachable()
                                  : false;

            if (isConnected)
            {
                try
                {
                    // The PUT always carries an empty tag list and a null cover, while CoverUrl
                    // maps to ImgUrl and RowVersion is copied unchanged. Null template answers
                    // become an empty list.
                    var model = new IdeaModel
                    {
                        Id = idea.Id,
                        ChallengeId = idea.ChallengeId,
                        Description = idea.Description,
                        Title = idea.Title,
                        ImgUrl = idea.CoverUrl,
                        Tags = new List<Models.DraftIdeas.IdNamePairModel>(),
                        Cover = null,
                        TemplateAnswers = idea.TemplateAnswers ?? new List<IdeaTemplateAnswerModel>(),
                        RowVersion = idea.RowVersion
                    };

                    var result = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<IdeaModel, IdeaExtendedDetails>(
                       "Idea", model, HttpMethod.Put);
                    if (result != null)
                    {
                        // CreatedDate on the returned object is overwritten with the device's
                        // local time, replacing whatever the server sent.
                        result.CreatedDate = DateTime.Now;
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged and fall through to the null return, so null covers
                    // offline, an empty response and an exception alike.
                    Logger.LogError(ex.Message);
                }
            }

            return null;
        }
    }
}
