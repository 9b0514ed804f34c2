/*
 * Optional start and end dates for one challenge phase plus its on-hold date ranges; the range
 * list starts empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard
{
    public class ChallengePhaseDurationModel
    {
        public ChallengePhaseDurationModel()
        {
            OnHoldRanges = new List<DateRange>();
        }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public List<DateRange> OnHoldRanges { get; set; }
    }
}
