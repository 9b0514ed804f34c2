/*
 * Relative "time ago" text for item and comment dates. Dates of local kind are measured against
 * the local clock, all others (server dates) against UTC.
 */
using System;
using System.Globalization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions
{
    public static class DateTimeExtensions
    {
        public static string ToRelativeDate(this DateTime date)
        {
            var now = date.Kind == DateTimeKind.Local ? DateTime.Now : DateTime.UtcNow;
            var span = now - date;

            if (span.TotalMinutes < 1)
                return "just now";
            if (span.TotalHours < 1)
                return Plural((int)span.TotalMinutes, "minute");
            if (span.TotalDays < 1)
                return Plural((int)span.TotalHours, "hour");
            if (span.TotalDays < 2)
                return "yesterday";
            if (span.TotalDays < 30)
                return Plural((int)span.TotalDays, "day");
            return date.ToString("MM'/'dd'/'yyyy", CultureInfo.InvariantCulture);
        }

        private static string Plural(int count, string unit)
        {
            return count == 1 ? $"1 {unit} ago" : $"{count} {unit}s ago";
        }
    }
}
