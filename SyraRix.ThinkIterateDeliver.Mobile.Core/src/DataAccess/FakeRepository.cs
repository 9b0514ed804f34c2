/*
 * Implements IGenericSyncRepository in memory over the public Source list. Reads filter and order
 * Source with compiled expressions through LINQ to Objects, and writes change the list directly.
 * The GetWithPaging overloads all lead to the two ordering overloads, which default to CreatedAt
 * descending. The pullFromServer and queryId arguments pass along the chain but never affect the
 * result. Source must be assigned before any call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess
{
    public class FakeRepository<T> : IGenericSyncRepository<T> where T : SyncModel
    {
        public List<T> Source { get; set; }

        public virtual Task Delete(T item)
        {
            // List.Remove drops only the first item equal to the argument and does nothing if none
            // matches.
            Source.Remove(item);
            return Task.CompletedTask;
        }

        public virtual Task<List<T>> Get()
        {
            // Returns the Source list itself, not a copy, so a caller that changes the result
            // changes the repository.
            return Task.FromResult(Source);
        }


        public virtual Task<List<T>> Get(Expression<Func<T, bool>> predicate)
        {
            return Task.FromResult(Source.Where(predicate.Compile()).ToList());
        }


        public virtual Task<List<T>> GetWithPaging(int skip = 0, int take = 10)
        {
            // Hands off to the predicate overload, which orders by CreatedAt descending.
            return GetWithPaging(predicate => true, skip, take);
        }


        public virtual Task<List<T>> GetWithPaging(bool pullFromServer, int skip = 0, int take = 10)
        {
            return GetWithPaging(pullFromServer, predicate => true, string.Empty, skip, take);
        }

        public virtual Task<List<T>> GetWithPaging(bool pullFromServer, Expression<Func<T, bool>> predicate, string queryId, int skip = 0, int take = 10)
        {
            // thenBy is default, which is null for an expression, so the call ends in the
            // single-key ordering overload.
            return GetWithPaging(pullFromServer, predicate, queryId, o => o.CreatedAt, default, true, skip, take);
        }

        public virtual Task<List<T>> GetWithPaging(Expression<Func<T, bool>> predicate, int skip = 0,
            int take = 10)
        {
            return GetWithPaging(predicate, o => o.CreatedAt, true, skip, take);
        }

        public virtual Task<List<T>> GetWithPaging<TKey>(bool pullFromServer, Expression<Func<T, bool>> predicate, string queryId,
            Expression<Func<T, TKey>> orderBy, Expression<Func<T, TKey>> thenBy, bool descOrderBy, int skip = 0, int take = 10)
        {
            // A null thenBy selects single-key ordering; otherwise both keys are applied in one
            // direction.
            return thenBy == null
                ? GetWithPaging(predicate, orderBy, descOrderBy, skip, take)
                : GetWithPaging(predicate, orderBy, thenBy, descOrderBy, skip, take);
        }

        public virtual Task<List<T>> GetWithPaging<TKey>(bool pullFromServer, Expression<Func<T, TKey>> orderBy, bool descOrderBy, int skip = 0,
            int take = 10)
        {
            return GetWithPaging(pullFromServer, predicate => true, string.Empty, orderBy, default, descOrderBy, skip, take);
        }

        public virtual Task<List<T>> GetWithPaging<TKey>(Expression<Func<T, bool>> predicate, Expression<Func<T, TKey>> orderBy,
            bool descOrder = true, int skip = 0, int take = 10)
        {
            var ordered = descOrder ? Source.Where(predicate.Compile()).OrderByDescending(orderBy.Compile()) : Source.Where(predicate.Compile()).OrderBy(orderBy.Compile());
            // Paging comes after filtering and sorting. With 25 matches, skip 10 take 10 returns
            // the 11th to 20th items, and skip 20 returns the last 5.
            return Task.FromResult(ordered.Skip(skip).Take(take).ToList());
        }

        public Task<List<T>> GetWithPaging<TKey>(Expression<Func<T, bool>> predicate, Expression<Func<T, TKey>> orderBy,
            Expression<Func<T, TKey>> thenBy, bool descOrder = true, int skip = 0, int take = 10)
        {
            // descOrder applies to both keys, so orderBy and thenBy are never sorted in opposite
            // directions.
            var ordered = descOrder ? Source.Where(predicate.Compile()).OrderByDescending(orderBy.Compile()).ThenByDescending(thenBy.Compile()) : Source.Where(predicate.Compile()).OrderBy(orderBy.Compile()).ThenBy(thenBy.Compile());
            return Task.FromResult(ordered.Skip(skip).Take(take).ToList());
        }

        public virtual Task<List<T>> GetWithPaging<TKey>(Expression<Func<T, TKey>> orderBy, bool descOrder = true, int skip = 0,
            int take = 10)
        {
            return GetWithPaging(predicate => true, orderBy, descOrder, skip, take);
        }

        public virtual Task Insert(T item)
        {
            // Adds without checking for an existing Id, so duplicates are kept, and a later Lookup
            // of that id throws.
            Source.Add(item);
            return Task.CompletedTask;
        }

        public virtual Task<T> Lookup(string id)
        {
            // Single throws when no item, or more than one item, has the id.
            return Task.FromResult(Source.Single(x => x.Id == id));
        }

        public Task PullFromServer(Expression<Func<T, bool>> predicate, string queryId = null, Dictionary<string, string> parameters = null, CancellationTokenSource cts = null, bool useFullRefresh = false, bool syncServerMigrationsOnly = false)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Completes without reading or changing Source.
        /// </summary>
        public virtual Task PullFromServer(Expression<Func<T, bool>> predicate, string queryId, Dictionary<string, string> parameters = null, CancellationTokenSource cts = null)
        {
            return Task.CompletedTask;
        }

        public virtual IMobileServiceTableQuery<T> Query()
        {
            // Queries built here read the same Source list, so they see every later Insert and
            // Delete.
            return new FakeTableQuery<T>(Source);
        }

        public Task Update(T Item)
        {
            return Task.CompletedTask;
        }

        public virtual IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate)
        {
            return Query().Where(predicate);
        }

        public virtual Task Purge()
        {
            Source.Clear();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The query is never consulted; every item is removed.
        /// </summary>
        public virtual Task Purge(IMobileServiceTableQuery<T> query, CancellationTokenSource cts = null)
        {
            Source.Clear();
            return Task.CompletedTask;
        }

        public Task<KeyValuePair<string, DateTimeOffset>> GetMaxUpdatedAt()
        {
            // Pairs the type name with DateTimeOffset.MinValue, the earliest possible time.
            return Task.FromResult(new KeyValuePair<string, DateTimeOffset>(typeof(T).Name, DateTimeOffset.MinValue));
        }

        public string GetTableName()
        {
            return typeof(T).Name;
        }

        public Task PullFromServer(Dictionary<string, string> parameters, CancellationTokenSource cts = null, bool skipDeleted = false)
        {
            throw new NotImplementedException();
        }

        public Task PullFromServer(CancellationTokenSource cts = null, Dictionary<string, string> parameters = null, double expirationAge = 0, bool useFullRefresh = false, bool skipDeleted = false, bool syncServerMigrationsOnly = false)
        {
            throw new NotImplementedException();
        }
    }
}
