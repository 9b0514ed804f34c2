/*
 * Turns named statistics periods into date ranges and builds string ids from ranges. ToDateRange
 * anchors every range at yesterday. ToUserRange and ToTeamRange copy its dates and attach a user
 * or group id. Each GenerateUniqueId overload ends in the two-date form or the three-argument
 * form, and both write dates as MM.dd.yyyy.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public static class StatisticsPeriodExtenstions
    {
        private const string dateFormat = "MM.dd.yyyy";

        public static DateRange ToDateRange(this StatisticsPeriod period)
        {
            DateTime startDate;
            DateTime endDate;
            DateTime today = DateTime.Now.Date;
            // The end is always yesterday, so today never falls inside a range.
            endDate = today.AddDays(-1);
            // Worked example: with today as day 10, Last7Days runs from day 3 to day 9, which is
            // seven days inclusive, and Yesterday runs from day 9 to day 9.
            switch (period)
            {
                case StatisticsPeriod.Yesterday:
                    startDate = endDate;
                    break;
                case StatisticsPeriod.Last7Days:
                    startDate = endDate.AddDays(-6);
                    break;
                case StatisticsPeriod.Last30Days:
                    startDate = endDate.AddDays(-29);
                    break;
                case StatisticsPeriod.Last365Days:
                    startDate = endDate.AddDays(-364);
                    break;
                // CustomPeriod, and any other value not listed, throws. Custom ranges must
                // therefore be built from explicit dates.
                default:
                    throw new InvalidOperationException("We are unable to get date range from period for custom period");
            }

            return new DateRange()
            {
                StartDate = startDate,
                EndDate = endDate
            };
        }
        /// <summary>
        /// Throws the same way as ToDateRange for a custom period.
        /// </summary>
        public static UserActivityUserRangeModel ToUserRange(this StatisticsPeriod period, string userId)
        {
            var dateRange = period.ToDateRange();
            return new UserActivityUserRangeModel()
            {
                StartDate = dateRange.StartDate,
                EndDate = dateRange.EndDate,
                UserId = userId
            };
        }

        public static UserActivityTeamRangeModel ToTeamRange(this StatisticsPeriod period, string groupId)
        {
            var dateRange = period.ToDateRange();
            return new UserActivityTeamRangeModel()
            {
                StartDate = dateRange.StartDate,
                EndDate = dateRange.EndDate,
                GroupId = groupId
            };
        }

        public static string GenerateUniqueId(this DateRange dateRange)
        {
            return GenerateUniqueId(dateRange.StartDate, dateRange.EndDate);
        }

        /// <summary>
        /// The user and team forms differ only in which id they pass. A user and a group that share
        /// an id string and dates get the same id.
        /// </summary>
        public static string GenerateUniqueId(this UserActivityUserRangeModel userRangeModel)
        {
            return GenerateUniqueId(userRangeModel.StartDate, userRangeModel.EndDate, userRangeModel.UserId);
        }

        public static string GenerateUniqueId(this UserActivityTeamRangeModel teamRangeModel)
        {
            return GenerateUniqueId(teamRangeModel.StartDate, teamRangeModel.EndDate, teamRangeModel.GroupId);
        }
        
        /// <summary>
        /// A missing date adds nothing after its marker, because concatenating null in C# yields
        /// nothing. For example, forId u1 with no end date gives for_u1_from_ followed by the start
        /// date and then _to_.
        /// </summary>
        public static string GenerateUniqueId(DateTime? startDate, DateTime? endDate, string forId)
        {
            return "for_" + forId 
                          + "_from_" + (startDate.HasValue ? startDate.Value.ToString(dateFormat) : null)
                          + "_to_" + (endDate.HasValue ? endDate.Value.ToString(dateFormat) : null);
        }

        /// <summary>
        /// StatisticsBase.Id uses this same form, so a DateRange and a statistics object over the
        /// same dates get equal ids.
        /// </summary>
        public static string GenerateUniqueId(DateTime? startDate, DateTime? endDate)
        {
            return "from_" + (startDate.HasValue ? startDate.Value.ToString(dateFormat) : null)
                           + "_to_" + (endDate.HasValue ? endDate.Value.ToString(dateFormat) : null);
        }
    }
}
