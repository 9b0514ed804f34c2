/*
 * Describes a phase's optional start and end dates plus its on-hold ranges. The constructor starts
 * the ranges as an empty list, not null.
 */
using System;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class PhaseDurationModel
    {
        public PhaseDurationModel()
        {
            OnHoldRanges = new List<DateRange>();
        }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public List<DateRange> OnHoldRanges { get; set; }
    }
}
