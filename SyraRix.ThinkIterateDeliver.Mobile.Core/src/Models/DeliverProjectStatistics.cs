/*
 * Holds deliver project counts for the open, in-progress and closed stages. StagesInfo builds a
 * new labelled list on each read, and TotalCount adds the three stage counts. NewItemsCount is in
 * neither.
 */
using System;
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class DeliverProjectStatistics
    {
        public int RequestedProjectsCount { get; set; }
        public int InProgressProjectsCount { get; set; }
        public int CompletedProjectsCount { get; set; }
        public int NewItemsCount { get; set; }

        /// <summary>
        /// The Open entry takes its value from RequestedProjectsCount.
        /// </summary>
        public List<StatisticItem> StagesInfo { get => new List<StatisticItem>()
        {
            new StatisticItem("Open", RequestedProjectsCount),
            new StatisticItem("In Progress", InProgressProjectsCount),
            new StatisticItem("Closed", CompletedProjectsCount),
        }; }

        public int TotalCount => RequestedProjectsCount + InProgressProjectsCount+ CompletedProjectsCount;
    }
}
