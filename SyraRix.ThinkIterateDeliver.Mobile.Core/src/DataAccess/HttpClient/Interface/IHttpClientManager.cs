/*
 * Contract for typed HTTP calls: Secret variants take a secret value and Authorize variants take
 * an access token, and each returns an HttpCallResult, generic when a response body is expected.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.HttpClient.Model;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.HttpClient.Interface
{
    public interface IHttpClientManager
    {
        Task<HttpCallResult<TResult>> GetFromSecretApiAsync<TResult>(string apiUrl, string secretValue);
        Task<HttpCallResult<TResult>> GetFromAuthorizeApiAsync<TResult>(string apiUrl, string accesToken);

        Task<HttpCallResult> PostToSecretApiAsync<TRequest>(string apiUrl, string secretValue, TRequest requestModel);
        Task<HttpCallResult<TResult>> PostToSecretApiAsync<TRequest, TResult>(string apiUrl, string secretValue, TRequest requestModel);
        Task<HttpCallResult<TResult>> PostToAuthorizeApiAsync<TRequest, TResult>(string apiUrl, string accessToken, TRequest requestModel);

        Task<HttpCallResult<TResult>> PutToAuthorizeApiAsync<TRequest, TResult>(string apiUrl, string accessToken, TRequest requestModel);

        /// <summary>
        /// TRequest appears in no parameter, so it cannot be inferred, and callers must name both
        /// type arguments.
        /// </summary>
        Task<HttpCallResult<TResult>> DeleteToAuthorizeApiAsync<TRequest, TResult>(string apiUrl, string accessToken);
    }
}
