/*
 * Tracks which message each signed-in user last viewed in each challenge chat, keeping the record
 * in a local offline sync table that is pulled from and pushed to the server. Reads always come
 * from the local table, optionally after a pull for the challenge. Writes pull first, then update
 * or insert the local row, then push when online. Lookups filter on ChallengeId and on CreatedBy
 * equal to the current UID, so each user keeps a separate record per challenge. A separate
 * authorized HTTP call asks the server whether a chat contains any messages.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.HttpClient.Interface;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public class ChallengeChatLastViewedMessageService : IChallengeChatLastViewedMessageService
    {
        private readonly IGenericSyncRepository<ChallengeChatLastViewedMessage>
            _challengeChatLastViewedMessageRepository;

        private readonly IAppService _appService;
        private readonly IUserContext _userContext;
        private readonly Config.IConfigurationManager _configurationManager;
        private readonly IHttpClientManager _httpManager;
        private readonly IConnectivityService _connectivityService;

        public ChallengeChatLastViewedMessageService(
            IAppService appService,
            IUserContext userContext,
            Config.IConfigurationManager configurationManager,
            IHttpClientManager httpClientManager,
            IConnectivityService connectivityService)
        {
            _appService = appService;
            _userContext = userContext;
            _configurationManager = configurationManager;
            _httpManager = httpClientManager;
            _connectivityService = connectivityService;
            // The sync table is obtained once here and reused by every method.
            _challengeChatLastViewedMessageRepository = _appService.GetSyncTable<ChallengeChatLastViewedMessage>();
        }

        public async Task<bool> CheckIsExistsMessagesInChat(string challengeId)
        {
            try
            {
                var baseUri = _configurationManager.ServerContext.Current.MobileService;
                // The endpoint is built on the current server context's MobileService base
                // address, and the request carries the user's access token.
                var requestUri = $"{baseUri}/tables/CheckIfInChatExistsMessages?challengeId={challengeId}";

                var response = await _httpManager.GetFromAuthorizeApiAsync<bool>(requestUri, _userContext.AccessToken);

                return response.Result;
            }
            catch (HttpRequestException exception)
            {
                Logger.LogError(exception.Message);
                return false;
            }
            catch (TaskCanceledException canceledException)
            {
                Logger.LogError(canceledException.Message);
                return false;
            }
        }

        public async Task<ChallengeChatLastViewedMessage> GetChallengeChatLastViewedMessageByChallengeId(string challengeId, bool pullFromServer)
        {
            try
            {
                // Pull errors are only logged, so the method still returns the local copy, which
                // may be out of date or null.
                if (pullFromServer)
                {
                    await PullLastViewedMessageRecordFromServer(challengeId);
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.Message);
            }

            return await LoadMessagesFromCache(challengeId);
        }

        public async Task SetMessageReaded(ChallengeChatMessage challengeChatMessage)
        {
            // Pulling first brings the server's row for this challenge into the local table, so
            // the lookup below finds the existing record instead of inserting a second one. Unlike
            // the read path, a pull failure here propagates to the caller.
            await PullLastViewedMessageRecordFromServer(challengeChatMessage.ChallengeId);

            var messagesFromDb = await _challengeChatLastViewedMessageRepository
                .Where(x => x.ChallengeId == challengeChatMessage.ChallengeId && x.CreatedBy == _userContext.UID)
                .ToListAsync();
            if (messagesFromDb != null && messagesFromDb.Count > 0)
            {
                var messageFromDb = messagesFromDb.FirstOrDefault();
                // The row is only rewritten when the viewed message differs, but the push below
                // runs in either case.
                if (messageFromDb.MessageId != challengeChatMessage.Id)
                {
                    messageFromDb.ChallengeId = challengeChatMessage.ChallengeId;
                    messageFromDb.MessageId = challengeChatMessage.Id;

                    await _challengeChatLastViewedMessageRepository.Update(messageFromDb);
                }

                await PushChangesAsync();
            }
            else
            {
                // No record exists yet for this user and challenge, so a new one is created with
                // the current UID as its owner.
                var lasViewedMessage = new ChallengeChatLastViewedMessage
                {
                    ChallengeId = challengeChatMessage.ChallengeId,
                    MessageId = challengeChatMessage.Id,
                    CreatedBy = _userContext.UID,
                };

                await _challengeChatLastViewedMessageRepository.Insert(lasViewedMessage);
                await PushChangesAsync();
            }
        }

        private async Task<ChallengeChatLastViewedMessage> LoadMessagesFromCache(string challengeId)
        {
            var lastViewedMessage = await _challengeChatLastViewedMessageRepository.Query()
                .Where(x => x.ChallengeId == challengeId && x.CreatedBy == _userContext.UID)
                .ToListAsync();
            // Returns the first matching row, or null when the user has none for this challenge.
            if (lastViewedMessage.Any())
            {
                return lastViewedMessage.FirstOrDefault();
            }

            return null;
        }
        private async Task PushChangesAsync()
        {
            // When offline, the push is skipped and the change exists only in the local table.
            if (_connectivityService.IsConnectedToInternet)
            {
                await _appService.PushOfflineCacheAsync();
            }
        }
        private async Task PullLastViewedMessageRecordFromServer(string challengeId)
        {
            // When offline, the pull is skipped without error and callers continue with local
            // data.
            if (_connectivityService.IsConnectedToInternet)
            {
                // The pull passes no query and is scoped only through this challengeId parameter.
                var parameters = new Dictionary<string, string>();
                parameters.Add("challengeId", challengeId);

                await _challengeChatLastViewedMessageRepository.PullFromServer(
                    null,
                    parameters,
                    syncServerMigrationsOnly: true);
            }
        }
    }
}
