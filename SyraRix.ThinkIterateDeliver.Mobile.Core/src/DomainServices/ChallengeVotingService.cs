/*
 * Wraps the server's voting endpoints for a challenge sub-stage: submitting and clearing an idea's
 * votes, marking voting complete, and reading voting data and voter counts. Every method first
 * checks internet connectivity and then calls the service client returned by `_appService` with a
 * route under "Voting/". The two read methods also require the app service to be reachable.
 * Failures are logged, shown as an alert, or turned into false or null, depending on the method.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.HttpClient.Interface;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Votes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using Tuple = System.Tuple;
using IdeaVotePerStageModel = SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Votes.IdeaVotePerStageModel;
using ChallengeVoteInfo = SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Votes.ChallengeVoteInfo;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    /// <summary>
    /// Results are reported as bool or null rather than exceptions, except in `GetVotersCount`.
    /// </summary>
    public class ChallengeVotingService : IVotingService
    {
        private readonly IAppService _appService;
        private readonly IConnectivityService _connectivityService;
        private readonly IUserContext _userContext;
        /// <summary>
        /// Captured once at construction, so a later change of user in `_userContext` is not
        /// reflected here.
        /// </summary>
        private readonly string _currentUserId;
        private readonly IDialogService _dialogService;
        private readonly IHttpClientManager _httpClientManager;
        private readonly IConfigurationManager _configurationManager;


        public ChallengeVotingService(IAppService appService,
            IConnectivityService connectivityService,
            IUserContext userContext,
            IDialogService dialogService,
            IHttpClientManager httpClientManager,
            IConfigurationManager configurationManager)
        {
            _appService = appService;
            _connectivityService = connectivityService;
            _userContext = userContext;
            _dialogService = dialogService;
            _httpClientManager = httpClientManager;
            _configurationManager = configurationManager;
            _currentUserId = _userContext.UID;
        }

        public async Task<bool> SubmitVotes(IdeaExtendedDetails idea, List<IdeaVoteModel> votes)
        {
            // When offline, control skips to the alert at the end of the method and returns false.
            if (_connectivityService.IsConnectedToInternet)
            {
                try
                {
                    // Reading `idea.VoteInfo.RowVersion` needs a non-null `VoteInfo`. A null one
                    // throws inside the try and ends in the catch, which shows the alert and
                    // returns false.
                    var voteData = new IdeaVotePerStageModel
                    {
                        IdeaId = idea.Id, SubStageId = idea.SubStageId, Votes = votes,
                        RowVersion = idea.VoteInfo.RowVersion
                    };
                    var voteResult =
                        await _appService.GetCorrespondingServiceClient().InvokeApiAsync<IdeaVotePerStageModel, Task>(
                            "Voting/voteforidea", voteData);
                    // Only a null result counts as success. A non-null result leaves the try and
                    // reaches the same alert below, so the method returns false.
                    if (voteResult is null)
                        return true;
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged, so the stack trace is lost.
                    Logger.LogError(ex.Message);
                    _dialogService.ShowAlert("Voting failed", "Please check your internet connection and try again.");
                    return false;
                }
            }
            _dialogService.ShowAlert("Voting failed", "Please check your internet connection and try again.");
            return false;
        }


        /// <summary>
        /// Unlike `SubmitVotes`, this shows no alert in any case, so the caller must react to a
        /// false result itself.
        /// </summary>
        public async Task<bool> ClearVotes(Guid ideaId, Guid subStageId)
        {
            if (_connectivityService.IsConnectedToInternet)
            {
                try
                {
                    // The two ids travel both in the route and as the request body.
                    var deleteData = new Tuple<Guid, Guid>(ideaId, subStageId);
                    var deleteResult = await _appService.GetCorrespondingServiceClient()
                        .InvokeApiAsync<Tuple<Guid, Guid>, Task<bool>>(
                            $"Voting/{ideaId}/{subStageId}/clearvoteforidea", deleteData, HttpMethod.Post);
                    // As in `SubmitVotes`, a null result means success. Any other result falls
                    // through to return false.
                    if (deleteResult is null)
                    {
                        return true;
                    }
                }
                 catch (Exception ex)
                {
                    Logger.LogError(ex.Message);
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Nothing is returned, so callers cannot tell success from failure. When offline the
        /// method ends silently; when the call throws, it shows an alert instead.
        /// </summary>
        public async Task CompleteVoting(string subStageId, Guid challengeId, byte[] rowVersion)
        {
            if (_connectivityService.IsConnectedToInternet)
            {
                try
                {
                    // `new Guid(subStageId)` throws for a null or non-GUID string. Because this
                    // happens inside the try, the caller sees the failure alert rather than an
                    // exception.
                    var votingData = new ViewResultsModel
                    {
                        SubStageId = new Guid(subStageId),
                        ChallengeId = challengeId,
                        RowVersion = rowVersion
                    };
                    await _appService.GetCorrespondingServiceClient().InvokeApiAsync<ViewResultsModel, Task>(
                        "Voting/viewresults", votingData, HttpMethod.Post);
                }
                catch (Exception)
                {
                    _dialogService.ShowAlert("Conplete voting failed", "Please check your internet connection and try again.");
                    return;
                }
            }
        }

        public async Task<ChallengeVoteInfo> GetVotingInfo(Guid challengeId, Guid subStageId)
        {
            // The `&&` short-circuits, so reachability is only awaited once the device reports an
            // internet connection.
            if (_connectivityService.IsConnectedToInternet && await _connectivityService.IsAppServiceReachable())
            {
                try
                {
                    var votingdata = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<ChallengeVoteInfo>(
                        $"Voting/{challengeId}/votingdata/{subStageId}", HttpMethod.Get);
                    if (votingdata != null)
                    {
                        return votingdata;
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex.Message);
                    return null;
                }
            }
            // Null covers being offline, the service being unreachable, a failed call and an empty
            // response alike, and callers cannot tell these apart.
            return null;
        }

        public async Task<VotersCountModel> GetVotersCount(Guid challengeId, Guid subStageId)
        {
            // This method has no try/catch, so exceptions from the service call propagate to the
            // caller.
            if (_connectivityService.IsConnectedToInternet && await _connectivityService.IsAppServiceReachable())
            {
                var dataFromServer = await _appService.GetCorrespondingServiceClient()
                    .InvokeApiAsync<VotersCountModel>($"Voting/{challengeId}/voterscount/{subStageId}",
                        HttpMethod.Get);
                if (dataFromServer != null)
                {
                    return dataFromServer;
                }    
            }
            // Reached when offline, when the service is unreachable, or when the server returns no
            // data.
            return null;
        }
    }
}
