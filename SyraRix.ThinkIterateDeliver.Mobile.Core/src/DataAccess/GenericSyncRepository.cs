/*
 * Wraps one Azure Mobile Apps offline sync table of SyncModel items: reads, paging and writes run
 * against the local store, while the PullFromServer overloads fetch server rows into it. A pull
 * builds a query from a predicate plus optional server parameters. It then derives a query id,
 * which the SDK uses for incremental sync and the injected refresh service uses to judge whether
 * cached data is still fresh. The pull is retried on HTTP failures under a 30-second default
 * timeout. Paging overloads that take a pull flag pull first and then read locally, so results
 * reflect the server only after the pull completes. Purges wait for queued local changes to drain
 * before clearing rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess
{
    public class GenericSyncRepository<T> : IGenericSyncRepository<T> where T : SyncModel
    {
        /// <summary>
        /// Obtained once from the client in the constructor and shared by every method; subclasses
        /// can reach it directly.
        /// </summary>
        protected readonly IMobileServiceSyncTable<T> OfflineTable;
        private readonly IRefreshDataService _refreshDataService;

        /// <summary>
        /// Prefix for the incremental-sync query id; for a table named Orders with no parameters
        /// the id is _incsync_Orders.
        /// </summary>
        private const string IncsyncPrefix = "_incsync_";
        /// <summary>
        /// Applied only when a caller passes no CancellationTokenSource; a caller-supplied source
        /// replaces it entirely and no timeout is added on top.
        /// </summary>
        private static TimeSpan DefaultTimeout => TimeSpan.FromSeconds(30);

        /// <summary>
        /// Default page order is newest first by CreatedAt, since DefaultIsDescOrder is true; the
        /// default predicate accepts every row.
        /// </summary>
        private static Expression<Func<T, DateTimeOffset>> DefaultOrderBy => x => x.CreatedAt;
        private static Expression<Func<T, bool>> DefaultPredicate => x => true;

        /// <summary>
        /// The default page is the first 10 rows: skip 0, take 10.
        /// </summary>
        private const int DefaultSkip = 0;
        private const int DefaultTake = 10;
        private const bool DefaultIsDescOrder = true;

        /// <summary>
        /// Returned by GetMaxUpdatedAt when the table is empty (the Unix epoch in UTC), so callers
        /// always get a date.
        /// </summary>
        private readonly DateTimeOffset DefaultEmpty = new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero);

        public GenericSyncRepository(IMobileServiceClient mobileClient, IRefreshDataService refreshDataService)
        {
            _refreshDataService = refreshDataService;
            OfflineTable = mobileClient.GetSyncTable<T>();
        }

        /// <summary>
        /// Pulls the table, optionally without rows marked Deleted, using the resolved table name
        /// as query id with no incsync prefix. Its incremental state is therefore kept apart from
        /// that of the parameterless overload. It skips the expiration check and always pulls.
        /// </summary>
        public Task PullFromServer(
            Dictionary<string, string> parameters,
            CancellationTokenSource cts = null,
            bool skipDeleted = false)
        {
            var predicate = DefaultPredicate;
            if (skipDeleted)
            {
                predicate = (x) => x.Deleted == false;
            }

            return PullFromServer(
                predicate,
                GetTableName(),
                parameters,
                cts,
                false);
        }

        public IMobileServiceTableQuery<T> Query()
        {
            return OfflineTable.CreateQuery();
        }

        public IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate)
        {
            return Query().Where(predicate);
        }

        public Task Insert(T item)
        {
            return OfflineTable.InsertAsync(item);
        }

        public Task Delete(T item)
        {
            return OfflineTable.DeleteAsync(item);
        }

        /// <summary>
        /// Pulls server rows into the local table unless the cache is still fresh; an expirationAge
        /// of 0 forces the pull. Invalid-operation failures and HTTP failures that outlast the
        /// retries are logged and swallowed, so callers see a completed task even when nothing was
        /// pulled.
        /// </summary>
        public async Task PullFromServer(
            CancellationTokenSource cts = null,
            Dictionary<string, string> parameters = null,
            double expirationAge = 0,
            bool useFullRefresh = false,
            bool skipDeleted = false,
            bool syncServerMigrationsOnly = false)
        {
            try
            {
                var predicate = DefaultPredicate;
                
                if (skipDeleted)
                {
                    predicate = (x) => x.Deleted == false;
                }
                
                var query = Query().Where(predicate);
                // Keyed by OfflineTable.TableName; parameters appended below give each parameter
                // combination its own incremental sync state and refresh record.
                var queryId = IncsyncPrefix + OfflineTable.TableName;
                
                if (parameters != null)
                {
                    foreach (var entry in parameters)
                    {
                        query.Parameters.Add(entry.Key, entry.Value);
                    }
                    // Example: parameters {status: open, page: 2} turn _incsync_Orders into
                    // _incsync_Orders_status_open_page_2, in the dictionary's enumeration order.
                    queryId += "_" + string.Join("_", parameters.Select(x => x.Key + "_" + x.Value));
                }

                // An expirationAge of 0 skips the freshness check; otherwise the refresh service
                // decides from what it stores for this query id.
                if (expirationAge == 0 || _refreshDataService.ShouldRefreshDataFromServer(queryId, expirationAge))
                {
                    Logger.Log($"---- Repo::PullFromServer ---- {Environment.NewLine}" + $" queryId: {queryId} {Environment.NewLine}"
                                                    + $"---- Repo::PullFromServer ----");
                    
                    // The local timeout source exists only when the caller gave none; using
                    // accepts null, and a caller's source is left for the caller to dispose.
                    using (var timeoutCts = cts == null ? new CancellationTokenSource(DefaultTimeout) : null)
                    {
                        var token = (cts ?? timeoutCts).Token;

                        // Each attempt reruns the whole pull; the helper is given 3 and a
                        // one-second interval, and only HttpRequestException leads to another try.
                        await RetryHelper.RetryOnExceptionAsync<HttpRequestException>(3, TimeSpan.FromSeconds(1),
                            async () =>
                            {
                                if (OfflineTable != null)
                                {
                                    // A null query id makes the SDK do a full, non-incremental
                                    // pull; otherwise it resumes from the last sync point stored
                                    // under queryId. Rows are fetched in pages of up to 500.
                                    await OfflineTable.PullAsync(
                                            useFullRefresh ? null : queryId,
                                            query,
                                            pullOptions: new PullOptions {MaxPageSize = 500},
                                            cancellationToken:
                                            token)
                                        .ConfigureAwait(false);
                                }
                            });
                    }

                    // A migration-only sync leaves the refresh time unchanged, so the next
                    // expiring pull still happens.
                    if (!syncServerMigrationsOnly)
                    {
                        _refreshDataService.UpdateRefreshTime(queryId);
                    }
                }
                else
                {
                    Logger.Log($"---- Repo::Use cache no PullFromServer ---- {Environment.NewLine}" +
                               $" queryId: {queryId} {Environment.NewLine}"
                               + $"---- Repo::PullFromServer ----");
                }
            }
            catch (MobileServiceInvalidOperationException ex)
            {
                Logger.Log(ex.Message);
            }
            catch (HttpRequestException e)
            {
                Logger.Log(e);
            }
            catch (MobileServicePushFailedException pushEx)
            {
                // A pull first pushes pending local changes, so push failures surface here. One
                // cancelled by a network error is logged and dropped; any other status is rethrown
                // to the caller.
                if (pushEx.PushResult.Status == MobileServicePushStatus.CancelledByNetworkError)
                {
                    Logger.LogError("Push Failed: {0}", pushEx.Message);
                    return;
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Pulls rows matching the predicate under a caller-given query id, with no freshness
        /// check. With queryId null and parameters {a: 1}, the id becomes _a_1, because null
        /// concatenates as empty. With null and no parameters, the pull is full and no refresh time
        /// is recorded.
        /// </summary>
        public async Task PullFromServer(
            Expression<Func<T, bool>> predicate,
            string queryId = null,
            Dictionary<string, string> parameters = null,
            CancellationTokenSource cts = null,
            bool useFullRefresh = false,
            bool syncServerMigrationsOnly = false)
        {
            try
            {
                var query = Where(predicate);
                
                if (parameters != null)
                {
                    foreach (var entry in parameters)
                    {
                        query.Parameters.Add(entry.Key, entry.Value);
                    }
                    queryId += "_" + string.Join("_", parameters.Select(x => x.Key + "_" + x.Value));
                }

                Logger.Log($"---- Repo::PullFromServer ---- {Environment.NewLine}" + $" queryId: {queryId} {Environment.NewLine}"
                                                              + $"---- Repo::PullFromServer ----");
                
                using (var timeoutCts = cts == null ? new CancellationTokenSource(DefaultTimeout) : null)
                {
                    var token = (cts ?? timeoutCts).Token;

                    await RetryHelper.RetryOnExceptionAsync<HttpRequestException>(3, TimeSpan.FromSeconds(1),
                        async () =>
                        {
                            if (OfflineTable != null)
                            {
                                await OfflineTable.PullAsync(
                                        useFullRefresh ? null : queryId,
                                        query,
                                        pullOptions: new PullOptions {MaxPageSize = 500},
                                        cancellationToken:
                                        token)
                                    .ConfigureAwait(false);
                            }
                        });
                }
                
                // Refresh time is tracked only for a named query and only for non-migration syncs.
                if (!string.IsNullOrEmpty(queryId) && !syncServerMigrationsOnly)
                {
                    _refreshDataService.UpdateRefreshTime(queryId);
                }
            }
            catch (MobileServiceInvalidOperationException ex)
            {
                Logger.Log(ex);
            }
            catch (HttpRequestException e)
            {
                Logger.Log(e);
            }
            catch (MobileServicePushFailedException pushEx)
            {
                if (pushEx.PushResult.Status == MobileServicePushStatus.CancelledByNetworkError)
                {
                    Logger.LogError("Push Failed: {0}", pushEx.Message);
                    return;
                }
                else
                {
                    throw;
                }
            }
        }

        public Task<List<T>> Get()
        {
            return Query().ToListAsync();
        }

        public Task<T> Lookup(string id)
        {
            return OfflineTable.LookupAsync(id);
        }

        public Task<List<T>> Get(Expression<Func<T, bool>> predicate)
        {
            return Where(predicate).ToListAsync();
        }

        /// <summary>
        /// Local-only read: the first 10 rows, newest CreatedAt first, unless skip and take say
        /// otherwise.
        /// </summary>
        public Task<List<T>> GetWithPaging(int skip = DefaultSkip, int take = DefaultTake)
        {
            return GetWithPaging(DefaultPredicate, skip, take);
        }

        public Task<List<T>> GetWithPaging(Expression<Func<T, bool>> predicate,
            int skip = DefaultSkip,
            int take = DefaultTake)
        {
            return GetWithPaging<DateTimeOffset>(predicate, DefaultOrderBy, DefaultIsDescOrder, skip, take);
        }

        public Task<List<T>> GetWithPaging<TKey>(
            Expression<Func<T, TKey>> orderBy,
            bool descOrder = DefaultIsDescOrder,
            int skip = DefaultSkip,
            int take = DefaultTake)
        {
            return GetWithPaging(DefaultPredicate, orderBy, descOrder, skip, take);
        }

        /// <summary>
        /// Filters, orders, then applies Skip and Take, so skip counts rows after sorting; the
        /// query runs against the local store when awaited.
        /// </summary>
        public Task<List<T>> GetWithPaging<TKey>(
            Expression<Func<T, bool>> predicate,
            Expression<Func<T, TKey>> orderBy,
            bool descOrder = DefaultIsDescOrder,
            int skip = DefaultSkip,
            int take = DefaultTake)
        {
            Logger.Log(
                $"---- Repo::GetWithPaging ---- {Environment.NewLine}" + $" predicate: {predicate} {Environment.NewLine}"
                                                                              + $" orderBy: {orderBy} {Environment.NewLine}"
                                                                              + $" isDescOrder: {descOrder} {Environment.NewLine}"
                                                                              + $" skip: {skip} {Environment.NewLine}"
                                                                              + $" take: {take} {Environment.NewLine}"
                                                                              + $"---- Repo::GetWithPaging ----");
            
            var query = OfflineTable.Where(predicate);
            query = descOrder ? query.OrderByDescending(orderBy) : query.OrderBy(orderBy);
            query = query.Skip(skip).Take(take);

            return query.ToListAsync();
        }
        
        /// <summary>
        /// thenBy must share TKey with orderBy, and the single descOrder flag sets the direction of
        /// both keys; a null thenBy sorts by orderBy alone.
        /// </summary>
        public Task<List<T>> GetWithPaging<TKey>(
            Expression<Func<T, bool>> predicate,
            Expression<Func<T, TKey>> orderBy, 
            Expression<Func<T, TKey>> thenBy,
            bool descOrder = DefaultIsDescOrder,
            int skip = DefaultSkip,
            int take = DefaultTake)
        {
            Logger.Log(
                $"---- Repo::GetWithPaging ---- {Environment.NewLine}" + $" predicate: {predicate} {Environment.NewLine}"
                                                                              + $" orderBy: {orderBy} thanBy: {thenBy} {Environment.NewLine}"
                                                                              + $" isDescOrder: {descOrder} {Environment.NewLine}"
                                                                              + $" skip: {skip} {Environment.NewLine}"
                                                                              + $" take: {take} {Environment.NewLine}"
                                                                              + $"---- Repo::GetWithPaging ----");
            
            var query = OfflineTable.Where(predicate);
            query = descOrder ? query.OrderByDescending(orderBy) : query.OrderBy(orderBy);
            if (thenBy != null)
            {
                query = descOrder ? query.ThenByDescending(thenBy) : query.ThenBy(thenBy);
            }
            query = query.Skip(skip).Take(take);

            return query.ToListAsync();
        }

        /// <summary>
        /// The overloads taking a pull flag await the pull before reading, so a pull that fails
        /// quietly still yields whatever the local table already held.
        /// </summary>
        public async Task<List<T>> GetWithPaging(bool pullFromServer, int skip = DefaultSkip,
            int take = DefaultTake)
        {
            if (pullFromServer)
            {
                // Uses every default: always pulls (expiration 0), incrementally under _incsync_
                // plus the table name, with the 30-second timeout.
                await PullFromServer();
            }

            return await GetWithPaging(skip, take);
        }

        public async Task<List<T>> GetWithPaging(bool pullFromServer, Expression<Func<T, bool>> predicate,
            string queryId,
            int skip = DefaultSkip, int take = DefaultTake)
        {
            if (pullFromServer)
            {
                // Pulls with the same predicate as the read, so the pulled subset matches what is
                // then paged.
                await PullFromServer(predicate, queryId);
            }

            return await GetWithPaging(predicate, skip, take);
        }

        public async Task<List<T>> GetWithPaging<TKey>(bool pullFromServer, Expression<Func<T, TKey>> orderBy,
            bool descOrderBy,
            int skip = DefaultSkip, int take = DefaultTake)
        {
            if (pullFromServer)
            {
                await PullFromServer();
            }

            return await GetWithPaging<TKey>(orderBy, descOrderBy, skip, take);
        }

        public async Task<List<T>> GetWithPaging<TKey>(bool pullFromServer, Expression<Func<T, bool>> predicate,
            string queryId, Expression<Func<T, TKey>> orderBy,
            Expression<Func<T, TKey>> thenBy,
            bool descOrderBy, int skip = DefaultSkip, int take = DefaultTake)
        {
            if (pullFromServer)
            {
                await PullFromServer(predicate, queryId);
            }

            return await GetWithPaging<TKey>(predicate, orderBy, thenBy, descOrderBy, skip, take);
        }

        public Task Update(T Item)
        {
            return OfflineTable.UpdateAsync(Item);
        }

        /// <summary>
        /// Clears the whole local table once queued operations drain, because the SDK purge throws
        /// when the table still has pending operations.
        /// </summary>
        public async Task Purge()
        {
            await WaitPendingOperations();
            await OfflineTable.PurgeAsync();
        }

        public async Task Purge(IMobileServiceTableQuery<T> query, CancellationTokenSource cts = null)
        {
            // A fixed query id per table, passed to the SDK purge together with the query.
            var queryName = $"_purge_table_{OfflineTable.TableName}";
            
            using (var timeoutCts = cts == null ? new CancellationTokenSource(DefaultTimeout) : null)
            {
                var token = (cts ?? timeoutCts).Token;
                await WaitPendingOperations();
                await OfflineTable.PurgeAsync(queryName, query, token);
            }
        }

        /// <summary>
        /// Loads every local UpdatedAt value and takes the maximum in memory; with no rows the
        /// result is the 1970 epoch. The key is the resolved table name lowercased, so a resolved
        /// Orders becomes orders.
        /// </summary>
        public async Task<KeyValuePair<string, DateTimeOffset>> GetMaxUpdatedAt()
        {
            var tableItems = await Query().Select(x => x.UpdatedAt).ToListAsync();
            var maxDate = tableItems.DefaultIfEmpty(DefaultEmpty).Max();

            var tableName = GetTableName();

            return new KeyValuePair<string, DateTimeOffset>(tableName.ToLower(), maxDate);
        }

        public string GetTableName()
        {
            // Builds fresh default SDK serializer settings on each call and asks their contract
            // resolver for T's table name.
            var contractResolver = new MobileServiceJsonSerializerSettings().ContractResolver;
            return contractResolver.ResolveTableName(typeof(T));
        }

        /// <summary>
        /// Polls the client-wide pending-operation count, not just this table's, every 200 ms. The
        /// counter starts at 50, and the loop stops once the count is 0 or the counter reaches 1:
        /// at most 49 waits, about 9.8 seconds. It then returns whether or not operations remain.
        /// </summary>
        private async Task WaitPendingOperations()
        {
            var pending = OfflineTable.MobileServiceClient.SyncContext.PendingOperations;
            var retryCount = 50;
            if (pending > 0)
            {
                do
                {
                    await Task.Delay(200);
                    retryCount--;
                } while (OfflineTable.MobileServiceClient.SyncContext.PendingOperations != 0 && retryCount > 1);
            }
        }
    }
}
