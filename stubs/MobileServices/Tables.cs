// Stand-in for the Azure Mobile Apps online tables and table queries: /tables/{Type} over HTTP, queries kept as LINQ expressions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices
{
    public interface IMobileServiceTable
    {
        MobileServiceClient MobileServiceClient { get; }
        string TableName { get; }
        Task<JToken> ReadAsync(string query);
        Task<JToken> ReadAsync(string query, IDictionary<string, string> parameters, bool wrapResult);
        Task<JToken> InsertAsync(JObject instance);
        Task<JToken> InsertAsync(JObject instance, IDictionary<string, string> parameters);
        Task<JToken> UpdateAsync(JObject instance);
        Task<JToken> UpdateAsync(JObject instance, IDictionary<string, string> parameters);
        Task<JToken> DeleteAsync(JObject instance);
        Task<JToken> DeleteAsync(JObject instance, IDictionary<string, string> parameters);
        Task<JToken> UndeleteAsync(JObject instance);
        Task<JToken> UndeleteAsync(JObject instance, IDictionary<string, string> parameters);
        Task<JToken> LookupAsync(object id);
        Task<JToken> LookupAsync(object id, IDictionary<string, string> parameters);
    }

    public interface IMobileServiceTable<T> : IMobileServiceTable
    {
        Task<IEnumerable<U>> ReadAsync<U>(string query);
        Task<IEnumerable<U>> ReadAsync<U>(IMobileServiceTableQuery<U> query);
        Task<IEnumerable<T>> ReadAsync();
        new Task<T> LookupAsync(object id);
        new Task<T> LookupAsync(object id, IDictionary<string, string> parameters);
        Task RefreshAsync(T instance);
        Task RefreshAsync(T instance, IDictionary<string, string> parameters);
        Task InsertAsync(T instance);
        Task InsertAsync(T instance, IDictionary<string, string> parameters);
        Task UpdateAsync(T instance);
        Task UpdateAsync(T instance, IDictionary<string, string> parameters);
        Task UndeleteAsync(T instance);
        Task UndeleteAsync(T instance, IDictionary<string, string> parameters);
        Task DeleteAsync(T instance);
        Task DeleteAsync(T instance, IDictionary<string, string> parameters);
        IMobileServiceTableQuery<T> CreateQuery();
        IMobileServiceTableQuery<T> IncludeTotalCount();
        IMobileServiceTableQuery<T> IncludeDeleted();
        IMobileServiceTableQuery<T> WithParameters(IDictionary<string, string> parameters);
        IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate);
        IMobileServiceTableQuery<U> Select<U>(Expression<Func<T, U>> selector);
        IMobileServiceTableQuery<T> OrderBy<TKey>(Expression<Func<T, TKey>> keySelector);
        IMobileServiceTableQuery<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> keySelector);
        IMobileServiceTableQuery<T> ThenBy<TKey>(Expression<Func<T, TKey>> keySelector);
        IMobileServiceTableQuery<T> ThenByDescending<TKey>(Expression<Func<T, TKey>> keySelector);
        IMobileServiceTableQuery<T> Skip(int count);
        IMobileServiceTableQuery<T> Take(int count);
        Task<IEnumerable<T>> ToEnumerableAsync();
        Task<List<T>> ToListAsync();
    }

    public interface IMobileServiceTableQuery<T>
    {
        bool RequestTotalCount { get; }
        IDictionary<string, string> Parameters { get; }
        IQueryable<T> Query { get; set; }
        IMobileServiceTable<T> Table { get; }
        IMobileServiceTableQuery<T> IncludeDeleted();
        IMobileServiceTableQuery<T> IncludeTotalCount();
        IMobileServiceTableQuery<T> WithParameters(IDictionary<string, string> parameters);
        IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate);
        IMobileServiceTableQuery<U> Select<U>(Expression<Func<T, U>> selector);
        IMobileServiceTableQuery<T> OrderBy<TKey>(Expression<Func<T, TKey>> keySelector);
        IMobileServiceTableQuery<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> keySelector);
        IMobileServiceTableQuery<T> ThenBy<TKey>(Expression<Func<T, TKey>> keySelector);
        IMobileServiceTableQuery<T> ThenByDescending<TKey>(Expression<Func<T, TKey>> keySelector);
        IMobileServiceTableQuery<T> Skip(int count);
        IMobileServiceTableQuery<T> Take(int count);
        Task<IEnumerable<T>> ToEnumerableAsync();
        Task<List<T>> ToListAsync();
    }

    // Runs a query built on one table: online tables send it as OData, sync tables run it over the local rows.
    internal interface IQuerySource
    {
        Task<IEnumerable<U>> ExecuteAsync<U>(MobileServiceTableQuery<U> query);
    }

    // A query is an IQueryable over an empty root; the source swaps the root for real rows (local) or translates it (online).
    internal class MobileServiceTableQuery<T> : IMobileServiceTableQuery<T>
    {
        internal MobileServiceTableQuery(IQuerySource source, IMobileServiceTable<T> table, IQueryable<T> query, object root,
            IDictionary<string, string> parameters, bool totalCount, bool deleted)
        {
            Source = source;
            Table = table;
            Query = query;
            Root = root;
            Parameters = parameters;
            RequestTotalCount = totalCount;
            RequestDeleted = deleted;
        }

        internal static MobileServiceTableQuery<T> Create(IQuerySource source, IMobileServiceTable<T> table)
        {
            var root = new EnumerableQuery<T>(new T[0]);
            return new MobileServiceTableQuery<T>(source, table, root, root, new Dictionary<string, string>(), false, false);
        }

        internal IQuerySource Source { get; }
        internal object Root { get; }
        internal bool RequestDeleted { get; }
        public bool RequestTotalCount { get; }
        public IDictionary<string, string> Parameters { get; }
        public IQueryable<T> Query { get; set; }
        public IMobileServiceTable<T> Table { get; }

        private MobileServiceTableQuery<T> With(IQueryable<T> query, IDictionary<string, string> parameters = null, bool? totalCount = null, bool? deleted = null)
            => new MobileServiceTableQuery<T>(Source, Table, query, Root, parameters ?? Parameters, totalCount ?? RequestTotalCount, deleted ?? RequestDeleted);

        private bool IsOrdered => Query.Expression is MethodCallExpression call && (call.Method.Name.StartsWith("OrderBy") || call.Method.Name.StartsWith("ThenBy"));

        public IMobileServiceTableQuery<T> IncludeDeleted() => With(Query, deleted: true);
        public IMobileServiceTableQuery<T> IncludeTotalCount() => With(Query, totalCount: true);

        public IMobileServiceTableQuery<T> WithParameters(IDictionary<string, string> parameters)
        {
            var merged = new Dictionary<string, string>(Parameters);
            foreach (var entry in parameters ?? new Dictionary<string, string>())
            {
                merged[entry.Key] = entry.Value;
            }
            return With(Query, merged);
        }

        public IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate) => With(Query.Where(predicate));

        /// <summary>
        /// The projected query carries a null Table, and its selector is never sent to the server,
        /// so whole rows are fetched and projected afterwards. The SDK keeps the source table on
        /// the projected query and sends the selected members as $select.
        /// </summary>
        public IMobileServiceTableQuery<U> Select<U>(Expression<Func<T, U>> selector)
            => new MobileServiceTableQuery<U>(Source, null, Query.Select(selector), Root, Parameters, RequestTotalCount, RequestDeleted);

        public IMobileServiceTableQuery<T> OrderBy<TKey>(Expression<Func<T, TKey>> keySelector) => With(Query.OrderBy(keySelector));
        public IMobileServiceTableQuery<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> keySelector) => With(Query.OrderByDescending(keySelector));

        public IMobileServiceTableQuery<T> ThenBy<TKey>(Expression<Func<T, TKey>> keySelector)
            => IsOrdered ? With(((IOrderedQueryable<T>)Query).ThenBy(keySelector)) : OrderBy(keySelector);

        public IMobileServiceTableQuery<T> ThenByDescending<TKey>(Expression<Func<T, TKey>> keySelector)
            => IsOrdered ? With(((IOrderedQueryable<T>)Query).ThenByDescending(keySelector)) : OrderByDescending(keySelector);

        public IMobileServiceTableQuery<T> Skip(int count) => With(Query.Skip(count));
        public IMobileServiceTableQuery<T> Take(int count) => With(Query.Take(count));

        public Task<IEnumerable<T>> ToEnumerableAsync() => Source.ExecuteAsync(this);
        public async Task<List<T>> ToListAsync() => (await ToEnumerableAsync().ConfigureAwait(false)).ToList();

        // Runs the query's operators in memory over the given rows of the source type S.
        internal IEnumerable<T> RunOver<S>(IEnumerable<S> rows)
        {
            var data = rows.AsQueryable();
            var expression = new RootReplacer(Root, Expression.Constant(data)).Visit(Query.Expression);
            return data.Provider.CreateQuery<T>(expression).ToList();
        }

        private class RootReplacer : ExpressionVisitor
        {
            private readonly object _root;
            private readonly Expression _replacement;

            public RootReplacer(object root, Expression replacement)
            {
                _root = root;
                _replacement = replacement;
            }

            protected override Expression VisitConstant(ConstantExpression node)
                => ReferenceEquals(node.Value, _root) ? _replacement : node;
        }
    }

    // Untyped online table: each call is one request to {app}/tables/{TableName}[/{id}].
    internal class MobileServiceTable : IMobileServiceTable
    {
        public MobileServiceTable(MobileServiceClient client, string tableName)
        {
            MobileServiceClient = client;
            TableName = tableName;
        }

        public MobileServiceClient MobileServiceClient { get; }
        public string TableName { get; }

        public Task<JToken> ReadAsync(string query) => ReadAsync(query, null, false);

        public async Task<JToken> ReadAsync(string query, IDictionary<string, string> parameters, bool wrapResult)
        {
            var result = await SendAsync(HttpMethod.Get, null, null, parameters, query).ConfigureAwait(false);
            return wrapResult && result is JArray ? new JObject { ["results"] = result } : result;
        }

        public Task<JToken> InsertAsync(JObject instance) => InsertAsync(instance, null);
        public Task<JToken> InsertAsync(JObject instance, IDictionary<string, string> parameters) => SendAsync(HttpMethod.Post, null, instance, parameters);
        public Task<JToken> UpdateAsync(JObject instance) => UpdateAsync(instance, null);
        public Task<JToken> UpdateAsync(JObject instance, IDictionary<string, string> parameters) => SendAsync(HttpMethod.Patch, IdOf(instance), instance, parameters);
        public Task<JToken> DeleteAsync(JObject instance) => DeleteAsync(instance, null);
        public Task<JToken> DeleteAsync(JObject instance, IDictionary<string, string> parameters) => SendAsync(HttpMethod.Delete, IdOf(instance), null, parameters);
        public Task<JToken> UndeleteAsync(JObject instance) => UndeleteAsync(instance, null);
        public Task<JToken> UndeleteAsync(JObject instance, IDictionary<string, string> parameters) => SendAsync(HttpMethod.Post, IdOf(instance), null, parameters);
        public Task<JToken> LookupAsync(object id) => LookupAsync(id, null);
        /// <summary>
        /// A null id is not rejected here. Convert.ToString turns it into an empty string, so the
        /// request goes to the table path with a trailing slash. The SDK validates the id and
        /// throws for null.
        /// </summary>
        public Task<JToken> LookupAsync(object id, IDictionary<string, string> parameters) => SendAsync(HttpMethod.Get, Convert.ToString(id), null, parameters);

        internal async Task<JToken> SendAsync(HttpMethod method, string id, JObject body, IDictionary<string, string> parameters, string query = null, CancellationToken cancellationToken = default)
        {
            var path = "tables/" + Uri.EscapeDataString(TableName) + (id == null ? string.Empty : "/" + Uri.EscapeDataString(id));
            var uri = MobileServiceClient.MakeUri(path, parameters, query);
            return Json.Parse(await MobileServiceClient.SendAsync(method, uri, body?.ToString(Formatting.None), cancellationToken).ConfigureAwait(false));
        }

        private static string IdOf(JObject instance)
            => Json.Id(instance) ?? throw new ArgumentException("The item has no id.", nameof(instance));
    }

    internal class MobileServiceTable<T> : MobileServiceTable, IMobileServiceTable<T>, IQuerySource
    {
        public MobileServiceTable(MobileServiceClient client)
            : base(client, client.SerializerSettings.ContractResolver.ResolveTableName(typeof(T)))
        {
        }

        private JsonSerializer Serializer => MobileServiceClient.Serializer;

        public async Task<IEnumerable<U>> ReadAsync<U>(string query)
            => ODataQuery.Results(await ReadAsync(query).ConfigureAwait(false)).Select(r => r.ToObject<U>(Serializer)).ToList();

        public Task<IEnumerable<U>> ReadAsync<U>(IMobileServiceTableQuery<U> query) => query.ToEnumerableAsync();
        public Task<IEnumerable<T>> ReadAsync() => CreateQuery().ToEnumerableAsync();

        Task<T> IMobileServiceTable<T>.LookupAsync(object id) => ((IMobileServiceTable<T>)this).LookupAsync(id, null);

        async Task<T> IMobileServiceTable<T>.LookupAsync(object id, IDictionary<string, string> parameters)
        {
            var token = await LookupAsync(id, parameters).ConfigureAwait(false);
            return token.Type == JTokenType.Null ? default : token.ToObject<T>(Serializer);
        }

        public Task RefreshAsync(T instance) => RefreshAsync(instance, null);
        public Task RefreshAsync(T instance, IDictionary<string, string> parameters) => Apply(instance, item => LookupAsync(Json.Id(item), parameters));
        public Task InsertAsync(T instance) => InsertAsync(instance, null);
        public Task InsertAsync(T instance, IDictionary<string, string> parameters) => Apply(instance, item => InsertAsync(item, parameters));
        public Task UpdateAsync(T instance) => UpdateAsync(instance, null);
        public Task UpdateAsync(T instance, IDictionary<string, string> parameters) => Apply(instance, item => UpdateAsync(item, parameters));
        public Task UndeleteAsync(T instance) => UndeleteAsync(instance, null);
        public Task UndeleteAsync(T instance, IDictionary<string, string> parameters) => Apply(instance, item => UndeleteAsync(item, parameters));
        public Task DeleteAsync(T instance) => DeleteAsync(instance, null);
        public Task DeleteAsync(T instance, IDictionary<string, string> parameters) => DeleteAsync(JObject.FromObject(instance, Serializer), parameters);

        // Sends the item and copies the server's answer back into the instance.
        private async Task Apply(T instance, Func<JObject, Task<JToken>> send)
        {
            var result = await send(JObject.FromObject(instance, Serializer)).ConfigureAwait(false);
            if (result is JObject answer)
            {
                using var reader = answer.CreateReader();
                Serializer.Populate(reader, instance);
            }
        }

        public IMobileServiceTableQuery<T> CreateQuery() => MobileServiceTableQuery<T>.Create(this, this);
        public IMobileServiceTableQuery<T> IncludeTotalCount() => CreateQuery().IncludeTotalCount();
        public IMobileServiceTableQuery<T> IncludeDeleted() => CreateQuery().IncludeDeleted();
        public IMobileServiceTableQuery<T> WithParameters(IDictionary<string, string> parameters) => CreateQuery().WithParameters(parameters);
        public IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate) => CreateQuery().Where(predicate);
        public IMobileServiceTableQuery<U> Select<U>(Expression<Func<T, U>> selector) => CreateQuery().Select(selector);
        public IMobileServiceTableQuery<T> OrderBy<TKey>(Expression<Func<T, TKey>> keySelector) => CreateQuery().OrderBy(keySelector);
        public IMobileServiceTableQuery<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> keySelector) => CreateQuery().OrderByDescending(keySelector);
        public IMobileServiceTableQuery<T> ThenBy<TKey>(Expression<Func<T, TKey>> keySelector) => CreateQuery().ThenBy(keySelector);
        public IMobileServiceTableQuery<T> ThenByDescending<TKey>(Expression<Func<T, TKey>> keySelector) => CreateQuery().ThenByDescending(keySelector);
        public IMobileServiceTableQuery<T> Skip(int count) => CreateQuery().Skip(count);
        public IMobileServiceTableQuery<T> Take(int count) => CreateQuery().Take(count);
        public Task<IEnumerable<T>> ToEnumerableAsync() => CreateQuery().ToEnumerableAsync();
        public Task<List<T>> ToListAsync() => CreateQuery().ToListAsync();

        // Where/OrderBy/Skip/Take go to the server as OData; a final Select is applied to the rows received.
        public async Task<IEnumerable<U>> ExecuteAsync<U>(MobileServiceTableQuery<U> query)
        {
            var odata = ODataQuery.Translate(query.Query.Expression, MobileServiceClient.SerializerSettings.ContractResolver);
            var token = await ReadAsync(odata.ToQueryString(query.RequestTotalCount, query.RequestDeleted), query.Parameters, false).ConfigureAwait(false);
            var items = ODataQuery.Results(token).Select(r => r.ToObject<T>(Serializer)).ToList();
            // Results come back as a plain List, so a total count asked for with IncludeTotalCount
            // cannot be read from them. The SDK's read results implement ITotalCountProvider to
            // expose that count.
            return odata.Selector == null ? items.Cast<U>().ToList() : items.Select((Func<T, U>)odata.Selector.Compile()).ToList();
        }
    }
}
