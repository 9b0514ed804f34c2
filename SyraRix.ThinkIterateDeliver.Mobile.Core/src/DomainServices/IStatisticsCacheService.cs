/*
 * Declares saving statistics of any StatisticsBase type to a cache and reading one set back for a
 * given DateRange.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IStatisticsCacheService
    {
        Task SaveStatisticsToCache<T>(IEnumerable<T> statistics) where T : StatisticsBase;
        /// <summary>
        /// T is the StatisticsBase type returned, and U is the DateRange subtype passed in.
        /// </summary>
        Task<T> GetStatisticsFromCache<T, U>(U dateRange) where T : StatisticsBase where U : DateRange;
    }
}
