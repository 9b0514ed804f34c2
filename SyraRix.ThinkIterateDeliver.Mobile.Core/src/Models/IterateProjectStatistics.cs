/*
 * Holds iterate project counts for the open, in-progress and closed stages. StagesInfo builds a
 * new labelled list on each read, and TotalCount adds the three counts. NewItemsCount is in
 * neither.
 */
using System;
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class IterateProjectStatistics
    {
        public int OpenProjectsCount { get; set; }
        public int InProgressProjectsCount { get; set; }
        public int ClosedProjectsCount { get; set; }
        public int NewItemsCount { get; set; }

        public List<StatisticItem> StagesInfo { get => new List<StatisticItem>()
        {
            new StatisticItem("Open", OpenProjectsCount),
            new StatisticItem("In Progress", InProgressProjectsCount),
            new StatisticItem("Closed", ClosedProjectsCount),
        }; }

        public int TotalCount => OpenProjectsCount + InProgressProjectsCount+ ClosedProjectsCount;
    }
}
