// Stand-in for the Azure Mobile Apps offline sync: sync tables over a local store, an operation queue pushed through the app's sync handler, paged incremental pulls, store events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices.Eventing;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    // Rows are JSON objects keyed by their "id".
    public interface IMobileServiceLocalStore : IDisposable
    {
        Task InitializeAsync();
        /// <summary>
        /// The real interface reads with a MobileServiceTableQueryDescription and returns a JToken,
        /// and it also deletes by query; this stub only reads a whole table by name.
        /// </summary>
        Task<IList<JObject>> ReadAsync(string tableName);
        Task<JObject> LookupAsync(string tableName, string id);
        Task UpsertAsync(string tableName, IEnumerable<JObject> items, bool ignoreMissingColumns);
        Task DeleteAsync(string tableName, IEnumerable<string> ids);
    }

    public interface IMobileServiceSyncHandler
    {
        Task<JObject> ExecuteTableOperationAsync(IMobileServiceTableOperation operation);
        Task OnPushCompleteAsync(MobileServicePushCompletionResult result);
    }

    public interface IMobileServiceSyncContext
    {
        bool IsInitialized { get; }
        long PendingOperations { get; }
        IMobileServiceLocalStore Store { get; }
        Task InitializeAsync(IMobileServiceLocalStore store, IMobileServiceSyncHandler handler, StoreTrackingOptions trackingOptions);
        Task PushAsync(CancellationToken cancellationToken = default);
    }

    public interface IMobileServiceSyncTable<T>
    {
        MobileServiceClient MobileServiceClient { get; }
        string TableName { get; }
        IMobileServiceTableQuery<T> CreateQuery();
        IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate);
        Task<List<T>> ToListAsync();
        Task<T> LookupAsync(string id);
        Task InsertAsync(T instance);
        Task UpdateAsync(T instance);
        Task DeleteAsync(T instance);
        Task PurgeAsync();
        /// <summary>
        /// The real method also takes a force flag that purges despite pending operations; this
        /// stub has no such flag, and its purge always refuses a table with queued operations.
        /// </summary>
        Task PurgeAsync<U>(string queryId, IMobileServiceTableQuery<U> query, CancellationToken cancellationToken);
    }

    public interface IMobileServiceTableOperation
    {
        MobileServiceTableOperationKind Kind { get; }
        IMobileServiceTable Table { get; }
        JObject Item { get; }
        Task<JObject> ExecuteAsync();
    }

    public enum MobileServiceTableOperationKind
    {
        Insert,
        Update,
        Delete
    }

    public enum MobileServicePushStatus
    {
        Complete,
        CompleteWithErrors,
        InternalError,
        CancelledByNetworkError,
        CancelledByToken
    }

    [Flags]
    public enum StoreTrackingOptions
    {
        None = 0,
        /// <summary>
        /// Only this one flag exists here, with the value 1, while the real enum also has flags for
        /// local and push operations and gives this flag a different bit.
        /// </summary>
        NotifyServerPullOperations = 1
    }

    public enum LocalStoreOperationKind
    {
        Upsert,
        Delete
    }

    public class PullOptions
    {
        public int MaxPageSize { get; set; } = 50;
    }

    /// <summary>
    /// Only the status is kept, while the real result also carries the list of operations that
    /// failed during the push.
    /// </summary>
    public class MobileServicePushCompletionResult
    {
        public MobileServicePushStatus Status { get; set; }
    }

    public class MobileServicePushFailedException : Exception
    {
        public MobileServicePushFailedException(MobileServicePushCompletionResult pushResult, Exception innerException)
            : base($"Push operation has failed ({pushResult.Status}).", innerException)
        {
            PushResult = pushResult;
        }

        public MobileServicePushCompletionResult PushResult { get; }
    }

    public class StoreOperationCompletedEvent
    {
        public StoreOperationCompletedEvent(string tableName, string recordId, LocalStoreOperationKind kind)
        {
            TableName = tableName;
            RecordId = recordId;
            Kind = kind;
        }

        public string TableName { get; }
        public string RecordId { get; }
        public LocalStoreOperationKind Kind { get; }
    }

    // One queued row of the operations table: {id, sequence, kind, tableName, itemId, item}.
    internal class MobileServiceTableOperation : IMobileServiceTableOperation
    {
        public MobileServiceTableOperation(JObject row, IMobileServiceTable table)
        {
            Row = row;
            Table = table;
        }

        public JObject Row { get; }
        public IMobileServiceTable Table { get; }
        public MobileServiceTableOperationKind Kind => (MobileServiceTableOperationKind)(int)Row["kind"];
        public JObject Item => (JObject)Row["item"];

        public async Task<JObject> ExecuteAsync()
        {
            switch (Kind)
            {
                case MobileServiceTableOperationKind.Insert:
                    return await Table.InsertAsync(Item).ConfigureAwait(false) as JObject;
                case MobileServiceTableOperationKind.Update:
                    return await Table.UpdateAsync(Item).ConfigureAwait(false) as JObject;
                default:
                    await Table.DeleteAsync(Item).ConfigureAwait(false);
                    return null;
            }
        }
    }

    internal class MobileServiceSyncContext : IMobileServiceSyncContext
    {
        internal const string OperationsTable = "__operations";
        internal const string ConfigTable = "__config";

        private readonly MobileServiceClient _client;
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);
        private IMobileServiceSyncHandler _handler;
        private StoreTrackingOptions _trackingOptions;
        private long _pending;

        public MobileServiceSyncContext(MobileServiceClient client)
        {
            _client = client;
        }

        public bool IsInitialized { get; private set; }
        public long PendingOperations => Interlocked.Read(ref _pending);
        public IMobileServiceLocalStore Store { get; private set; }

        public async Task InitializeAsync(IMobileServiceLocalStore store, IMobileServiceSyncHandler handler, StoreTrackingOptions trackingOptions)
        {
            await _lock.WaitAsync().ConfigureAwait(false);
            try
            {
                IsInitialized = false;
                if (Store != null && !ReferenceEquals(Store, store))
                {
                    Store.Dispose();
                }
                Store = store;
                _handler = handler;
                _trackingOptions = trackingOptions;
                await store.InitializeAsync().ConfigureAwait(false);
                Interlocked.Exchange(ref _pending, (await store.ReadAsync(OperationsTable).ConfigureAwait(false)).Count);
                IsInitialized = true;
            }
            finally
            {
                _lock.Release();
            }
        }

        internal IMobileServiceLocalStore CheckInitialized()
            => IsInitialized ? Store : throw new InvalidOperationException("SyncContext is not yet initialized.");

        private static async Task<List<JObject>> ReadOperationsAsync(IMobileServiceLocalStore store)
            => (await store.ReadAsync(OperationsTable).ConfigureAwait(false)).OrderBy(o => (long)o["sequence"]).ToList();

        // Writes the item to its local table and queues (or merges into) one operation per item.
        internal async Task EnqueueAsync(string tableName, MobileServiceTableOperationKind kind, JObject item)
        {
            var store = CheckInitialized();
            var id = Json.Id(item);
            await _lock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (kind == MobileServiceTableOperationKind.Insert && await store.LookupAsync(tableName, id).ConfigureAwait(false) != null)
                {
                    throw new InvalidOperationException($"An item with id '{id}' already exists in table '{tableName}'.");
                }
                var operations = await ReadOperationsAsync(store).ConfigureAwait(false);
                var existing = operations.FirstOrDefault(o => (string)o["tableName"] == tableName && (string)o["itemId"] == id);
                if (existing == null)
                {
                    var sequence = operations.Count == 0 ? 1 : operations.Max(o => (long)o["sequence"]) + 1;
                    var row = new JObject { ["id"] = Guid.NewGuid().ToString(), ["sequence"] = sequence, ["kind"] = (int)kind, ["tableName"] = tableName, ["itemId"] = id, ["item"] = item };
                    await store.UpsertAsync(OperationsTable, new[] { row }, false).ConfigureAwait(false);
                    Interlocked.Increment(ref _pending);
                }
                else
                {
                    var previous = (MobileServiceTableOperationKind)(int)existing["kind"];
                    if (previous == MobileServiceTableOperationKind.Insert && kind == MobileServiceTableOperationKind.Delete)
                    {
                        // Inserted and deleted before any push: the server never hears of it.
                        await store.DeleteAsync(OperationsTable, new[] { (string)existing["id"] }).ConfigureAwait(false);
                        Interlocked.Decrement(ref _pending);
                    }
                    else
                    {
                        var merged = previous == MobileServiceTableOperationKind.Insert ? previous
                            : kind == MobileServiceTableOperationKind.Insert ? MobileServiceTableOperationKind.Update : kind;
                        existing["kind"] = (int)merged;
                        existing["item"] = item;
                        await store.UpsertAsync(OperationsTable, new[] { existing }, false).ConfigureAwait(false);
                    }
                }
                if (kind == MobileServiceTableOperationKind.Delete)
                {
                    await store.DeleteAsync(tableName, new[] { id }).ConfigureAwait(false);
                }
                else
                {
                    await store.UpsertAsync(tableName, new[] { item }, false).ConfigureAwait(false);
                }
            }
            finally
            {
                _lock.Release();
            }
        }

        public Task PushAsync(CancellationToken cancellationToken = default) => PushAsync(null, cancellationToken);

        // Sends queued operations in order through the sync handler; a sent operation leaves the queue and the server's answer is stored.
        internal async Task PushAsync(string tableName, CancellationToken cancellationToken)
        {
            var store = CheckInitialized();
            var result = new MobileServicePushCompletionResult { Status = MobileServicePushStatus.Complete };
            Exception failure = null;
            await _lock.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                foreach (var row in (await ReadOperationsAsync(store).ConfigureAwait(false)).Where(o => tableName == null || (string)o["tableName"] == tableName))
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        result.Status = MobileServicePushStatus.CancelledByToken;
                        break;
                    }
                    var operation = new MobileServiceTableOperation(row, new MobileServiceTable(_client, (string)row["tableName"]));
                    try
                    {
                        var answer = _handler == null
                            ? await operation.ExecuteAsync().ConfigureAwait(false)
                            : await _handler.ExecuteTableOperationAsync(operation).ConfigureAwait(false);
                        await store.DeleteAsync(OperationsTable, new[] { (string)row["id"] }).ConfigureAwait(false);
                        Interlocked.Decrement(ref _pending);
                        if (answer != null && operation.Kind != MobileServiceTableOperationKind.Delete && Json.Id(answer) == (string)row["itemId"])
                        {
                            await store.UpsertAsync(operation.Table.TableName, new[] { answer }, true).ConfigureAwait(false);
                        }
                    }
                    catch (MobileServiceInvalidOperationException ex)
                    {
                        // The operation stays queued; the push goes on with the next one.
                        failure = failure ?? ex;
                        result.Status = MobileServicePushStatus.CompleteWithErrors;
                    }
                    catch (Exception ex) when (ex is HttpRequestException || ex.InnerException is HttpRequestException)
                    {
                        failure = ex;
                        result.Status = MobileServicePushStatus.CancelledByNetworkError;
                        break;
                    }
                    catch (OperationCanceledException ex)
                    {
                        failure = ex;
                        result.Status = MobileServicePushStatus.CancelledByToken;
                        break;
                    }
                    catch (Exception ex)
                    {
                        failure = ex;
                        result.Status = MobileServicePushStatus.InternalError;
                        break;
                    }
                }
            }
            finally
            {
                _lock.Release();
            }
            if (_handler != null)
            {
                await _handler.OnPushCompleteAsync(result).ConfigureAwait(false);
            }
            if (result.Status != MobileServicePushStatus.Complete)
            {
                throw new MobileServicePushFailedException(result, failure);
            }
        }

        // GETs the query page by page into the local table; with a queryId, only rows updated since the last pull are asked for.
        internal async Task PullAsync<U>(string tableName, string queryId, IMobileServiceTableQuery<U> query, bool pushOtherTables, CancellationToken cancellationToken, PullOptions pullOptions)
        {
            var store = CheckInitialized();
            if ((await ReadOperationsAsync(store).ConfigureAwait(false)).Any(o => (string)o["tableName"] == tableName))
            {
                await PushAsync(pushOtherTables ? null : tableName, cancellationToken).ConfigureAwait(false);
            }
            var odata = ODataQuery.Translate(query.Query.Expression, _client.SerializerSettings.ContractResolver);
            if (odata.Selector != null)
            {
                throw new NotSupportedException("A pull query cannot use Select.");
            }
            var tokenKey = string.IsNullOrEmpty(queryId) ? null : "deltaToken|" + tableName + "|" + queryId;
            var since = DateTimeOffset.FromUnixTimeMilliseconds(0);
            if (tokenKey != null)
            {
                var saved = await store.LookupAsync(ConfigTable, tokenKey).ConfigureAwait(false);
                if (saved != null)
                {
                    since = DateTimeOffset.Parse((string)saved["value"], CultureInfo.InvariantCulture);
                }
                odata.Filters.Add("updatedAt ge " + FilterWriter.Literal(since));
                odata.Orderings.Clear();
                odata.Orderings.Add("updatedAt");
                odata.Skip = null;
                odata.Top = null;
            }
            var online = new MobileServiceTable(_client, tableName);
            var pageSize = Math.Max(1, pullOptions?.MaxPageSize ?? 50);
            var skip = odata.Skip ?? 0;
            var remaining = odata.Top ?? int.MaxValue;
            while (remaining > 0)
            {
                var top = Math.Min(pageSize, remaining);
                var answer = await online.SendAsync(HttpMethod.Get, null, null, query.Parameters, odata.ToQueryString(skip, top, false, true), cancellationToken).ConfigureAwait(false);
                var page = ODataQuery.Results(answer).Where(r => Json.Id(r) != null).ToList();
                var latest = await SaveRowsAsync(store, tableName, page).ConfigureAwait(false);
                if (tokenKey != null && latest > since)
                {
                    since = latest.Value;
                    var token = new JObject { ["id"] = tokenKey, ["value"] = since.ToString("o", CultureInfo.InvariantCulture) };
                    await store.UpsertAsync(ConfigTable, new[] { token }, false).ConfigureAwait(false);
                }
                skip += page.Count;
                remaining -= page.Count;
                if (page.Count < top)
                {
                    break;
                }
            }
        }

        // Upserts received rows, removes rows marked deleted; returns the latest updatedAt seen.
        private async Task<DateTimeOffset?> SaveRowsAsync(IMobileServiceLocalStore store, string tableName, IList<JObject> rows)
        {
            DateTimeOffset? latest = null;
            await _lock.WaitAsync().ConfigureAwait(false);
            try
            {
                var deleted = rows.Where(IsDeleted).ToList();
                var kept = rows.Except(deleted).ToList();
                await store.UpsertAsync(tableName, kept, true).ConfigureAwait(false);
                await store.DeleteAsync(tableName, deleted.Select(Json.Id).ToList()).ConfigureAwait(false);
                foreach (var row in rows)
                {
                    var stamp = row.GetValue("updatedAt", StringComparison.OrdinalIgnoreCase);
                    if (stamp != null && DateTimeOffset.TryParse(stamp.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var time) && (latest == null || time > latest))
                    {
                        latest = time;
                    }
                }
            }
            finally
            {
                _lock.Release();
            }
            // Only pulled rows are published, so local inserts, updates and deletes raise no
            // events, while the real context can publish those under its local-operation tracking
            // flags.
            if (_trackingOptions.HasFlag(StoreTrackingOptions.NotifyServerPullOperations) && _client.EventManager is MobileServiceEventManager events)
            {
                foreach (var row in rows)
                {
                    events.Publish(new StoreOperationCompletedEvent(tableName, Json.Id(row), IsDeleted(row) ? LocalStoreOperationKind.Delete : LocalStoreOperationKind.Upsert));
                }
            }
            return latest;
        }

        private static bool IsDeleted(JObject row)
            => row.GetValue("deleted", StringComparison.OrdinalIgnoreCase) is JValue flag && flag.Type == JTokenType.Boolean && (bool)flag;

        // Removes local rows (all, or the given ids) and the table's saved pull positions; refused while the table has queued operations.
        internal async Task PurgeAsync(string tableName, string queryId, IEnumerable<string> ids)
        {
            var store = CheckInitialized();
            await _lock.WaitAsync().ConfigureAwait(false);
            try
            {
                if ((await ReadOperationsAsync(store).ConfigureAwait(false)).Any(o => (string)o["tableName"] == tableName))
                {
                    throw new InvalidOperationException($"The table '{tableName}' cannot be purged because it has pending operations.");
                }
                var targets = ids ?? (await store.ReadAsync(tableName).ConfigureAwait(false)).Select(Json.Id);
                await store.DeleteAsync(tableName, targets.ToList()).ConfigureAwait(false);
                var prefix = "deltaToken|" + tableName + "|" + (queryId ?? string.Empty);
                var tokens = (await store.ReadAsync(ConfigTable).ConfigureAwait(false)).Select(Json.Id)
                    .Where(key => queryId == null ? key.StartsWith(prefix, StringComparison.Ordinal) : key == prefix).ToList();
                await store.DeleteAsync(ConfigTable, tokens).ConfigureAwait(false);
            }
            finally
            {
                _lock.Release();
            }
        }
    }
}

namespace Microsoft.WindowsAzure.MobileServices
{
    // A table whose reads run over the local store and whose writes are queued for the next push.
    internal class MobileServiceSyncTable<T> : IMobileServiceSyncTable<T>, IQuerySource
    {
        public MobileServiceSyncTable(MobileServiceClient client)
        {
            MobileServiceClient = client;
            TableName = client.SerializerSettings.ContractResolver.ResolveTableName(typeof(T));
        }

        public MobileServiceClient MobileServiceClient { get; }
        public string TableName { get; }
        internal MobileServiceSyncContext Context => (MobileServiceSyncContext)MobileServiceClient.SyncContext;
        private JsonSerializer Serializer => MobileServiceClient.Serializer;

        public IMobileServiceTableQuery<T> CreateQuery() => MobileServiceTableQuery<T>.Create(this, null);
        public IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate) => CreateQuery().Where(predicate);
        public Task<List<T>> ToListAsync() => CreateQuery().ToListAsync();

        public async Task<T> LookupAsync(string id)
        {
            var row = await Context.CheckInitialized().LookupAsync(TableName, id).ConfigureAwait(false);
            return row == null ? default : row.ToObject<T>(Serializer);
        }

        public Task InsertAsync(T instance) => WriteAsync(instance, MobileServiceTableOperationKind.Insert);
        public Task UpdateAsync(T instance) => WriteAsync(instance, MobileServiceTableOperationKind.Update);
        public Task DeleteAsync(T instance) => WriteAsync(instance, MobileServiceTableOperationKind.Delete);

        private async Task WriteAsync(T instance, MobileServiceTableOperationKind kind)
        {
            var item = JObject.FromObject(instance, Serializer);
            if (Json.Id(item) == null)
            {
                if (kind != MobileServiceTableOperationKind.Insert)
                {
                    throw new ArgumentException("The item has no id.", nameof(instance));
                }
                item["id"] = Guid.NewGuid().ToString();
                using var reader = item.CreateReader();
                Serializer.Populate(reader, instance);
            }
            await Context.EnqueueAsync(TableName, kind, item).ConfigureAwait(false);
        }

        public Task PurgeAsync() => Context.PurgeAsync(TableName, null, null);

        public async Task PurgeAsync<U>(string queryId, IMobileServiceTableQuery<U> query, CancellationToken cancellationToken)
        {
            var matches = await query.ToEnumerableAsync().ConfigureAwait(false);
            cancellationToken.ThrowIfCancellationRequested();
            await Context.PurgeAsync(TableName, queryId, matches.Select(m => Json.Id(JObject.FromObject(m, Serializer))).ToList()).ConfigureAwait(false);
        }

        public async Task<IEnumerable<U>> ExecuteAsync<U>(MobileServiceTableQuery<U> query)
        {
            var rows = await Context.CheckInitialized().ReadAsync(TableName).ConfigureAwait(false);
            return query.RunOver(rows.Select(r => r.ToObject<T>(Serializer)).ToList());
        }
    }

    public static class MobileServiceSyncTableExtensions
    {
        public static Task PullAsync<T, U>(this IMobileServiceSyncTable<T> table, string queryId, IMobileServiceTableQuery<U> query,
            bool pushOtherTables = true, CancellationToken cancellationToken = default, PullOptions pullOptions = null)
            => ((MobileServiceSyncContext)table.MobileServiceClient.SyncContext).PullAsync(table.TableName, queryId, query, pushOtherTables, cancellationToken, pullOptions);
    }
}

namespace Microsoft.WindowsAzure.MobileServices.Eventing
{
    public interface IMobileServiceEventManager
    {
        IDisposable Subscribe<T>(Action<T> next);
    }

    internal class MobileServiceEventManager : IMobileServiceEventManager
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public IDisposable Subscribe<T>(Action<T> next)
        {
            var subscription = new Subscription(typeof(T), e => next((T)e), this);
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }
            return subscription;
        }

        internal void Publish(object mobileServiceEvent)
        {
            Subscription[] targets;
            lock (_subscriptions)
            {
                targets = _subscriptions.Where(s => s.Type.IsInstanceOfType(mobileServiceEvent)).ToArray();
            }
            foreach (var subscription in targets)
            {
                subscription.Handler(mobileServiceEvent);
            }
        }

        private class Subscription : IDisposable
        {
            private readonly MobileServiceEventManager _owner;

            public Subscription(Type type, Action<object> handler, MobileServiceEventManager owner)
            {
                Type = type;
                Handler = handler;
                _owner = owner;
            }

            public Type Type { get; }
            public Action<object> Handler { get; }

            public void Dispose()
            {
                lock (_owner._subscriptions)
                {
                    _owner._subscriptions.Remove(this);
                }
            }
        }
    }
}
