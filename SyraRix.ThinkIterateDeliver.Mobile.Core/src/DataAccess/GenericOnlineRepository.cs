/*
 * Exposes one mobile-service table for T through the repository interface and the SDK's typed and
 * untyped table interfaces at once, so the repository can be used wherever such a table is
 * expected. The constructor asks the client for the table once and keeps it. Every member after
 * that forwards its arguments unchanged to that table and returns its task, query or value, adding
 * no caching, checks or state of its own. Overloads taking JObject exchange raw JSON and return
 * the service's JToken, while overloads taking T work with the typed model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Linq;
using System.Linq.Expressions;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess
{
    public class GenericOnlineRepository<T> : IGenericOnlineRepository<T>, IMobileServiceTable<T>, IMobileServiceTable
    {
        /// <summary>
        /// The table obtained from the injected client; every call below goes through this one
        /// instance, so the repository shares whatever configuration that client holds.
        /// </summary>
        private readonly IMobileServiceTable<T> _underlineClient;

        public GenericOnlineRepository(IMobileServiceClient mobileServiceClient)
        {
            // GetTable<T> is called once here rather than per request; a null client fails on this
            // line with a NullReferenceException.
            _underlineClient = mobileServiceClient.GetTable<T>();
        }

        /// <summary>
        /// Untyped read: the query string is passed through as is and the JToken from the service
        /// is returned without conversion to T.
        /// </summary>
        public Task<JToken> ReadAsync(string query)
        {
            return _underlineClient.ReadAsync(query);
        }

        public Task<JToken> ReadAsync(string query, IDictionary<string, string> parameters, bool wrapResult)
        {
            return _underlineClient.ReadAsync(query, parameters, wrapResult);
        }

        public Task<JToken> InsertAsync(JObject instance)
        {
            return _underlineClient.InsertAsync(instance);
        }

        public Task<JToken> InsertAsync(JObject instance, IDictionary<string, string> parameters)
        {
            return _underlineClient.InsertAsync(instance, parameters);
        }

        public Task<JToken> UpdateAsync(JObject instance)
        {
            return _underlineClient.UpdateAsync(instance);
        }

        public Task<JToken> UpdateAsync(JObject instance, IDictionary<string, string> parameters)
        {
            return _underlineClient.UpdateAsync(instance, parameters);
        }

        public Task<JToken> DeleteAsync(JObject instance)
        {
            return _underlineClient.DeleteAsync(instance);
        }

        public Task<JToken> DeleteAsync(JObject instance, IDictionary<string, string> parameters)
        {
            return _underlineClient.DeleteAsync(instance, parameters);
        }

        public Task<JToken> UndeleteAsync(JObject instance)
        {
            return _underlineClient.UndeleteAsync(instance);
        }

        public Task<JToken> UndeleteAsync(JObject instance, IDictionary<string, string> parameters)
        {
            return _underlineClient.UndeleteAsync(instance, parameters);
        }

        /// <summary>
        /// The cast selects the untyped IMobileServiceTable overload returning JToken; without it
        /// the call would bind to the typed member on IMobileServiceTable&lt;T&gt;, which takes the
        /// same parameters but returns Task&lt;T&gt;.
        /// </summary>
        public Task<JToken> LookupAsync(object id)
        {
            return ((IMobileServiceTable)_underlineClient).LookupAsync(id);
        }

        public Task<JToken> LookupAsync(object id, IDictionary<string, string> parameters)
        {
            return ((IMobileServiceTable)_underlineClient).LookupAsync(id, parameters);
        }

        /// <summary>
        /// Explicit implementation is needed because C# cannot overload on return type alone: the
        /// public LookupAsync(object) already returns Task&lt;JToken&gt;, so this Task&lt;T&gt;
        /// version is reachable only through an IMobileServiceTable&lt;T&gt; reference.
        /// </summary>
        Task<T> IMobileServiceTable<T>.LookupAsync(object id)
        {
            return _underlineClient.LookupAsync(id);
        }

        Task<T> IMobileServiceTable<T>.LookupAsync(object id, IDictionary<string, string> parameters)
        {
            return _underlineClient.LookupAsync(id, parameters);
        }

        public Task RefreshAsync(T instance)
        {
            return _underlineClient.RefreshAsync(instance);
        }

        public Task RefreshAsync(T instance, IDictionary<string, string> parameters)
        {
            return _underlineClient.RefreshAsync(instance, parameters);
        }

        /// <summary>
        /// Typed writes forward the model object itself, and the returned Task carries no value,
        /// unlike the JObject overloads above.
        /// </summary>
        public Task InsertAsync(T instance)
        {
            return _underlineClient.InsertAsync(instance);
        }

        public Task InsertAsync(T instance, IDictionary<string, string> parameters)
        {
            return _underlineClient.InsertAsync(instance, parameters);
        }

        public Task UpdateAsync(T instance)
        {
            return _underlineClient.UpdateAsync(instance);
        }

        public Task UpdateAsync(T instance, IDictionary<string, string> parameters)
        {
            return _underlineClient.UpdateAsync(instance, parameters);
        }

        public Task UndeleteAsync(T instance)
        {
            return _underlineClient.UndeleteAsync(instance);
        }

        public Task UndeleteAsync(T instance, IDictionary<string, string> parameters)
        {
            return _underlineClient.UndeleteAsync(instance, parameters);
        }

        public Task DeleteAsync(T instance)
        {
            return _underlineClient.DeleteAsync(instance);
        }

        public Task DeleteAsync(T instance, IDictionary<string, string> parameters)
        {
            return _underlineClient.DeleteAsync(instance, parameters);
        }

        /// <summary>
        /// Query builders return the query produced by the wrapped table, not this repository, so
        /// further chained calls such as OrderBy or Take run on that SDK query object.
        /// </summary>
        public IMobileServiceTableQuery<T> CreateQuery()
        {
            return _underlineClient.CreateQuery();
        }

        public IMobileServiceTableQuery<T> IncludeTotalCount()
        {
            return _underlineClient.IncludeTotalCount();
        }

        public IMobileServiceTableQuery<T> IncludeDeleted()
        {
            return _underlineClient.IncludeDeleted();
        }

        public IMobileServiceTableQuery<T> WithParameters(IDictionary<string, string> parameters)
        {
            return _underlineClient.WithParameters(parameters);
        }

        /// <summary>
        /// Expressions are passed on uncompiled so the SDK can translate them for the service,
        /// unlike the in-memory fake query, which compiles them to delegates.
        /// </summary>
        public IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate)
        {
            return _underlineClient.Where(predicate);
        }

        public IMobileServiceTableQuery<U> Select<U>(Expression<Func<T, U>> selector)
        {
            return _underlineClient.Select(selector);
        }

        public IMobileServiceTableQuery<T> OrderBy<TKey>(Expression<Func<T, TKey>> keySelector)
        {
            return _underlineClient.OrderBy(keySelector);
        }

        public IMobileServiceTableQuery<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> keySelector)
        {
            return _underlineClient.OrderByDescending(keySelector);
        }

        public IMobileServiceTableQuery<T> ThenBy<TKey>(Expression<Func<T, TKey>> keySelector)
        {
            return _underlineClient.ThenBy(keySelector);
        }

        public IMobileServiceTableQuery<T> ThenByDescending<TKey>(Expression<Func<T, TKey>> keySelector)
        {
            return _underlineClient.ThenByDescending(keySelector);
        }

        public IMobileServiceTableQuery<T> Skip(int count)
        {
            return _underlineClient.Skip(count);
        }

        public IMobileServiceTableQuery<T> Take(int count)
        {
            return _underlineClient.Take(count);
        }

        /// <summary>
        /// With no shaping calls made first, these read the table with its default query.
        /// </summary>
        public System.Threading.Tasks.Task<IEnumerable<T>> ToEnumerableAsync()
        {
            return _underlineClient.ToEnumerableAsync();
        }

        public System.Threading.Tasks.Task<List<T>> ToListAsync()
        {
            return _underlineClient.ToListAsync();
        }

        public Task<IEnumerable<U>> ReadAsync<U>(string query)
        {
            return _underlineClient.ReadAsync<U>(query);
        }

        /// <summary>
        /// The query's element type U can differ from T, as when it comes from Select, so results
        /// are returned as U.
        /// </summary>
        public Task<IEnumerable<U>> ReadAsync<U>(IMobileServiceTableQuery<U> query)
        {
            return _underlineClient.ReadAsync<U>(query);
        }

        public Task<IEnumerable<T>> ReadAsync()
        {
            return _underlineClient.ReadAsync();
        }

        /// <summary>
        /// Both properties pass straight through, so TableName is the name the wrapped table
        /// received from GetTable&lt;T&gt;.
        /// </summary>
        public MobileServiceClient MobileServiceClient => _underlineClient.MobileServiceClient;

        public string TableName => _underlineClient.TableName;
    }
}
