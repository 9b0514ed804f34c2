/*
 * Orders in-memory suggestion and idea sequences by SortType. Suggestions keep their input order
 * for every SortType, while ideas are ordered newest first or most liked first.
 */
using Microsoft.WindowsAzure.MobileServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Extensions
{
    public static class SuggestionIdeaSortExtension
    {
        /// <summary>
        /// Returns suggestions in their original order
        /// </summary>
        public static IEnumerable<ChallengeSuggestion> SortSuggestionsBy(this IEnumerable<ChallengeSuggestion> query, SortType sortType)
        {
            return query;
        }
        /// <summary>
        /// Sort ideas by last activity or by popularity
        /// </summary>
        public static IEnumerable<ChallengeIdea> SortIdeasBy(this IEnumerable<ChallengeIdea> query, SortType sortType)
        {
            switch (sortType)
            {
                case SortType.LastActivity:
                    // Ideas with the same OriginalUpdatedAt fall back to the newest CreatedAt.
                    query = query.OrderByDescending(x => x.OriginalUpdatedAt)
                        .ThenByDescending(x => x.CreatedAt);
                    break;
                case SortType.Popular:
                    // Ideas with equal likes are ordered by more dislikes, then by newer
                    // OriginalUpdatedAt: of two ideas with 5 likes, the one with 2 dislikes comes
                    // before the one with 0.
                    query = query.OrderByDescending(x => x.LikesCount)
                        .ThenByDescending(x => x.DislikesCount)
                        .ThenByDescending(x => x.OriginalUpdatedAt);
                    break;
                default:
                    // The switch runs at call time, so an unknown SortType throws at once, even
                    // though the ordering itself waits until the result is enumerated.
                    throw new NotImplementedException($"Sorting are not implemented for field {sortType}");
            }


            return query;
        }
    }
}
