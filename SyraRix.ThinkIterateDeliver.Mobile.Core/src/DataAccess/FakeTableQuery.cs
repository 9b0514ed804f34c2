/*
 * Serves a fixed in-memory collection through the mobile-service table query interface, so code
 * that builds and runs table queries can be handed local data. The constructor snapshots the input
 * into a list. Where, OrderBy, OrderByDescending, Skip and Take each rewrap that sequence with a
 * LINQ-to-Objects step built from the compiled expression and return the same instance, so the
 * steps pile up on one object. ToListAsync and ToEnumerableAsync return the result as an already
 * finished task.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using Microsoft.WindowsAzure.MobileServices;

    public class FakeTableQuery<T> : IMobileServiceTableQuery<T>
    {
        /// <summary>
        /// The current pipeline: it starts as the constructor's list and becomes a chain of
        /// deferred LINQ steps as shaping calls are made.
        /// </summary>
        private IEnumerable<T> source;

        public FakeTableQuery(IEnumerable<T> source)
        {
            // Copying to a list fixes the contents at construction, so later changes to the
            // caller's collection don't show up; a null source throws here.
            this.source = source.ToList();
        }

        public virtual bool RequestTotalCount => throw new NotImplementedException();

        public virtual IDictionary<string, string> Parameters => throw new NotImplementedException();

        public virtual IQueryable<T> Query { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        public virtual IMobileServiceTable<T> Table => throw new NotImplementedException();

        public virtual IMobileServiceTableQuery<T> IncludeDeleted()
        {
            return this;
        }

        public virtual IMobileServiceTableQuery<T> IncludeTotalCount()
        {
            return this;
        }

        public virtual IMobileServiceTableQuery<T> OrderBy<TKey>(Expression<Func<T, TKey>> keySelector)
        {
            this.source = this.source.OrderBy(keySelector.Compile());
            return this;
        }

        public virtual IMobileServiceTableQuery<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> keySelector)
        {
            this.source = this.source.OrderByDescending(keySelector.Compile());
            return this;
        }

        public virtual IMobileServiceTableQuery<U> Select<U>(Expression<Func<T, U>> selector)
        {
            throw new NotImplementedException();
        }

        public virtual IMobileServiceTableQuery<T> Skip(int count)
        {
            // Steps apply in call order: Skip(2).Take(3) over ten items yields the third to fifth
            // item, and an OrderBy called after them sorts only those three.
            this.source = source.Skip(count);
            return this;
        }

        public virtual IMobileServiceTableQuery<T> Take(int count)
        {
            this.source = source.Take(count);
            return this;
        }

        public virtual IMobileServiceTableQuery<T> ThenBy<TKey>(Expression<Func<T, TKey>> keySelector)
        {
            return this;
        }

        public virtual IMobileServiceTableQuery<T> ThenByDescending<TKey>(Expression<Func<T, TKey>> keySelector)
        {
            return this;
        }

        public virtual Task<IEnumerable<T>> ToEnumerableAsync()
        {
            // The sequence stays deferred, so each enumeration of the result reruns the whole
            // chain, whereas ToListAsync below runs it once.
            return Task.FromResult(this.source.AsEnumerable());
        }

        public virtual Task<List<T>> ToListAsync()
        {
            return Task.FromResult(this.source.ToList());
        }

        public virtual IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate)
        {
            this.source = source.Where(predicate.Compile());
            return this;
        }

        public virtual IMobileServiceTableQuery<T> WithParameters(IDictionary<string, string> parameters)
        {
            return this;
        }
    }
}
