/*
 * Turns a SortDirection value into the matching ascending or descending call on a table query, for
 * the primary key and for later keys. A direction other than Ascending or Descending throws
 * NotImplementedException.
 */
using Microsoft.WindowsAzure.MobileServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using System;
using System.Linq.Expressions;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Extensions
{
    public static class SortExtension
    {
        /// <summary>
        /// Sort recived table by direction and expression
        /// </summary>
        public static IMobileServiceTableQuery<T> OrderByDirection<T>(this IMobileServiceTableQuery<T> query, Expression<Func<T, object>> sortExpression,
            SortDirection sortDirection)
        {
            switch (sortDirection)
            {
                case SortDirection.Ascending:
                    // The key is typed as object, so one method serves every property type of T.
                    return query.OrderBy(sortExpression);
                case SortDirection.Descending:
                    return query.OrderByDescending(sortExpression);
                default:
                    throw new NotImplementedException($"Sorting are not implemented for direction {sortDirection}");
            }
        }

        /// <summary>
        /// Sort recived table by direction and expression
        /// </summary>
        public static IMobileServiceTableQuery<T> ThenByDirection<T>(this IMobileServiceTableQuery<T> query,
            Expression<Func<T, object>> sortExpression, SortDirection sortDirection)
        {
            switch (sortDirection)
            {
                case SortDirection.Ascending:
                    // Adds a secondary key on top of an ordering already on the query, such as the
                    // one OrderByDirection adds.
                    return query.ThenBy(sortExpression);
                case SortDirection.Descending:
                    return query.ThenByDescending(sortExpression);
                default:
                    throw new NotImplementedException($"Sorting are not implemented for direction {sortDirection}");
            }
        }
    }
}
