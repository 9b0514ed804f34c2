/*
 * Gets, refreshes and revokes OAuth tokens with the resource owner password flow through
 * IdentityModel. Each operation first fetches the discovery document from the configured STS
 * address, then builds a client for the endpoint it names. Login passes the token response to the
 * login response handler; refresh and logout return library responses directly.
 */
using IdentityModel.Client;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using System;
using System.Threading;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Security
{
    public class ResourceOwnerPasswordFlowClient : IResourceOwnerPasswordFlowClient
	{
		private readonly IConfigurationManager _config;
		private TokenClient _tokenClient;
		private readonly ILoginResponseHandler _responseHandler;
		private readonly IUserContext _userContext;
		private readonly ISecureStorageService _secureStorage;
		private readonly IConnectivityService _connectivityService;

		public ResourceOwnerPasswordFlowClient(IConfigurationManager config, IUserContext userContext, ILoginResponseHandler responseHandler, ISecureStorageService secureStorage, IConnectivityService connectivityService)
		{
			_userContext = userContext;
			_config = config;
			_responseHandler = responseHandler;
			_secureStorage = secureStorage;
			_connectivityService = connectivityService;
		}

		public async Task<AuthenticationResult> Login(string tenantKey, string userEmail, string password)
		{
			var userName = tenantKey + @"\" + userEmail;
			var response = await RequestToken(userName, password);
			return _responseHandler.Handle(tenantKey, response, Flow.ResourceOwner);
		}

		public async Task<TokenRevocationResponse> Logout()
		{
			// Offline, nothing is revoked and an empty response is returned, as also happens when
			// discovery names no revocation endpoint.
			if (_connectivityService.IsConnectedToInternet)
			{
				var discoveryResponse = await GetDiscoveryResponse();
				if (string.IsNullOrEmpty(discoveryResponse?.RevocationEndpoint))
				{
					return new TokenRevocationResponse();
				}
				var client = new TokenRevocationClient(discoveryResponse.RevocationEndpoint, "<client-id>", "<client-secret>");
				var request = new TokenRevocationRequest
				{
					ClientId = "<client-id>",
					ClientSecret = "<client-secret>",
					Token = _userContext.RefreshToken,
					TokenTypeHint = "refresh_token"
				};
				return await client.RevokeAsync(request);
			}
			return new TokenRevocationResponse();
		}

		public async Task<TokenResponse> RefreshToken(string refreshToken, int retryCount)
		{
			// Tries up to retryCount times with no delay, returning the first success or, if every
			// try fails, the last error. With retryCount 3, two errors and then a success return
			// the third response; a retryCount of 0 or less returns null.
			var currentRetry = 0;
			var response = default(TokenResponse);
			while (currentRetry < retryCount)
			{
				response = await RefreshToken(refreshToken);
			    if (response.IsError)
			    {
			        currentRetry++;
			    }
				else
				{
					return response;
				}
			}
			return response;
		}

		public async Task<TokenResponse> RefreshToken(string refreshToken)
		{
			try
			{
				var discoveryResponse = await GetDiscoveryResponse();
				if (discoveryResponse.IsError)
				{
					return new TokenResponse(discoveryResponse.Exception);
				}

				// The previous client is disposed and a new one built each time, because the token
				// endpoint comes from the freshly fetched discovery document.
				_tokenClient?.Dispose();
				_tokenClient = new TokenClient(discoveryResponse.TokenEndpoint, "<client-id>", "<client-secret>");

			    // The 30 second limit cancels the request. The resulting cancellation exception
			    // lands in the catch below and comes back as an error TokenResponse.
			    using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(30)))
			    {
					return await _tokenClient.RequestRefreshTokenAsync(refreshToken, cancellationToken: cts.Token);
			    }

			}
			catch (Exception ex)
			{
				Logger.LogError(ex);
				return new TokenResponse(ex);
			}
		}

		private async Task<TokenResponse> RequestToken(string userName, string password)
		{
			// Unlike RefreshToken, exceptions here are not caught and propagate to the caller of
			// Login.
			var discoveryResponse = await GetDiscoveryResponse();
			if (discoveryResponse.IsError)
			{
				return new TokenResponse(discoveryResponse.Exception);
			}

			_tokenClient?.Dispose();
			_tokenClient = new TokenClient(discoveryResponse.TokenEndpoint, "<client-id>", "<client-secret>");

			var additionalParams = new
			{
				tenant = "notUsedForNow",
			};
            return await _tokenClient.RequestResourceOwnerPasswordAsync(userName, password,
                scope: "openid offline_access profile tid.roles tid.mobile.api tid.platform.api",
                extra: additionalParams);


        }

		private async Task<DiscoveryResponse> GetDiscoveryResponse()
		{
			var discoveryResponse = await DiscoveryClient.GetAsync(_config.ServerContext.Current.STSService);
			return discoveryResponse;
		}
	}
}
