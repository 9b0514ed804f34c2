/*
 * Contracts over the Azure Mobile Apps client. IAppService initializes the client and its offline
 * store, pushes or purges that cache, and hands out per-type repositories of a sync kind or an
 * online kind. IGenericSyncRepository is the per-table surface for reads, paged queries, writes,
 * pulls from the server and purges, limited to SyncModel types.
 */
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess
{
    public interface IAppService
    {
        Task InitializeAsync();
        Task PushOfflineCacheAsync();
        Task PurgeOfflineCacheAsync();
        IGenericSyncRepository<T> GetSyncTable<T>() where T : SyncModel;
        IGenericOnlineRepository<T> GetTable<T>() where T : SyncModel;
        IMobileServiceClient GetCorrespondingServiceClient();
        event Action<StoreOperationCompletedEvent> OnStoreOperationCompleted;
    }

    public interface IGenericSyncRepository<T> where T : SyncModel
    {
        Task Update(T Item);
        Task Delete(T item);
        Task<List<T>> Get();
        Task<List<T>> Get(Expression<Func<T, bool>> predicate);
        /// <summary>
        /// Paging defaults to the first ten rows (skip 0, take 10); the other overloads add a
        /// pullFromServer flag, a predicate, a queryId and ordering.
        /// </summary>
        Task<List<T>> GetWithPaging(int skip = 0, int take = 10);
        Task<List<T>> GetWithPaging(bool pullFromServer, int skip = 0, int take = 10);
        Task<List<T>> GetWithPaging(bool pullFromServer, Expression<Func<T, bool>> predicate, string queryId, int skip = 0, int take = 10);
        Task<List<T>> GetWithPaging(Expression<Func<T, bool>> predicate, int skip = 0, int take = 10);
        /// <summary>
        /// orderBy and thenBy share the type parameter TKey, so both sort keys must have the same
        /// type, for example two DateTimeOffset columns.
        /// </summary>
        Task<List<T>> GetWithPaging<TKey>(bool pullFromServer, Expression<Func<T, bool>> predicate, string queryId, Expression<Func<T, TKey>> orderBy, Expression<Func<T, TKey>> thenBy, bool descOrderBy, int skip = 0, int take = 10);
        Task<List<T>> GetWithPaging<TKey>(bool pullFromServer, Expression<Func<T, TKey>> orderBy, bool descOrderBy, int skip = 0, int take = 10);
        Task<List<T>> GetWithPaging<TKey>(Expression<Func<T, bool>> predicate, Expression<Func<T, TKey>> orderBy, bool descOrder = true, int skip = 0, int take = 10);
        Task<List<T>> GetWithPaging<TKey>(Expression<Func<T, bool>> predicate, Expression<Func<T, TKey>> orderBy, Expression<Func<T, TKey>> thenBy, bool descOrder = true, int skip = 0, int take = 10);
        Task<List<T>> GetWithPaging<TKey>(Expression<Func<T, TKey>> orderBy, bool descOrder = true, int skip = 0, int take = 10);
        Task Insert(T item);
        Task<T> Lookup(string id);
        // syncServerMigrationsOnly: a pull that only brings in server-side changes of the queried rows;
        // it is not recorded as a refresh of the query (IRefreshDataService).
        Task PullFromServer(CancellationTokenSource cts = null, Dictionary<string, string> parameters = null, double expirationAge = 0, bool useFullRefresh = false, bool skipDeleted = false, bool syncServerMigrationsOnly = false);
        Task PullFromServer(Expression<Func<T, bool>> predicate, string queryId = null, Dictionary<string, string> parameters = null, CancellationTokenSource cts = null, bool useFullRefresh = false, bool syncServerMigrationsOnly = false);
        /// <summary>
        /// Unlike the two overloads above, parameters is required here and there is no predicate or
        /// queryId.
        /// </summary>
        Task PullFromServer(Dictionary<string, string> parameters, CancellationTokenSource cts = null, bool skipDeleted = false);
        /// <summary>
        /// Query and Where return IMobileServiceTableQuery, the type that Purge(query, cts)
        /// accepts.
        /// </summary>
        IMobileServiceTableQuery<T> Query();
        IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate);
        Task Purge();
        Task Purge(IMobileServiceTableQuery<T> query, CancellationTokenSource cts = null);

        Task<KeyValuePair<string, DateTimeOffset>> GetMaxUpdatedAt();
        string GetTableName();
    }
}
