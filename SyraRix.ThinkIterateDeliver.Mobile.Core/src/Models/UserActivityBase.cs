/*
 * Declares the members each user activity statistic must supply: total and active user counts,
 * total and per-type contributions, its activity type and a list of values. These add to
 * StatisticsBase's date range and Id. Every one is read-only and kept out of JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public abstract class UserActivityBase : StatisticsBase
    {
        [JsonIgnore]
        public abstract long WrappedTotalUsersCount { get; }

        [JsonIgnore]
        public abstract long WrappedActiveUsersCount { get; }

        [JsonIgnore]
        public abstract double WrappedContributionPerType { get; }

        [JsonIgnore]
        public abstract long WrappedTotalContributions { get; }

        [JsonIgnore]
        public abstract UserActivityType Type { get; }

        [JsonIgnore]
        public abstract List<long> WrappedStatisticList { get; }
    }
}
