/*
 * Declares loading combined project statistics either for a set of predefined periods or for one
 * custom DateRange.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IProjectStatisticsService
    {
        Task<IEnumerable<CombinedStatistic>> GetProjectStatisticsForPredefinedPeriods();
        Task<CombinedStatistic> GetProjectStatisticsForCustomPeriod(DateRange dateRange);
    }
}
