/*
 * Narrows and orders a challenge table query. FilterBy keeps one challenge phase, FilterByState
 * keeps urgent or on-hold challenges, and SortBy orders by latest update or most ideas. Each
 * method returns the query so calls can be chained, and each adds to the query's expression
 * instead of filtering in memory. The All values leave the query unchanged, and any enum value
 * without a case throws NotImplementedException.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using Microsoft.WindowsAzure.MobileServices;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Extensions
{
    public static class ChallengeFilterExtension
    {
        /// <summary>
        /// Filter challenges by challenge phase
        /// </summary>
        public static IMobileServiceTableQuery<Challenge> FilterBy(this IMobileServiceTableQuery<Challenge> query, FilterType filterType)
        {
            switch (filterType)
            {
                case FilterType.Learn:
                    // Each FilterType phase maps to the ChallengePhases value of the same name.
                    query = query.Where(x => x.Stage == ChallengePhases.Learn);
                    break;
                case FilterType.Ideate:
                    query = query.Where(x => x.Stage == ChallengePhases.Ideate);
                    break;
                case FilterType.Vote:
                    query = query.Where(x => x.Stage == ChallengePhases.Vote);
                    break;
                case FilterType.Experiment:
                    query = query.Where(x => x.Stage == ChallengePhases.Experiment);
                    break;
                case FilterType.All:
                    //No need to add filter because we want to see all challenges
                    break;
                default:
                    // Reached by any value without a case above, including integers cast to the
                    // enum that match no named value.
                    throw new NotImplementedException($"Filter are not implemented for phase {filterType}");
            }

            return query;
        }

        /// <summary>
        /// Sort challenges by last update or by ideas count
        /// </summary>
        public static IMobileServiceTableQuery<Challenge> SortBy(this IMobileServiceTableQuery<Challenge> query, SortType sortType)
        {
            switch (sortType)
            {
                case SortType.LastActivity:
                    // Both orders are descending: newest UpdatedAt first, or highest IdeasCount
                    // first.
                    query = query.OrderByDescending(x => x.UpdatedAt);
                    break;
                case SortType.Popular:
                    query = query.OrderByDescending(x => x.IdeasCount);
                    break;
                default:
                    throw new NotImplementedException($"Sorting are not implemented for field {sortType}");
            }

            return query;
        }

        /// <summary>
        /// Filter challenges by challenge state (urgent or on hold)
        /// </summary>
        public static IMobileServiceTableQuery<Challenge> FilterByState(this IMobileServiceTableQuery<Challenge> query, StateFilterType urgentFilter)
        {
            switch (urgentFilter)
            {
                case StateFilterType.Urgent:
                    // Urgent excludes challenges with any on-hold status, so an urgent challenge
                    // that is on hold appears only under OnHold.
                    query = query.Where(x => x.IsUrgent && x.OnHoldStatus == Models.Enums.ChallengeOnHoldStatuses.None);
                    break;
                case StateFilterType.OnHold:
                    // Any status other than None counts as on hold, whatever the value of
                    // IsUrgent.
                    query = query.Where(x =>  x.OnHoldStatus != Models.Enums.ChallengeOnHoldStatuses.None);
                    break;
                case StateFilterType.All:
                    //No need to add filter because we want to see all challenges
                    break;
                default:
                    throw new NotImplementedException($"Sorting are not implemented for field {urgentFilter}");
            }
            return query;
        }
    }
}
