/*
 * Base for statistics over a date range. Id is rebuilt from the two dates on every read and
 * ignores assignment, so instances with the same range share an Id. Period maps the length of the
 * range back to a named period. It gives CustomPeriod when the flag is set, when either date is
 * missing, or when the length matches none of the known spans.
 */
using System;
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public abstract class StatisticsBase
    {
        public virtual string Id { get => StatisticsPeriodExtenstions.GenerateUniqueId(this.DateRangeStartDate, this.DateRangeEndDate); set { } }
        public DateTime? DateRangeStartDate { get; set; }
        public DateTime? DateRangeEndDate { get; set; }
        public bool IsCustomPeriod = false;

        [JsonIgnore]
        public StatisticsPeriod Period
        {
            get
            {
                var result = StatisticsPeriod.CustomPeriod;
                if (IsCustomPeriod)
                {
                    return result;
                }

                var today = DateTime.Now.Date;

                var diff = (DateRangeEndDate - DateRangeStartDate)?.TotalDays;
                if (!diff.HasValue)
                {
                    return result;
                }
                // The cast truncates, so a span of 6.9 days counts as 6 and maps to Last7Days.
                // ToDateRange produces spans of exactly 0, 6, 29 and 364 days, and this switch
                // reverses them.
                var diffInDays = (int)diff;

                switch (diffInDays)
                {
                    case (0):
                        result = StatisticsPeriod.Yesterday;
                        break;
                    case (6):
                        result = StatisticsPeriod.Last7Days;
                        break;
                    case (29):
                        result = StatisticsPeriod.Last30Days;
                        break;
                    case (364):
                        result = StatisticsPeriod.Last365Days;
                        break;
                }

                return result;
            }
        }
    }
}
