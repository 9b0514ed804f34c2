/*
 * Formats nullable dates as month/day/year text in UTC for phase timelines, either as one
 * start–end range or as separate pieces.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions
{
    public static class TimeLineHelper
    {
        public static string ReturnTimelineString(this DateTime? startDate, DateTime? endDate, bool isLastDate = false)
        {
            // Each null side reads "not set"; for example, a null start followed by a set end
            // gives "not set - " and then the end date.
            return (startDate != null ? startDate?.ToUniversalTime().ToString("MM'/'dd'/'yyyy") : "not set" )+ " - " + (endDate != null ? endDate?.ToUniversalTime().ToString("MM'/'dd'/'yyyy") : "not set")  ?? "";
        }

        public static string ReturnTimelineSeparateString(DateTime? targetDate, DateTime? startDate, DateTime? endDate, bool isEndDate = false, bool isFinishDate = false)
        {
            // The bare date is returned when endDate is null, isFinishDate is set or isEndDate is
            // set; otherwise " - " is appended so an end date can follow.
            if (!(endDate != null && !isFinishDate) || isEndDate)
            {
                // A null targetDate yields null here, but only " - " in the appended case below.
                return targetDate?.ToUniversalTime().ToString("MM'/'dd'/'yyyy");

            }
            return targetDate?.ToUniversalTime().ToString("MM'/'dd'/'yyyy") + " - ";
        }
    }
}
