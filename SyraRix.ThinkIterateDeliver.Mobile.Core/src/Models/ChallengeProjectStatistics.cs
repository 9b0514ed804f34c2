/*
 * Holds challenge counts per phase and offers them two ways: StagesInfo as labelled items and
 * TotalCount as the sum of the five phase counts. NewItemsCount is kept apart and is in neither.
 */
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class ChallengeProjectStatistics
    {
        public int LearnPhaseCount { get; set; }
        public int IdeatePhaseCount { get; set; }
        public int VotePhaseCount { get; set; }
        public int ExperimentPhaseCount { get; set; }
        public int CompletedCount { get; set; }
        public int NewItemsCount { get; set; }
        /// <summary>
        /// The list is built anew on every read, so changes made to the returned list are lost.
        /// Change the count properties instead.
        /// </summary>
        public List<StatisticItem> StagesInfo { get => new List<StatisticItem>()
        {
            new StatisticItem("Learn", LearnPhaseCount),
            new StatisticItem("Ideate", IdeatePhaseCount),
            new StatisticItem("Vote", VotePhaseCount),
            new StatisticItem("Experiment", ExperimentPhaseCount),
            new StatisticItem("Closed", CompletedCount),
        }; }

        public int TotalCount => LearnPhaseCount + IdeatePhaseCount + VotePhaseCount + ExperimentPhaseCount + CompletedCount;
    }
}
